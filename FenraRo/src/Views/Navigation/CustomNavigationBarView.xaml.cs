/*
 * A reusable navigation bar whose content and visible parts are driven through bindable
 * properties: three commands, a title, a result-count text and four flags. Each CLR property wraps
 * GetValue/SetValue on a matching static BindableProperty field. Most of those fields carry a
 * property-changed callback that copies the new value into a named child element built from the
 * XAML, such as a label's text or an element's visibility. The constructor's InitializeComponent
 * must create those elements before any callback can touch them.
 */
using System;
using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Forms.Internals;

namespace FenraRo.Views.Navigation
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CustomNavigationBarView : ContentView
    {
        /// <summary>
        /// The bar itself does not run this command; it is stored here for the XAML to bind to.
        /// </summary>
        public ICommand BackCommand
        {
            get => (ICommand)GetValue(BackCommandProperty);
            set
            {
                // An equal value returns early, so neither SetValue nor the extra notification
                // runs. Bindings set the value through SetValue directly and skip this setter.
                if (object.Equals(BackCommand, value)) return;

                SetValue(BackCommandProperty, value);
                OnPropertyChanged("BackCommand");
            }
        }

        public ICommand OrderByCommand
        {
            get => (ICommand)GetValue(OrderByCommandProperty);
            set
            {
                if (object.Equals(OrderByCommand, value)) return;

                SetValue(OrderByCommandProperty, value);
                OnPropertyChanged("OrderByCommand");
            }
        }

        public ICommand FilterCommand
        {
            get => (ICommand)GetValue(FilterCommandProperty);
            set
            {
                if (object.Equals(FilterCommand, value)) return;

                SetValue(FilterCommandProperty, value);
                OnPropertyChanged("FilterCommand");
            }
        }

        public string Title
        {
            get => (string)GetValue(TitleProperty);
            set
            {
                // Ordinal comparison is case-sensitive, so changing "Results" to "results" still
                // counts as a change and updates the label.
                if (string.Equals(Title, value, StringComparison.Ordinal)) return;

                SetValue(TitleProperty, value);
                OnPropertyChanged("Title");
            }
        }

        public string ResultCount
        {
            get => (string)GetValue(ResultCountProperty);
            set
            {
                // The count is kept as display text, not a number, and is shown exactly as given.
                if (string.Equals(ResultCount, value, StringComparison.Ordinal)) return;

                SetValue(ResultCountProperty, value);
                OnPropertyChanged("ResultCount");
            }
        }

        public bool HasBackButton
        {
            get => (bool)GetValue(HasBackButtonProperty);
            set
            {
                // Because the default is true, only a change to false and back reaches the
                // callback that toggles backIcon.
                if (HasBackButton == value) return;

                SetValue(HasBackButtonProperty, value);
                OnPropertyChanged("HasBackButton");
            }
        }

        public bool ShowCompanyInfo
        {
            get => (bool)GetValue(ShowCompanyInfoProperty);
            set
            {
                if (ShowCompanyInfo == value) return;

                SetValue(ShowCompanyInfoProperty, value);
                OnPropertyChanged("ShowCompanyInfo");
            }
        }

        public bool ShowSaveSearch
        {
            get => (bool)GetValue(ShowSaveSearchProperty);
            set
            {
                if (ShowSaveSearch == value) return;

                SetValue(ShowSaveSearchProperty, value);
                OnPropertyChanged("ShowSaveSearch");
            }
        }

        public bool ShowResultByCompany
        {
            get => (bool)GetValue(ShowResultByCompanyProperty);
            set
            {
                if (ShowResultByCompany == value) return;

                SetValue(ShowResultByCompanyProperty, value);
                OnPropertyChanged("ShowResultByCompany");
            }
        }


        /// <summary>
        /// The command fields have no callback, so a new command only reaches the bar through
        /// bindings in its XAML.
        /// </summary>
        public static readonly BindableProperty BackCommandProperty = 
            BindableProperty.Create("BackCommand", typeof(ICommand), typeof(CustomNavigationBarView), null, BindingMode.OneWay);

        public static readonly BindableProperty OrderByCommandProperty =
            BindableProperty.Create("OrderByCommand", typeof(ICommand), typeof(CustomNavigationBarView), null, BindingMode.OneWay);

        public static readonly BindableProperty FilterCommandProperty = 
            BindableProperty.Create("FilterCommand", typeof(ICommand), typeof(CustomNavigationBarView), null, BindingMode.OneWay);

        /// <summary>
        /// Xamarin.Forms calls this callback only when the stored value changes. While the title
        /// stays at its null default, titleLabel keeps whatever text the XAML gives it.
        /// </summary>
        public static readonly BindableProperty TitleProperty =
            BindableProperty.Create("Title", typeof(string), typeof(CustomNavigationBarView), null, BindingMode.OneWay,
                null,
                (bindable, oldvalue, newvalue) => 
                {
                    (bindable as CustomNavigationBarView).titleLabel.Text = newvalue as string;
                });

        /// <summary>
        /// A null count clears resultCountLabel's text, because `newvalue as string` yields null.
        /// </summary>
        public static readonly BindableProperty ResultCountProperty =
            BindableProperty.Create("ResultCount", typeof(string), typeof(CustomNavigationBarView), null, BindingMode.OneWay, 
                null,
                (bindable, oldvalue, newvalue) => 
                {
                    (bindable as CustomNavigationBarView).resultCountLabel.Text = newvalue as string;
                });

        /// <summary>
        /// The callback casts newvalue straight to bool; the property is typed bool, so the value
        /// stored here is never null.
        /// </summary>
        public static readonly BindableProperty HasBackButtonProperty =
            BindableProperty.Create("HasBackButtonProperty", typeof(bool), typeof(CustomNavigationBarView), true, BindingMode.OneWay,
                null,
                (bindable, oldvalue, newvalue) => 
                {
                    (bindable as CustomNavigationBarView).backIcon.IsVisible = (bool)newvalue;
                });

        public static readonly BindableProperty ShowCompanyInfoProperty =
            BindableProperty.Create("ShowCompanyInfo", typeof(bool), typeof(CustomNavigationBarView), true, BindingMode.OneWay,
                null,
                (bindable, oldvalue, newvalue) =>
                {
                    var view = bindable as CustomNavigationBarView;
                });

        /// <summary>
        /// The default is false, so favButton only becomes visible after this is set to true; until
        /// then its visibility comes from the markup.
        /// </summary>
        public static readonly BindableProperty ShowSaveSearchProperty =
            BindableProperty.Create("ShowSaveSearchProperty", typeof(bool), typeof(CustomNavigationBarView), false, BindingMode.OneWay,
                null,
                (bindable, oldvalue, newvalue) =>
                {
                    (bindable as CustomNavigationBarView).favButton.IsVisible = (bool)newvalue;
                });

        /// <summary>
        /// One flag switches between two layouts. With true, the regular subtitle and buttons are
        /// hidden and the company subtitle is shown. With false, the reverse holds.
        /// </summary>
        public static readonly BindableProperty ShowResultByCompanyProperty =
            BindableProperty.Create("ShowResultByCompany", typeof(bool), typeof(CustomNavigationBarView), false, BindingMode.OneWay,
                null,
                 (bindable, oldvalue, newvalue) =>
                 {
                     var view = (bindable as CustomNavigationBarView);
                     // All three visibilities come from the same newvalue, so exactly one of the
                     // two subtitle variants is visible after any change.
                     view.regularResultSubtitle.IsVisible = !(bool)newvalue;
                     view.regularResultButtons.IsVisible = !(bool)newvalue;
                     view.resultByCompanySubtitle.IsVisible = (bool)newvalue;
                 });

        public CustomNavigationBarView()
        {
            // This call must run first: it creates titleLabel, backIcon, favButton and the other
            // named elements that the callbacks dereference.
            InitializeComponent();
        }


    }
}
