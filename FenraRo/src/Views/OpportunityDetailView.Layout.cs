/*
 * Builds the opportunity detail page in code, binding every value to the auto-wired view model,
 * with collapsible description and requirements sections, related offers and an apply button.
 */
using Xamarin.Forms;
using FenraRo.ViewModels.Base;
using FenraRo.Views.Navigation;
using FFImageLoading.Forms;
using FFImageLoading.Svg.Forms;
using PanCardView;

namespace FenraRo.Views
{
    public partial class OpportunityDetailView : ContentPage
    {
        /// <summary>
        /// The apply button is added to row 1 after the scroll view, so it draws over the scrolling
        /// content.
        /// </summary>
        private void InitializeComponent()
        {
            opdetail = this;
            SetValue(Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page.UseSafeAreaProperty, true);
            SetValue(NavigationPage.HasNavigationBarProperty, false);
            SetValue(ViewModelLocator.AutoWireViewModelProperty, true);
            BackgroundColor = (Color)GetResource("Blue");

            var grid = new Grid
            {
                BackgroundColor = (Color)GetResource("Blue"),
                RowSpacing = 0
            };
            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });

            var navigationBar = new RoundedNavigationBar();
            Grid.SetRow(navigationBar, 0);
            navigationBar.SetBinding(RoundedNavigationBar.BackCommandProperty, "BackCommand");
            navigationBar.SetBinding(RoundedNavigationBar.ShareCommandProperty, "ShareCommand");
            navigationBar.SetValue(RoundedNavigationBar.TitleProperty, "Oportunidad");
            grid.Children.Add(navigationBar);

            var scrollView = new ScrollView
            {
                Margin = new Thickness(0, -10, 0, 0),
                BackgroundColor = (Color)GetResource("White")
            };
            Grid.SetRow(scrollView, 1);

            var scrollContent = new StackLayout
            {
                BackgroundColor = (Color)GetResource("White")
            };

            var busyIndicator = new ActivityIndicator
            {
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                Margin = new Thickness(0, 10),
                Color = (Color)GetResource("Blue")
            };
            busyIndicator.SetBinding(VisualElement.IsVisibleProperty, "IsBusy");
            busyIndicator.SetBinding(ActivityIndicator.IsRunningProperty, "IsBusy");
            scrollContent.Children.Add(busyIndicator);

            var detailLayout = new StackLayout
            {
                Padding = new Thickness(20),
                BackgroundColor = (Color)GetResource("White")
            };

            var headerLayout = new StackLayout { Orientation = StackOrientation.Horizontal };
            var titleLayout = new StackLayout { Spacing = 10 };

