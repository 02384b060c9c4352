/*
 * Renders the shared AdView control as a Google Mobile Ads view on Android. When the renderer
 * first gets an element, it creates the native ad view and maps the control's Size to an ad size.
 * It then sets the ad unit from SourceID, attaches a listener and requests an ad before handing
 * the view to Xamarin.Forms as the native control. The listener class passes every callback to its
 * base.
 */
using Android.Gms.Ads;
using Android.Widget;
using Xamarin.Forms.Platform.Android;
using FenraRo.Controls;
using Android.Content;
using FenraRo.Android.Renderers;
using AdView = FenraRo.Controls.AdView;

[assembly: Xamarin.Forms.ExportRenderer(typeof(AdView), typeof(AdViewRenderer))]
namespace FenraRo.Android.Renderers
{
    public class AdViewRenderer : ViewRenderer
    {
        Context context;
        public AdViewRenderer(Context context) : base(context)
        {
            this.context = context;
        }
        protected override void OnElementChanged(ElementChangedEventArgs<Xamarin.Forms.View> e)
        {
            // The native view is only built when there is no old element, so a renderer that moves
            // to a new element keeps its existing ad view and does not request another ad.
            if (e.OldElement == null)
            {
                var adView = new global::Android.Gms.Ads.AdView(context);
                var formsView = Element as AdView;
                switch (formsView.Size)
                {
                    case AdView.Sizes.Banner:
                        adView.AdSize = global::Android.Gms.Ads.AdSize.Banner;
                        break;
                    case AdView.Sizes.LargeBanner:
                        adView.AdSize = global::Android.Gms.Ads.AdSize.LargeBanner;
                        break;
                    case AdView.Sizes.MediumRectangle:
                        adView.AdSize = global::Android.Gms.Ads.AdSize.MediumRectangle;
                        break;
                    case AdView.Sizes.FullBanner:
                        adView.AdSize = global::Android.Gms.Ads.AdSize.FullBanner;
                        break;
                    case AdView.Sizes.Leaderboard:
                        adView.AdSize = global::Android.Gms.Ads.AdSize.Leaderboard;
                        break;
                    case AdView.Sizes.SmartBanner:
                        adView.AdSize = global::Android.Gms.Ads.AdSize.SmartBanner;
                        break;
                    // Any size without a case here falls back to the standard banner.
                    default:
                        adView.AdSize = global::Android.Gms.Ads.AdSize.Banner;
                        break;
                }
                // Wrap content on both axes lets the view take the dimensions of the chosen ad
                // size.
                var layoutParams = new LinearLayout.LayoutParams(
                                                                  LinearLayout.LayoutParams.WrapContent,
                                                                 LinearLayout.LayoutParams.WrapContent
                                                                );
                adView.LayoutParameters = layoutParams;
                // The ad unit is set before LoadAd so the request is made for that unit.
                adView.AdUnitId = formsView.SourceID;
                var listener = new customListener();
                adView.AdListener = listener;
                // The request is built with no extras or targeting.
                var requestbuilder = new AdRequest.Builder();
                adView.LoadAd(requestbuilder.Build());
                this.SetNativeControl(adView);
            }
            // The base call comes after SetNativeControl, so Forms already sees the ad view when
            // it handles the element change.
            base.OnElementChanged(e);
        }
    }
    /// <summary>
    /// Each override only calls its base, so ads get default AdListener behaviour, and these
    /// methods are where event handling would go.
    /// </summary>
    public class customListener : AdListener
    {

        public override void OnAdClicked()
        {
            base.OnAdClicked();
        }
        public override void OnAdClosed()
        {
            base.OnAdClosed();
        }
        public override void OnAdLoaded()
        {
            base.OnAdLoaded();
        }
        public override void OnAdFailedToLoad(int errorCode)
        {
            base.OnAdFailedToLoad(errorCode);
        }
    }
}
