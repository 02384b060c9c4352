/*
 * Builds the search page's whole visual tree in code and ties each control to the binding context
 * by property path, such as SearchText, ResultCommand, IsBusy and the saved and last search lists.
 * InitializeComponent assembles the page from the header down, CreateCategoryFrame builds each of
 * the four category tiles, and GetResource looks up app-level styles and colors.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using FenraRo.Controls;
using FenraRo.ViewModels.Abstractions;
using FenraRo.ViewModels.Base;

namespace FenraRo.Views
{
    public partial class SearchView : ContentPage
    {
        protected override void OnAppearing()
        {
            base.OnAppearing();

            // BindingContext must implement ISearchViewModel by now; otherwise the cast yields
            // null and the next call throws.
            var searchViewModel = BindingContext as ISearchViewModel;
            searchViewModel.OnAppearing();
        }

        /// <summary>
        /// The busy overlay is added to the category grid across two columns and two rows, so while
        /// IsBusy is true it covers all four tiles.
        /// </summary>
        void InitializeComponent()
        {
            var nameScope = NameScope.GetNameScope(this) ?? new NameScope();
            NameScope.SetNameScope(this, nameScope);
            nameScope.RegisterName("searchView", this);
            if (StyleId == null)
                StyleId = "searchView";
            searchView = this;

            SetValue(Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page.UseSafeAreaProperty, true);
            NavigationPage.SetHasNavigationBar(this, false);
            SetValue(ViewModelLocator.AutoWireViewModelProperty, true);
            BackgroundColor = (Color)GetResource("Blue");

            // Header with the search box
            var titleLabel = new Label
            {
                Text = "Encontrá tu próximo trabajo",
                VerticalOptions = LayoutOptions.Center,
                FontSize = 32,
                Style = (Style)GetResource("WhiteNavBarTitleStyle")
            };

            var questionLabel = new Label
            {
                Text = "¿Qué te gustaría hacer?",
                Margin = new Thickness(0, 15, 0, 5),
                Style = (Style)GetResource("White16LabelStyle")
            };

            var searchEntry = new Entry
            {
                Placeholder = "Trabajo o Empresa",
                TextColor = (Color)GetResource("DarkBlue"),
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            searchEntry.SetBinding(Entry.TextProperty, "SearchText");
            searchEntry.Completed += Entry_Completed;

            var searchFrame = new Frame
            {
                HasShadow = false,
                CornerRadius = 10,
                Margin = new Thickness(0, 0, 0, 10),
                BackgroundColor = Color.White,
                HeightRequest = 48,
                Padding = new Thickness(15, 0),
                Content = searchEntry
            };

            var findButton = new Button
            {
                Text = "¡Encontrar!",
                Style = (Style)GetResource("SecondaryButton")
            };
            findButton.SetBinding(Button.CommandProperty, "ResultCommand");

            var headerLayout = new StackLayout
            {
                VerticalOptions = LayoutOptions.Start,
                Padding = new Thickness(20),
                BackgroundColor = (Color)GetResource("Blue"),
                Children = { titleLabel, questionLabel, searchFrame, findButton }
            };

            var profilesLabel = new Label
            {
                Text = "Perfiles más buscados",
                Margin = new Thickness(20, 20, 20, 10),
                Style = (Style)GetResource("BlueGilory16Label")
            };

            // Most searched categories
            var categoriesGrid = new Grid
            {
                Margin = new Thickness(20, 5, 20, 10),
                RowSpacing = 20,
                ColumnSpacing = 20
            };
            categoriesGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            categoriesGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

            var itFrame = CreateCategoryFrame("Tecnología e Innovación", Color.FromHex("#675FFA"), "ItAreaAdAmount",
                "ic_tics_area.png", new Thickness(0), "tecnologias-de-la-informacion");
            itFrame.HeightRequest = 120;
            categoriesGrid.Children.Add(itFrame, 0, 0);

            var professionalFrame = CreateCategoryFrame("Profesionales", Color.FromHex("#FF7D46"), "ProfessionalLeveAdAmount",
                "ic_professionals.png", new Thickness(0, 10, 0, 0), "profesional");
            categoriesGrid.Children.Add(professionalFrame, 1, 0);

            var managerialFrame = CreateCategoryFrame("Gerenciales", Color.FromHex("#11C2FF"), "ManagerialLevelAdAmount",
                "ic_business_management.png", new Thickness(0, 10, 0, 0), "gerente");
            managerialFrame.HeightRequest = 120;
            categoriesGrid.Children.Add(managerialFrame, 0, 1);

            var allFrame = CreateCategoryFrame("Todos", Color.FromHex("#FFB44D"), "AllAdAmount",
                "ic_all_opportunities.png", new Thickness(0, 10, 0, 0), "todos");
            categoriesGrid.Children.Add(allFrame, 1, 1);

            // Busy overlay
            var busyIndicator = new ActivityIndicator
            {
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                Margin = new Thickness(0, 10),
                Color = (Color)GetResource("Blue")
            };
            busyIndicator.SetBinding(ActivityIndicator.IsRunningProperty, "IsBusy");

            var busyGrid = new Grid
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.Fill,
                Children =
                {
                    new BoxView
                    {
                        BackgroundColor = Color.White,
                        Opacity = 0.4,
                        HorizontalOptions = LayoutOptions.FillAndExpand,
                        VerticalOptions = LayoutOptions.FillAndExpand
                    },
                    busyIndicator
                }
            };
            busyGrid.SetBinding(VisualElement.IsVisibleProperty, "IsBusy");
            categoriesGrid.Children.Add(busyGrid, 0, 2, 0, 2);

            var adView = new AdView();
            adView.SetValue(AdView.SourceIDProperty, "AD_UNIT_ID_PLACEHOLDER");
            adView.HeightRequest = 50;

            // Saved and last searches
            var savedSearchesLabel = new Label
            {
                Text = "Busquedas guardadas",
                Margin = new Thickness(0, 20, 0, 5),
                Style = (Style)GetResource("BlueGilory16Label")
            };
            savedSearchesLabel.SetBinding(VisualElement.IsVisibleProperty, "ShowSavedSearches");

            var savedSearchesLayout = new StackLayout();
            savedSearchesLayout.SetBinding(BindableLayout.ItemsSourceProperty, "SavedSearches");
            BindableLayout.SetItemTemplate(savedSearchesLayout,
                new DataTemplate(new SavedSearchTemplate { root = this }.LoadDataTemplate));

            var lastSearchesLabel = new Label
            {
                Text = "Tus últimas búsquedas",
                Margin = new Thickness(0, 20, 0, 5),
                Style = (Style)GetResource("BlueGilory16Label")
            };
            lastSearchesLabel.SetBinding(VisualElement.IsVisibleProperty, "ShowLastSearches");

            var lastSearchesLayout = new StackLayout();
            lastSearchesLayout.SetBinding(BindableLayout.ItemsSourceProperty, "LastSearches");
            BindableLayout.SetItemTemplate(lastSearchesLayout,
                new DataTemplate(new LastSearchTemplate { root = this }.LoadDataTemplate));

            var searchesLayout = new StackLayout
            {
                Padding = new Thickness(20, 0, 20, 5),
                Children = { savedSearchesLabel, savedSearchesLayout, lastSearchesLabel, lastSearchesLayout }
            };

            var mainLayout = new StackLayout
            {
                Spacing = 0,
                BackgroundColor = (Color)GetResource("BackgroundSkyBlue"),
                Children = { headerLayout, profilesLabel, categoriesGrid, adView, searchesLayout }
            };

            Content = new ScrollView { Content = mainLayout };
        }

        /// <summary>
        /// Makes one tappable tile whose count text and tap command both come from the binding
        /// context; the caller places it in the grid and may set its height.
        /// </summary>
        Frame CreateCategoryFrame(string title, Color titleColor, string amountPath, string icon, Thickness iconsMargin, string commandParameter)
        {
            // The slug is fixed per tile, so a tap on the IT tile runs GoToCompList with
            // "tecnologias-de-la-informacion".
            var tapGesture = new TapGestureRecognizer { CommandParameter = commandParameter };
            tapGesture.SetBinding(TapGestureRecognizer.CommandProperty, "GoToCompList");

            var amountLabel = new Label
            {
                Style = (Style)GetResource("BlueGilory16LabelStyle"),
                FontSize = 14
            };
            // amountPath is a binding path, not text: passing "AllAdAmount" shows that property's
            // current value.
            amountLabel.SetBinding(Label.TextProperty, amountPath);

            var frame = new Frame
            {
                Style = (Style)GetResource("SearchFrame"),
                Content = new StackLayout
                {
                    Spacing = 4,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    Children =
                    {
                        new Label
                        {
                            Text = title,
                            Style = (Style)GetResource("BlueGilory16Label"),
                            TextColor = titleColor
                        },
                        amountLabel,
                        new Label
                        {
                            Text = "oportunidades",
                            Style = (Style)GetResource("SmallGrayLabel")
                        },
                        new StackLayout
                        {
                            Orientation = StackOrientation.Horizontal,
                            VerticalOptions = LayoutOptions.EndAndExpand,
                            Margin = iconsMargin,
                            Children =
                            {
                                new Image { Source = icon },
                                new Image
                                {
                                    Source = "ic_arrow_right.png",
                                    HorizontalOptions = LayoutOptions.EndAndExpand,
                                    VerticalOptions = LayoutOptions.EndAndExpand
                                }
                            }
                        }
                    }
                }
            };
            // The tap is on the frame, so it fires anywhere on the tile.
            frame.GestureRecognizers.Add(tapGesture);
            return frame;
        }

        /// <summary>
        /// A missing key throws KeyNotFoundException naming the key, instead of returning null.
        /// </summary>
        static object GetResource(string key)
        {
            // The indexer misses keys of the merged style dictionaries; TryGetValue searches them.
            return Application.Current.Resources.TryGetValue(key, out var value) ? value : throw new System.Collections.Generic.KeyNotFoundException(key);
        }
    }
}
