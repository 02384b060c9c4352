/*
 * Tab-strip control whose tabs come from a bindable collection of ITabModel items, which is handed
 * to the topBar layout whenever the collection instance is replaced. Consumers bind the
 * collection, a selection command, spacing, a style and an auto-select flag through the bindable
 * properties declared here. A tap on a tab delivers that tab's model as the gesture parameter.
 * When auto-selection is on, the handler clears IsSelected on every tab and sets it on the tapped
 * one, then passes the model to the selection command.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using FenraRo.Converters;
using FenraRo.Models;
using FenraRo.ViewModels.Base;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace FenraRo.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TabsView : ContentView
    {
        /// <summary>
        /// Default binding mode is TwoWay and the default value is null; the change callback is
        /// what keeps the layout's items in step with the bound collection.
        /// </summary>
        public static readonly BindableProperty TabListProperty = BindableProperty.Create(nameof(TabList), typeof(ObservableCollection<ITabModel>), typeof(TabsView), default(ObservableCollection<ITabModel>), BindingMode.TwoWay, propertyChanged: TabListPropertyChanged);

        public static readonly BindableProperty SelectionCommandProperty = BindableProperty.Create(nameof(SelectionCommand), typeof(ICommand), typeof(TabsView));

        public static readonly BindableProperty TabSpacingProperty = BindableProperty.Create(nameof(TabSpacing), typeof(string), typeof(TabsView));

        public static readonly BindableProperty TabStyleProperty = BindableProperty.Create(nameof(TabStyle), typeof(Style), typeof(TabsView));

        public static readonly BindableProperty AutoSelectTabProperty = BindableProperty.Create(nameof(AutoSelectTab), typeof(bool), typeof(TabsView), default(bool));

        public TabsView()
        {
            InitializeComponent();
        }

        public ObservableCollection<ITabModel> TabList
        {
            get { return (ObservableCollection<ITabModel>)GetValue(TabListProperty); }
            set
            {
                // ObservableCollection compares by reference, so assigning the same instance again
                // raises no change notification.
                if (Equals(TabList, value))
                    return;

                SetValue(TabListProperty, value);
                OnPropertyChanged(nameof(TabList));
            }
        }

        private static void TabListPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if (!(bindable is TabsView control)) { return; }

            // A null or non-matching new value leaves the previous items source in place.
            if (control != null && newValue is ObservableCollection<ITabModel> models)
                BindableLayout.SetItemsSource(control.topBar, models);
        }

        public ICommand SelectionCommand
        {
            get { return (ICommand)GetValue(SelectionCommandProperty); }
            set
            {
                if (Equals(SelectionCommand, value))
                    return;

                SetValue(SelectionCommandProperty, value);
                OnPropertyChanged(nameof(SelectionCommand));
            }
        }

        public string TabSpacing
        {
            get { return (string)GetValue(TabSpacingProperty); }
            set
            {
                if (string.Equals(TabSpacing, value, StringComparison.Ordinal))
                    return;

                SetValue(TabSpacingProperty, value);
                OnPropertyChanged(nameof(TabSpacing));
            }
        }
        public Style TabStyle
        {
            get { return (Style)GetValue(TabStyleProperty); }
            set
            {
                if (Equals(TabStyle, value))
                    return;

                SetValue(TabStyleProperty, value);
                OnPropertyChanged(nameof(TabStyle));
            }
        }

        public bool AutoSelectTab
        {
            get { return (bool)GetValue(AutoSelectTabProperty); }
            set
            {
                if (AutoSelectTab == value)
                    return;

                SetValue(AutoSelectTabProperty, value);
                OnPropertyChanged(nameof(AutoSelectTab));
            }
        }

        void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            // Expects the tap's parameter to be the tab's ITabModel; the casts throw otherwise.
            var tab = (ITabModel)((TappedEventArgs)e).Parameter;

            if (AutoSelectTab)
            {
                // ToList forces the lazy Select to run, and that run is what actually clears every
                // flag.
                TabList.Select(t => { t.IsSelected = false; return t; }).ToList();
                tab.IsSelected = true;
            }

            // Runs after the flags change so the command sees the new selection, and is skipped
            // when no command is bound.
            SelectionCommand?.Execute(tab);
        }
    }
}