            var titleLabel = new Label
            {
                Style = (Style)GetResource("BlueGilory16LabelStyle"),
                FontSize = 22,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            titleLabel.SetBinding(Label.TextProperty, "Ad.Title");
            titleLayout.Children.Add(titleLabel);

            var companyLabel = new Label
            {
                Style = (Style)GetResource("BlueGilory16LabelStyle"),
                FontSize = 14,
                Opacity = 0.5
            };
            companyLabel.SetBinding(Label.TextProperty, "Ad.CompanyFullName");
            titleLayout.Children.Add(companyLabel);
            headerLayout.Children.Add(titleLayout);

            var companyLogo = new SvgCachedImage
            {
                DownsampleToViewSize = true,
                WidthRequest = 80,
                HeightRequest = 80,
                HorizontalOptions = LayoutOptions.EndAndExpand
            };
            companyLogo.SetBinding(CachedImage.SourceProperty, "Ad.CompanyLogo");
            headerLayout.Children.Add(companyLogo);
            detailLayout.Children.Add(headerLayout);

            var infoLayout = new StackLayout { Spacing = 15 };

            var salaryLayout = new StackLayout { Spacing = 0 };
            salaryLayout.Children.Add(new Label
            {
                Text = "Salario",
                Margin = new Thickness(0, 10, 0, 0),
                Style = (Style)GetResource("Blue13LabelStyle"),
                Opacity = 0.5
            });
            var salaryValueLayout = new StackLayout { Orientation = StackOrientation.Horizontal, Spacing = 0 };
            var salaryLabel = new Label
            {
                Style = (Style)GetResource("Blue13LabelStyle"),
                FontSize = 14
            };
            salaryLabel.SetBinding(Label.TextProperty, "Ad.Salary");
            salaryValueLayout.Children.Add(salaryLabel);
            salaryLayout.Children.Add(salaryValueLayout);
            infoLayout.Children.Add(salaryLayout);

            var locationLayout = new StackLayout { Spacing = 0 };
            locationLayout.Children.Add(new Label
            {
                Text = "Ubicación",
                Style = (Style)GetResource("Blue13LabelStyle"),
                Opacity = 0.5
            });
            var locationLabel = new Label
            {
                Style = (Style)GetResource("Blue13LabelStyle"),
                FontSize = 14
            };
            locationLabel.SetBinding(Label.TextProperty, "Ad.Location");
            locationLayout.Children.Add(locationLabel);
            infoLayout.Children.Add(locationLayout);

            var statusLayout = new StackLayout { Orientation = StackOrientation.Horizontal, Spacing = 5 };

            var publishTimeLayout = new StackLayout { Orientation = StackOrientation.Horizontal };
            publishTimeLayout.Children.Add(new Image { Source = "ic_publish_time.png" });
            var publishTimeLabel = new Label
            {
                VerticalTextAlignment = TextAlignment.Center,
                Style = (Style)GetResource("Blue13LabelStyle"),
                FontSize = 12
            };
            publishTimeLabel.SetBinding(Label.TextProperty, "Ad.TimeSincePublication");
            publishTimeLayout.Children.Add(publishTimeLabel);
            statusLayout.Children.Add(publishTimeLayout);

            var badgesLayout = new StackLayout
            {
                HorizontalOptions = LayoutOptions.EndAndExpand,
                Orientation = StackOrientation.Horizontal
            };
            badgesLayout.SetBinding(VisualElement.IsVisibleProperty, "IsNotBusy");

            var newLayout = new StackLayout
            {
                HorizontalOptions = LayoutOptions.End,
                Orientation = StackOrientation.Horizontal
            };
            newLayout.SetBinding(VisualElement.IsVisibleProperty, "Ad.IsNew");
            newLayout.Children.Add(new Image { Source = "ic_check.png" });
            var daysLabel = new Label
            {
                VerticalTextAlignment = TextAlignment.Center,
                Style = (Style)GetResource("Blue13LabelStyle"),
                FontSize = 12
            };
            daysLabel.SetBinding(Label.TextProperty, new Binding("Ad.DaysFromPublication", stringFormat: "Hace {0} días"));
            newLayout.Children.Add(daysLabel);
            badgesLayout.Children.Add(newLayout);

            var viewedLayout = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.End
            };
            viewedLayout.Children.Add(new Image { Source = "ic_viewed.png" });
            viewedLayout.Children.Add(new Label
            {
                Text = "Visto",
                VerticalTextAlignment = TextAlignment.Center,
                Style = (Style)GetResource("Blue13LabelStyle"),
                FontSize = 12
            });
            badgesLayout.Children.Add(viewedLayout);
            statusLayout.Children.Add(badgesLayout);
            infoLayout.Children.Add(statusLayout);
            detailLayout.Children.Add(infoLayout);

            var descriptionFrame = new Frame
            {
                HasShadow = false,
                CornerRadius = 10f,
                Padding = new Thickness(15, 20),
                Margin = new Thickness(-10, 10, -10, 0),
                BorderColor = Color.Silver
            };
            var descriptionLayout = new StackLayout();
            var descriptionTap = new TapGestureRecognizer();
            descriptionTap.SetBinding(TapGestureRecognizer.CommandProperty, "ShowDescriptionCommand");
            descriptionLayout.GestureRecognizers.Add(descriptionTap);

            var descriptionHeader = new StackLayout { Orientation = StackOrientation.Horizontal };
            var descriptionTitle = new Label
            {
                Text = "Descripción del Puesto",
                VerticalOptions = LayoutOptions.Center,
                Style = (Style)GetResource("BlueGilory16LabelStyle")
            };
            var descriptionTitleTrigger = new DataTrigger(typeof(Label))
            {
                Binding = new Binding("ShowDescription"),
                Value = "True"
            };
            descriptionTitleTrigger.Setters.Add(new Setter { Property = Label.TextColorProperty, Value = Color.FromHex("#0092D1") });
            descriptionTitle.Triggers.Add(descriptionTitleTrigger);
            descriptionHeader.Children.Add(descriptionTitle);

