// Stand-in for Xamarin.GooglePlayServices.Ads: an ad view whose requests bring no ad.
using Android.Content;
using Android.Views;

namespace Android.Gms.Ads
{
    public class AdView : ViewGroup
    {
        public AdView(Context context) : base(context)
        {
        }

        public AdSize AdSize { get; set; }

        public string AdUnitId { get; set; }

        public AdListener AdListener { get; set; }

        /// <summary>
        /// No ad network answers here, so every request ends with no fill.
        /// </summary>
        public void LoadAd(AdRequest request)
        {
            // Called synchronously here; the SDK calls the listener later, after its network
            // request.
            AdListener?.OnAdFailedToLoad(AdRequest.ErrorCodeNoFill);
        }
    }

    public class AdSize
    {
        /// <summary>
        /// Bare markers here; the SDK's sizes carry a width and a height.
        /// </summary>
        public static readonly AdSize Banner = new AdSize();
        public static readonly AdSize LargeBanner = new AdSize();
        public static readonly AdSize MediumRectangle = new AdSize();
        public static readonly AdSize FullBanner = new AdSize();
        public static readonly AdSize Leaderboard = new AdSize();
        public static readonly AdSize SmartBanner = new AdSize();
    }

    public class AdRequest
    {
        public const int ErrorCodeNoFill = 3;

        public class Builder
        {
            public AdRequest Build()
            {
                return new AdRequest();
            }
        }
    }

    public class AdListener
    {
        public virtual void OnAdClicked()
        {
        }

        public virtual void OnAdClosed()
        {
        }

        public virtual void OnAdLoaded()
        {
        }

        public virtual void OnAdFailedToLoad(int errorCode)
        {
        }
    }
}
