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
            AdListener?.OnAdFailedToLoad(AdRequest.ErrorCodeNoFill);
        }
    }

    public class AdSize
    {
        public static readonly AdSize Banner = new AdSize(320, 50);
        public static readonly AdSize LargeBanner = new AdSize(320, 100);
        public static readonly AdSize MediumRectangle = new AdSize(300, 250);
        public static readonly AdSize FullBanner = new AdSize(468, 60);
        public static readonly AdSize Leaderboard = new AdSize(728, 90);
        // Full width, height chosen by the screen.
        public static readonly AdSize SmartBanner = new AdSize(-1, -2);

        public AdSize(int width, int height)
        {
            Width = width;
            Height = height;
        }

        public int Width { get; }
        public int Height { get; }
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

        public virtual void OnAdFailedToLoad(int p0)
        {
        }
    }
}
