/*
 * Builds the row template for level items: a horizontal stack with a small fixed marker label,
 * then labels bound to the item's Name and Level.
 */
using FenraRo.ViewModels;

using Xamarin.Forms;

namespace FenraRo.Views
{
    public partial class OpportunityDetailView : ContentPage
    {
        /// <summary>
        /// The factory lambda runs for each row created, so each row gets its own stack and labels
        /// instead of sharing controls.
        /// </summary>
        private DataTemplate CreateLevelItemTemplate() =>
            new DataTemplate(() =>
            {
                StackLayout stackLayout = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    VerticalOptions = LayoutOptions.CenterAndExpand
                };

                Label markerLabel = new Label
                {
                    Style = FindStyle("Blue13LabelStyle"),
                    Margin = new Thickness(8.0, 3.0),
                    FontSize = 7.0,
                    Text = " ◥ "
                };
                // Children render left to right in insertion order, so the marker precedes name
                // and level.
                stackLayout.Children.Add(markerLabel);

                Label nameLabel = new Label
                {
                    Style = FindStyle("Blue13LabelStyle")
                };
                // Path bindings resolve against the row's BindingContext, the list item itself.
                nameLabel.SetBinding(Label.TextProperty, "Name");
                stackLayout.Children.Add(nameLabel);

                Label levelLabel = new Label
                {
                    Style = FindStyle("Blue13LabelStyle")
                };
                levelLabel.SetBinding(Label.TextProperty, "Level");
                stackLayout.Children.Add(levelLabel);

                return stackLayout;
            });
    }
}
