/*
 * Builds the search result page's controls in code: a navigation bar, a collapsible company
 * header, an ad banner and a results list whose header holds filter tabs. The list asks the view
 * model for more items through LoadMoreCommand once ItemThreshold items remain. Tab and busy
 * bindings use the page as source, reaching the view model through BindingContext.
 */
using FFImageLoading.Forms;
using FFImageLoading.Svg.Forms;
using FenraRo.Controls;
using FenraRo.Converters;
using FenraRo.ViewModels.Base;
using FenraRo.Views.Navigation;

using System;
using Xamarin.Forms;

namespace FenraRo.Views
{
    public partial class SearchResultView : ContentPage
    {
        /// <summary>
        /// Resources must be assigned first, because later GetResource calls look up the converters
        /// there.
        /// </summary>
        private void InitializeComponent()
        {
            searchResultpage = this;

            Resources = new ResourceDictionary
            {
                { "GreaterThanConverter", new GreaterThanConverter() },
                { "InverseBoolConverter", new InverseBoolConverter() }
            };

            SetValue(Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page.UseSafeAreaProperty, true);
            NavigationPage.SetHasNavigationBar(this, false);
            SetValue(ViewModelLocator.AutoWireViewModelProperty, true);
            BackgroundColor = GetResource<Color>("Blue");

            var navigationBar = new CustomNavigationBarView();
            navigationBar.SetValue(CustomNavigationBarView.ShowResultByCompanyProperty, false);
            navigationBar.SetValue(CustomNavigationBarView.ShowCompanyInfoProperty, false);
            navigationBar.SetBinding(CustomNavigationBarView.ShowSaveSearchProperty, "CanSaveSearch");

            var logoImage = new SvgCachedImage
            {
                Margin = new Thickness(0, 0, 10, 0),
                HeightRequest = 60,
                VerticalOptions = LayoutOptions.Center
            };
            logoImage.SetBinding(CachedImage.SourceProperty, "Company.Logo");

            var titleLabel = new Label
            {
                Style = GetResource<Style>("BlueGilory16LabelStyle"),
                FontSize = 18
            };
            titleLabel.SetBinding(Label.TextProperty, "Title");

            var adAmountLabel = new Label
            {
                Style = GetResource<Style>("DarkBlue16LabelStyle"),
                FontSize = 14
            };
            adAmountLabel.SetBinding(Label.TextProperty, "Company.AdAmount", stringFormat: "{0} anuncios");

            var newAdsLabel = new Label
            {
                Style = GetResource<Style>("BlueGilory16LabelStyle"),
                TextColor = Color.FromHex("#00C6B0"),
                FontSize = 14
            };
            newAdsLabel.SetBinding(IsVisibleProperty, new Binding("Company.NewAdsAmount",
                converter: GetResource<IValueConverter>("GreaterThanConverter"),
                converterParameter: "0"));
            newAdsLabel.SetBinding(Label.TextProperty, "Company.NewAdsAmount", stringFormat: "¡{0} oportunidades nuevas!");

            var showMoreLabel = new Label
            {
                Text = "saber más ˅",
                Style = GetResource<Style>("BlueGilory16LabelStyle"),
                TextColor = Color.FromHex("#0092D1"),
                FontSize = 14
            };
            showMoreLabel.SetBinding(IsVisibleProperty, "CompanyHasDescription");
            Grid.SetRow(showMoreLabel, 2);
            Grid.SetColumnSpan(showMoreLabel, 2);
            var showMoreTap = new TapGestureRecognizer();
            showMoreTap.SetBinding(TapGestureRecognizer.CommandProperty, "ShowMoreCommand");
            showMoreLabel.GestureRecognizers.Add(showMoreTap);
            var showMoreTrigger = new DataTrigger(typeof(Label))
            {
                Binding = new Binding("ShowMore"),
                Value = "True"
            };
            showMoreTrigger.Setters.Add(new Setter { Property = Label.TextProperty, Value = "saber más ⌃" });
            showMoreLabel.Triggers.Add(showMoreTrigger);

            var companyTextStack = new StackLayout
            {
                Children = { titleLabel, adAmountLabel, newAdsLabel, showMoreLabel }
            };

            var companyHeaderStack = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Children = { logoImage, companyTextStack }
            };

            var descriptionLabel = new Label
            {
                Style = GetResource<Style>("Blue13LabelStyle")
            };
            descriptionLabel.SetBinding(Label.TextProperty, "Company.Description");

            var descriptionStack = new StackLayout
            {
                Padding = new Thickness(10),
                Children = { descriptionLabel }
            };
            descriptionStack.SetBinding(IsVisibleProperty, "ShowMore");

            var companyInfoStack = new StackLayout
            {
                VerticalOptions = LayoutOptions.Start,
                Padding = new Thickness(15),
                Children = { companyHeaderStack, descriptionStack }
            };
            companyInfoStack.SetBinding(IsVisibleProperty, "ShowCompanyInfo");

            var adView = new AdView
            {
                HeightRequest = 50,
                BackgroundColor = GetResource<Color>("BackgroundSkyBlue")
            };
            adView.SetValue(AdView.SourceIDProperty, "/YOUR_NETWORK_CODE/app_trabajo/top");

