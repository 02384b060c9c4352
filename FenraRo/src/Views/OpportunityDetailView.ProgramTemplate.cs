/*
 * Builds the row template for a program list: a horizontal stack with a small marker glyph, then
 * labels bound to the item's Name and Level.
 */
using FenraRo.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace FenraRo.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class OpportunityDetailView : ContentPage
    {
        private DataTemplate CreateProgramTemplate()
        {
            // The factory runs for each rendered item, so every row gets its own layout and
            // labels.
            return new DataTemplate(() =>
            {
                var itemLayout = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    VerticalOptions = LayoutOptions.CenterAndExpand
                };

                var markerLabel = new Label
                {
                    Style = FindStyle("Blue13LabelStyle"),
                    Margin = new Thickness(8, 3),
                    FontSize = 7,
                    Text = " ◥ "
                };
                itemLayout.Children.Add(markerLabel);

                var nameLabel = new Label
                {
                    Style = FindStyle("Blue13LabelStyle")
                };
                // Resolved against each row's BindingContext, so the bound item must expose Name
                // for text to appear.
                nameLabel.SetBinding(Label.TextProperty, "Name");
                itemLayout.Children.Add(nameLabel);

                var levelLabel = new Label
                {
                    Style = FindStyle("Blue13LabelStyle")
                };
                // Added last, so the row reads marker, name, level from left to right.
                levelLabel.SetBinding(Label.TextProperty, "Level");
                itemLayout.Children.Add(levelLabel);

                return itemLayout;
            });
        }
    }
}
