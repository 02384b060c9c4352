using System;
using System.Globalization;
using FenraRo.DependencyServices;
using FenraRo.Resources;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace FenraRo.MarkupExtensions
{
    /// <summary>
    /// The text of the key Text in the app's resources, for the device's culture; the key itself
    /// when the resources lack it.
    /// </summary>
    [ContentProperty(nameof(Text))]
    public class TranslateExtension : IMarkupExtension
    {
        public string Text { get; set; }

        public object ProvideValue(IServiceProvider serviceProvider)
        {
            if (Text == null)
            {
                return string.Empty;
            }

            CultureInfo culture = DependencyService.Get<ILocalize>()?.GetCurrentCultureInfo();
            return AppResources.ResourceManager.GetString(Text, culture) ?? Text;
        }
    }
}