            var descriptionArrow = new Image
            {
                Source = "ic_arrow_down.png",
                HeightRequest = 20,
                HorizontalOptions = LayoutOptions.EndAndExpand
            };
            var descriptionArrowTrigger = new DataTrigger(typeof(Image))
            {
                Binding = new Binding("ShowDescription"),
                Value = "True"
            };
            descriptionArrowTrigger.Setters.Add(new Setter { Property = Image.SourceProperty, Value = ImageSource.FromFile("ic_arrow_up_blue.png") });
            descriptionArrow.Triggers.Add(descriptionArrowTrigger);
            descriptionHeader.Children.Add(descriptionArrow);
            descriptionLayout.Children.Add(descriptionHeader);

            var descriptionLabel = new Label
            {
                IsVisible = false,
                Style = (Style)GetResource("Blue13LabelStyle"),
                Margin = new Thickness(0, 10, 0, 0)
            };
            descriptionLabel.SetBinding(Label.TextProperty, "Ad.Description");
            var descriptionLabelTrigger = new DataTrigger(typeof(Label))
            {
                Binding = new Binding("ShowDescription"),
                Value = "True"
            };
            descriptionLabelTrigger.Setters.Add(new Setter { Property = VisualElement.IsVisibleProperty, Value = true });
            descriptionLabel.Triggers.Add(descriptionLabelTrigger);
            descriptionLayout.Children.Add(descriptionLabel);
            descriptionFrame.Content = descriptionLayout;
            detailLayout.Children.Add(descriptionFrame);

            var requirementsFrame = new Frame
            {
                HasShadow = false,
                CornerRadius = 10f,
                Padding = new Thickness(15, 20),
                Margin = new Thickness(-10, 0, -10, 0),
                BorderColor = Color.Silver
            };
            var requirementsLayout = new StackLayout();
            var requirementsTap = new TapGestureRecognizer();
            requirementsTap.SetBinding(TapGestureRecognizer.CommandProperty, "ShowRequirementsCommand");
            requirementsLayout.GestureRecognizers.Add(requirementsTap);

            var requirementsHeader = new StackLayout { Orientation = StackOrientation.Horizontal };
            var requirementsTitle = new Label
            {
                Text = "Requisitos",
                VerticalOptions = LayoutOptions.Center,
                Style = (Style)GetResource("BlueGilory16LabelStyle")
            };
            var requirementsTitleTrigger = new DataTrigger(typeof(Label))
            {
                Binding = new Binding("ShowRequirements"),
                Value = "True"
            };
            requirementsTitleTrigger.Setters.Add(new Setter { Property = Label.TextColorProperty, Value = Color.FromHex("#0092D1") });
            requirementsTitle.Triggers.Add(requirementsTitleTrigger);
            requirementsHeader.Children.Add(requirementsTitle);

            var requirementsArrow = new Image
            {
                Source = "ic_arrow_down.png",
                HeightRequest = 20,
                HorizontalOptions = LayoutOptions.EndAndExpand
            };
            var requirementsArrowTrigger = new DataTrigger(typeof(Image))
            {
                Binding = new Binding("ShowRequirements"),
                Value = "True"
            };
            requirementsArrowTrigger.Setters.Add(new Setter { Property = Image.SourceProperty, Value = ImageSource.FromFile("ic_arrow_up_blue.png") });
            requirementsArrow.Triggers.Add(requirementsArrowTrigger);
            requirementsHeader.Children.Add(requirementsArrow);
            requirementsLayout.Children.Add(requirementsHeader);

            var requirementsContent = new StackLayout { IsVisible = false };
            var requirementsContentTrigger = new DataTrigger(typeof(StackLayout))
            {
                Binding = new Binding("ShowRequirements"),
                Value = "True"
            };
            requirementsContentTrigger.Setters.Add(new Setter { Property = VisualElement.IsVisibleProperty, Value = true });
            requirementsContent.Triggers.Add(requirementsContentTrigger);

            var studiesLabel = new Label
            {
                Style = (Style)GetResource("Blue13LabelStyle"),
                Margin = new Thickness(0, 10, 0, 0),
                FontAttributes = FontAttributes.Bold,
                Text = "Estudios"
            };
            studiesLabel.SetBinding(VisualElement.IsVisibleProperty, "Ad.ShowStudies");
            requirementsContent.Children.Add(studiesLabel);

            var studiesLayout = new StackLayout();
            studiesLayout.SetBinding(BindableLayout.ItemsSourceProperty, "Ad.Studies");
            studiesLayout.SetBinding(VisualElement.IsVisibleProperty, "Ad.ShowStudies");
            BindableLayout.SetItemTemplate(studiesLayout, CreateCareerTemplate());
            requirementsContent.Children.Add(studiesLayout);

