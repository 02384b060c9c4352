/*
 * Builds in code a data template for experience items: each item becomes a stack holding one
 * horizontal row with a marker glyph and four labels bound to the item's Name, Entry,
 * PositionLevel and Area. One helper creates every bound label with the same style.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace FenraRo.Views
{
    public partial class OpportunityDetailView : ContentPage
    {
        private DataTemplate CreateExperienceTemplate()
        {
            // The factory runs once per templated item, so each item gets its own new views.
            return new DataTemplate(() =>
            {
                var summaryRow = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    VerticalOptions = LayoutOptions.CenterAndExpand
                };

                summaryRow.Children.Add(new Label
                {
                    Style = FindStyle("Blue13LabelStyle"),
                    Margin = new Thickness(8, 3),
                    FontSize = 7,
                    Text = " ◥ "
                });
                summaryRow.Children.Add(CreateBoundLabel("Name"));
                summaryRow.Children.Add(CreateBoundLabel("Entry"));
                summaryRow.Children.Add(CreateBoundLabel("PositionLevel"));
                summaryRow.Children.Add(CreateBoundLabel("Area"));

                var container = new StackLayout();
                container.Children.Add(summaryRow);
                return container;
            });
        }

        private Label CreateBoundLabel(string path)
        {
            var label = new Label
            {
                Style = FindStyle("Blue13LabelStyle")
            };
            // The path is resolved against the label's BindingContext, which it inherits from the
            // templated item.
            label.SetBinding(Label.TextProperty, path);
            return label;
        }
    }
}
