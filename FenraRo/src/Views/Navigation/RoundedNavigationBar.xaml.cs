/*
 * A Xamarin.Forms view that serves as a navigation bar with a title label and back and share
 * buttons. Its title and two commands are bindable properties. Each button's click handler runs
 * the command bound to it. A property-changed callback copies the title into the label defined in
 * the XAML.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace FenraRo.Views.Navigation
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RoundedNavigationBar : ContentView
    {
        public RoundedNavigationBar()
        {
            // Builds the XAML tree, including the title label that TitlePropertyChanged writes to;
            // property values can only be set after the constructor returns.
            InitializeComponent();
        }

        public Command BackCommand
        {
            get => (Command)base.GetValue(BackCommandProperty);
            set
            {
                // Assigning the same command instance, or null when none is set, returns early
                // with no store and no notification.
                if (object.Equals(BackCommand, value))
                {
                    return;
                }
                base.SetValue(BackCommandProperty, value);
                this.OnPropertyChanged("BackCommand");
            }
        }
        public static readonly BindableProperty BackCommandProperty = BindableProperty.Create(nameof(BackCommand), typeof(Command), typeof(RoundedNavigationBar), null, BindingMode.OneWay);

        private void BackButton_Clicked(object sender, EventArgs e)
        {
            // When no command is bound the click does nothing; the command parameter is always
            // null.
            BackCommand?.Execute(null);
        }

        public string Title
        {
            get { return (string)base.GetValue(TitleProperty); }
            set
            {
                base.SetValue(TitleProperty, value);
                this.OnPropertyChanged("Title");
            }
        }
        /// <summary>
        /// Bindings store values through SetValue without calling the Title setter, so this
        /// callback, not the setter, keeps the label text up to date.
        /// </summary>
        public static readonly BindableProperty TitleProperty = BindableProperty.Create(nameof(Title), typeof(string), typeof(RoundedNavigationBar), null, BindingMode.OneWay, propertyChanged: TitlePropertyChanged);

        private static void TitlePropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var navbar = bindable as RoundedNavigationBar;
            if (navbar == null)
            {
                return;
            }

            // A null title casts to null and clears the label text.
            navbar.title.Text = (string)newValue;
        }

        public Command ShareCommand
        {
            get => (Command)base.GetValue(ShareCommandProperty);
            set
            {
                if (object.Equals(ShareCommand, value))
                {
                    return;
                }
                base.SetValue(ShareCommandProperty, value);
                this.OnPropertyChanged("ShareCommand");
            }
        }
        public static readonly BindableProperty ShareCommandProperty = BindableProperty.Create(nameof(ShareCommand), typeof(Command), typeof(RoundedNavigationBar), null, BindingMode.OneWay);

        private void ShareButton_Clicked(object sender, EventArgs e)
        {
            ShareCommand?.Execute(null);
        }
    }
}
