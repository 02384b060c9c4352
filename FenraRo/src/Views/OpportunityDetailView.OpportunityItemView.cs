/*
 * Builds in code the card for one opportunity, a tappable frame whose labels and logo bind to
 * properties of the card's binding context. Those properties are Title, RecruiterCompany,
 * CompanyLogo, Description, Salary and TimeSincePublication. A tap runs the page's
 * SelectedAdChangedCommand with the card's own context as parameter. Styles are fetched by key
 * through FindStyle. The card stacks a header (title, company, logo) over a body (description,
 * salary, footer), inside horizontal padding.
 */
using Acr.UserDialogs;
using Autofac;
using FenraRo.Models;
using FenraRo.ViewModels.Base;
using Plugin.Connectivity;
using Plugin.Settings.Abstractions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace FenraRo.Views
{
    public partial class OpportunityDetailView : ContentPage
    {
        private View CreateOpportunityItemView()
        {
            var tapGesture = new TapGestureRecognizer();
            // The command binding uses the page as its source, so it is resolved on the page's
            // BindingContext, while every other binding here resolves against the card's own
            // context.
            tapGesture.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.SelectedAdChangedCommand", source: this));
            // The path "." binds to the card's whole binding context, so that object itself is
            // handed to the command.
            tapGesture.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));

            var titleLabel = new Label
            {
                Style = FindStyle("BlueGilory16LabelStyle"),
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            titleLabel.SetBinding(Label.TextProperty, new Binding("Title"));

            // Same style as the title, but smaller and at half opacity so the company reads as
            // secondary.
            var companyLabel = new Label
            {
                Style = FindStyle("BlueGilory16LabelStyle"),
                FontSize = 14,
                Opacity = 0.5
            };
            companyLabel.SetBinding(Label.TextProperty, new Binding("RecruiterCompany"));

            var titleStack = new StackLayout
            {
                Spacing = 10,
                Children = { titleLabel, companyLabel }
            };

            // EndAndExpand takes the spare width in the horizontal header and keeps the
            // 50-unit-high logo at the right edge.
            var logoImage = new Image
            {
                HeightRequest = 50,
                HorizontalOptions = LayoutOptions.EndAndExpand
            };
            logoImage.SetBinding(Image.SourceProperty, new Binding("CompanyLogo"));

            var headerStack = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Children = { titleStack, logoImage }
            };

            // Only the first two lines of a long description are shown.
            var descriptionLabel = new Label
            {
                Style = FindStyle("Blue13LabelStyle"),
                MaxLines = 2
            };
            descriptionLabel.SetBinding(Label.TextProperty, new Binding("Description"));

            // A fixed caption that sits above the bound salary value, with a 10-unit top margin
            // separating it from the description.
            var salaryCaptionLabel = new Label
            {
                Text = "Salario",
                Margin = new Thickness(0, 10, 0, 0),
                Style = FindStyle("Blue13LabelStyle"),
                Opacity = 0.5
            };

            var salaryLabel = new Label
            {
                Style = FindStyle("Blue13LabelStyle"),
                FontSize = 14
            };
            salaryLabel.SetBinding(Label.TextProperty, new Binding("Salary"));

            var detailStack = new StackLayout
            {
                Spacing = 0,
                Children = { descriptionLabel, salaryCaptionLabel, salaryLabel }
            };

            var publishTimeLabel = new Label
            {
                VerticalTextAlignment = TextAlignment.Center,
                Style = FindStyle("Blue13LabelStyle"),
                FontSize = 12
            };
            publishTimeLabel.SetBinding(Label.TextProperty, new Binding("TimeSincePublication"));

            var publishTimeStack = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Children =
                {
                    new Image { Source = "ic_publish_time.png" },
                    publishTimeLabel
                }
            };

            // This label has literal text and no binding, so it shows the same value on every
            // card.
            var checkLabel = new Label
            {
                Text = "Hace 3 días",
                VerticalTextAlignment = TextAlignment.Center,
                Style = FindStyle("Blue13LabelStyle"),
                FontSize = 12
            };

            // EndAndExpand pushes the check icon and its label to the far end of the footer row,
            // opposite the publish time.
            var checkStack = new StackLayout
            {
                HorizontalOptions = LayoutOptions.EndAndExpand,
                Orientation = StackOrientation.Horizontal,
                Children =
                {
                    new Image { Source = "ic_check.png" },
                    checkLabel
                }
            };

            var footerStack = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Spacing = 5,
                Children = { publishTimeStack, checkStack }
            };

            var bodyStack = new StackLayout
            {
                Spacing = 15,
                Children = { detailStack, footerStack }
            };

            var frame = new Frame
            {
                Style = FindStyle("SearchFrame"),
                Content = new StackLayout
                {
                    Children = { headerStack, bodyStack }
                }
            };
            // The gesture sits on the frame, so a tap anywhere on the card fires the command.
            frame.GestureRecognizers.Add(tapGesture);

            // Thickness(20, 0) gives 20 units of padding on the left and right and none on the top
            // and bottom.
            return new ContentView
            {
                Padding = new Thickness(20, 0),
                Content = frame
            };
        }
    }
}