            var loggedInTabs = new Grid
            {
                Padding = new Thickness(16, 20, 16, 16),
                BackgroundColor = GetResource<Color>("BackgroundSkyBlue"),
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = GridLength.Star },
                    new ColumnDefinition { Width = GridLength.Star },
                    new ColumnDefinition { Width = GridLength.Star },
                    new ColumnDefinition { Width = GridLength.Star }
                }
            };
            loggedInTabs.SetBinding(IsVisibleProperty, new Binding("BindingContext.LoggedIn", source: this));
            loggedInTabs.Children.Add(CreateTabLabel("Todo", 0, LayoutOptions.CenterAndExpand, "0", "BindingContext.AllSelected"));
            loggedInTabs.Children.Add(CreateTabLabel("Nuevos", 1, LayoutOptions.CenterAndExpand, "1", "BindingContext.Filter.New"));
            loggedInTabs.Children.Add(CreateTabLabel("Visto", 2, LayoutOptions.CenterAndExpand, "2", "BindingContext.Filter.Seen"));
            loggedInTabs.Children.Add(CreateTabLabel("Postulado", 3, LayoutOptions.CenterAndExpand, "3", "BindingContext.Filter.Applied"));

            var guestTabs = new Grid
            {
                Padding = new Thickness(16, 20, 16, 16),
                BackgroundColor = GetResource<Color>("BackgroundSkyBlue"),
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = GridLength.Star },
                    new ColumnDefinition { Width = GridLength.Star }
                }
            };
            guestTabs.SetBinding(IsVisibleProperty, new Binding("BindingContext.LoggedIn",
                converter: GetResource<IValueConverter>("InverseBoolConverter"),
                source: this));
            guestTabs.Children.Add(CreateTabLabel("Todo", 0, LayoutOptions.FillAndExpand, "0", "BindingContext.AllSelected"));
            guestTabs.Children.Add(CreateTabLabel("Nuevos", 1, LayoutOptions.FillAndExpand, "1", "BindingContext.Filter.New"));

            var headerGrid = new Grid();
            headerGrid.Children.Add(loggedInTabs);
            headerGrid.Children.Add(guestTabs);

            var busyIndicator = new ActivityIndicator
            {
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                Color = GetResource<Color>("Blue")
            };
            busyIndicator.SetBinding(IsVisibleProperty, new Binding("BindingContext.IsBusy", source: this));
            busyIndicator.SetBinding(ActivityIndicator.IsRunningProperty, new Binding("BindingContext.IsBusy", source: this));

            var footerStack = new StackLayout
            {
                Padding = new Thickness(15),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Children = { busyIndicator }
            };

            var resultTemplate = new ResultItemTemplate { root = this };

            var resultsView = new CollectionView
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                SelectionMode = SelectionMode.Single,
                VerticalScrollBarVisibility = ScrollBarVisibility.Always,
                BackgroundColor = GetResource<Color>("BackgroundSkyBlue"),
                ItemSizingStrategy = ItemSizingStrategy.MeasureAllItems,
                Header = headerGrid,
                Footer = footerStack,
                ItemTemplate = new DataTemplate(resultTemplate.LoadDataTemplate)
            };
            resultsView.SetBinding(ItemsView.ItemsSourceProperty, "Results");
            resultsView.SelectionChanged += CollectionView_SelectionChanged;
            resultsView.SetBinding(SelectableItemsView.SelectedItemProperty, "SelectedResult");
            resultsView.SetBinding(ItemsView.RemainingItemsThresholdProperty, "ItemThreshold");
            resultsView.SetBinding(ItemsView.RemainingItemsThresholdReachedCommandProperty, "LoadMoreCommand");

            var resultsStack = new StackLayout
            {
                Spacing = 0,
                BackgroundColor = GetResource<Color>("BackgroundSkyBlue"),
                VerticalOptions = LayoutOptions.FillAndExpand,
                Children = { resultsView }
            };

            Content = new StackLayout
            {
                BackgroundColor = GetResource<Color>("White"),
                Spacing = 0,
                Children = { navigationBar, companyInfoStack, adView, resultsStack }
            };
        }

        /// <summary>
        /// A tab shows at half opacity until its selectedPath flag reads True. A tap sends
        /// tabParameter to SelectTabCommand.
        /// </summary>
        private Label CreateTabLabel(string text, int column, LayoutOptions horizontalOptions, string tabParameter, string selectedPath)
        {
            var label = new Label
            {
                Text = text,
                Style = GetResource<Style>("BlueGilory16LabelStyle"),
                Opacity = 0.5,
                HorizontalTextAlignment = TextAlignment.Center,
                HorizontalOptions = horizontalOptions,
                VerticalOptions = LayoutOptions.CenterAndExpand
            };
            Grid.SetColumn(label, column);
            label.SetBinding(IsEnabledProperty, new Binding("BindingContext.IsNotBusy", source: this));

            var tap = new TapGestureRecognizer { CommandParameter = tabParameter };
            tap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.SelectTabCommand", source: this));
            label.GestureRecognizers.Add(tap);

            var selectedTrigger = new DataTrigger(typeof(Label))
            {
                Binding = new Binding(selectedPath, source: this),
                Value = "True"
            };
            selectedTrigger.Setters.Add(new Setter { Property = OpacityProperty, Value = 1d });
            label.Triggers.Add(selectedTrigger);

            return label;
        }

        private T GetResource<T>(string key)
        {
            // Page resources take precedence over application resources. A key found in neither
            // throws KeyNotFoundException.
            if (Resources.TryGetValue(key, out var value))
                return (T)value;
            // The indexer misses keys of the merged style dictionaries; TryGetValue searches them.
            return Application.Current.Resources.TryGetValue(key, out value) ? (T)value : throw new System.Collections.Generic.KeyNotFoundException(key);
        }
    }
}
