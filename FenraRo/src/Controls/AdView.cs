/*
 * A cross-platform banner ad control whose two properties are backed by bindable properties, so
 * XAML, bindings and styles can set them; the getters and setters only read and write those
 * stores.
 */
using Xamarin.Forms;

namespace FenraRo.Controls
{
    /// <summary>
    /// A banner ad slot; each platform's renderer shows the ad unit SourceID at the chosen Size.
    /// </summary>
    public class AdView : View
    {
        public enum Sizes
        {
            Banner,
            LargeBanner,
            MediumRectangle,
            FullBanner,
            Leaderboard,
            SmartBanner
        }

        /// <summary>
        /// Until set, Size reads Banner, the default given here. SourceID has no default, so it
        /// reads null.
        /// </summary>
        public static readonly BindableProperty SizeProperty = BindableProperty.Create(nameof(Size), typeof(Sizes), typeof(AdView), Sizes.Banner);

        public static readonly BindableProperty SourceIDProperty = BindableProperty.Create(nameof(SourceID), typeof(string), typeof(AdView));

        public Sizes Size
        {
            get => (Sizes)GetValue(SizeProperty);
            set => SetValue(SizeProperty, value);
        }

        public string SourceID
        {
            get => (string)GetValue(SourceIDProperty);
            set => SetValue(SourceIDProperty, value);
        }
    }
}