            var experienceLabel = new Label
            {
                Style = (Style)GetResource("Blue13LabelStyle"),
                FontAttributes = FontAttributes.Bold,
                Text = "Experiencia"
            };
            experienceLabel.SetBinding(VisualElement.IsVisibleProperty, "Ad.ShowExperience");
            requirementsContent.Children.Add(experienceLabel);

            var experiencesLayout = new StackLayout();
            experiencesLayout.SetBinding(BindableLayout.ItemsSourceProperty, "Ad.Experiences");
            experiencesLayout.SetBinding(VisualElement.IsVisibleProperty, "Ad.ShowExperience");
            BindableLayout.SetItemTemplate(experiencesLayout, CreateExperienceTemplate());
            requirementsContent.Children.Add(experiencesLayout);

            var languagesLabel = new Label
            {
                Style = (Style)GetResource("Blue13LabelStyle"),
                FontAttributes = FontAttributes.Bold,
                Text = "Idiomas"
            };
            languagesLabel.SetBinding(VisualElement.IsVisibleProperty, "Ad.ShowLanguages");
            requirementsContent.Children.Add(languagesLabel);

            var languagesLayout = new StackLayout();
            languagesLayout.SetBinding(BindableLayout.ItemsSourceProperty, "Ad.Languages");
            languagesLayout.SetBinding(VisualElement.IsVisibleProperty, "Ad.ShowLanguages");
            BindableLayout.SetItemTemplate(languagesLayout, CreateLevelItemTemplate());
            requirementsContent.Children.Add(languagesLayout);

            var programsLabel = new Label
            {
                Style = (Style)GetResource("Blue13LabelStyle"),
                FontAttributes = FontAttributes.Bold,
                Text = "Programas"
            };
            programsLabel.SetBinding(VisualElement.IsVisibleProperty, "Ad.ShowPrograms");
            requirementsContent.Children.Add(programsLabel);

            var programsLayout = new StackLayout();
            programsLayout.SetBinding(BindableLayout.ItemsSourceProperty, "Ad.Programs");
            programsLayout.SetBinding(VisualElement.IsVisibleProperty, "Ad.ShowPrograms");
            BindableLayout.SetItemTemplate(programsLayout, CreateProgramTemplate());
            requirementsContent.Children.Add(programsLayout);

            requirementsLayout.Children.Add(requirementsContent);
            requirementsFrame.Content = requirementsLayout;
            detailLayout.Children.Add(requirementsFrame);
            scrollContent.Children.Add(detailLayout);

            var relatedLayout = new StackLayout
            {
                BackgroundColor = (Color)GetResource("BackgroundSkyBlue")
            };
            relatedLayout.Children.Add(new Label
            {
                Style = (Style)GetResource("BlueGilory16LabelStyle"),
                Margin = new Thickness(20),
                Text = "Ofertas Relacionadas"
            });

            var relatedOffersView = new CoverFlowView
            {
                IsCyclical = true,
                PositionShiftValue = 30
            };
            relatedOffersView.SetBinding(CardsView.ItemsSourceProperty, "RelatedOffers");
            relatedOffersView.SetBinding(CardsView.SelectedItemProperty, "SelectedAd");
            relatedOffersView.ItemTemplate = new DataTemplate(CreateOpportunityItemView);
            relatedLayout.Children.Add(relatedOffersView);
            relatedLayout.Children.Add(new StackLayout { HeightRequest = 100 });
            scrollContent.Children.Add(relatedLayout);

            scrollView.Content = scrollContent;
            grid.Children.Add(scrollView);

            var applyLayout = new StackLayout
            {
                VerticalOptions = LayoutOptions.EndAndExpand
            };
            Grid.SetRow(applyLayout, 1);
            applyLayout.SetBinding(VisualElement.IsVisibleProperty, "ApplyForJobEnabled");

            var applyButton = new Button
            {
                Style = (Style)GetResource("SecondaryButton"),
                Text = "Postularme",
                Margin = new Thickness(16)
            };
            applyButton.SetBinding(Button.CommandProperty, "ApplyCommand");
            applyLayout.Children.Add(applyButton);
            grid.Children.Add(applyLayout);

            Content = grid;
        }

        /// <summary>
        /// A missing key throws, so page construction fails.
        /// </summary>
        static object GetResource(string key)
        {
            // The indexer misses keys of the merged style dictionaries; TryGetValue searches them.
            return Application.Current.Resources.TryGetValue(key, out var value) ? value : throw new System.Collections.Generic.KeyNotFoundException(key);
        }
    }
}
