/*
 * Shows a tabbed page whose tabs come from a bindable list of strings, with one empty content page
 * titled by each string. Setting BindableGroups moves the change subscription from the old list to
 * the new one and rebuilds the tabs. Later changes to an observable list rebuild them again. On
 * each appearance, the tab colours go into a resource dictionary that is merged into the
 * application resources, replacing the one merged last time.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Runtime.CompilerServices;
using Xamarin.Forms;

namespace FenraRo.Views
{
    public partial class BindableTabView : AnimatedTabbedPage
    {
        #region BindableGroups

        public static readonly BindableProperty BindableGroupsProperty = BindableProperty.Create(nameof(BindableGroups), typeof(IEnumerable<string>), typeof(BindableTabView), propertyChanged: OnBindableGroupsChanged);

        /// <summary>
        /// Runs whenever the property value is replaced; without unsubscribing the old list, its
        /// later changes would still rebuild this view's tabs.
        /// </summary>
        private static void OnBindableGroupsChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if (newValue is INotifyCollectionChanged observable)
                observable.CollectionChanged += ((BindableTabView)bindable).OnBindableGroupsCollectionChanged;

            if (oldValue is INotifyCollectionChanged oldObservable)
                oldObservable.CollectionChanged -= ((BindableTabView)bindable).OnBindableGroupsCollectionChanged;
            
            ReloadTabs(bindable);
        }

        /// <summary>
        /// Every kind of change, whether add, remove, move or reset, rebuilds all tabs from
        /// scratch.
        /// </summary>
        private void OnBindableGroupsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e) => ReloadTabs(this);

        private static void ReloadTabs(BindableObject bindable)
        {
            BindableTabView tabView = bindable as BindableTabView;
            if (tabView.IsNullOrDefault())
                return;

            IEnumerable<string> newBindableGroups = tabView.BindableGroups;
            // A null or empty list returns before clearing, so the previous tabs stay shown; for
            // example, clearing a bound list of three names leaves three tabs.
            if (newBindableGroups.IsNullOrDefault() || newBindableGroups.Count() <= 0)
                return;

            if (bindable is BindableTabView bindableTabView)
            {
                // Clearing first drops the pages from earlier lists, so titles are not added
                // twice.
                bindableTabView.Children.Clear();
                foreach (var view in newBindableGroups)
                    bindableTabView.Children.Add(new ContentPage() { Title = view });
            }
        }

        public IEnumerable<string> BindableGroups
        {
            set
            {
                SetValue(BindableGroupsProperty, value);
            }
            get
            {
                return (IEnumerable<string>)GetValue(BindableGroupsProperty);
            }
        }
        #endregion

        public BindableTabView()
        {
            InitializeComponent();            
        }
        
        #region Implements
        
        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Colours are read on each appearance, so changes made while the page is shown take
            // effect the next time it appears.
            ConfigTabView(this);
        }
        protected override void OnDisappearing()
        {
            base.OnDisappearing();
        }
        #endregion

        #region TabBar Configs
        public Color SelectedTabColor { get; set; } = Color.FromHex("001889");
        public Color UnselectedTabColor { get; set; } = Color.FromHex("A6A6A6");
        /// <summary>The colours' dictionary that the last appearance merged, replaced by the next.</summary>
        private ResourceDictionary tabColorsDictionary;
        
        private static void ConfigTabView(BindableTabView view)
        {
            if (view is BindableTabView mainTabView)
            {
                var resourceDictionaryBuilder = new ResourceDictionary();

                if (mainTabView.SelectedTabColor != null)
                    resourceDictionaryBuilder.Add(AnimatedTabbedPage.SelectedTabColor, mainTabView.SelectedTabColor);

                if (mainTabView.UnselectedTabColor != null)
                    resourceDictionaryBuilder.Add(AnimatedTabbedPage.UnselectedTabColor, mainTabView.UnselectedTabColor);
                // On the first appearance the field is still unset, so it is not found, the index
                // is negative, and the new dictionary is appended.
                int index = ((IList<ResourceDictionary>)Application.Current.Resources.MergedDictionaries).IndexOf(mainTabView.tabColorsDictionary);
                if (index < 0)
                {
                    Application.Current.Resources.MergedDictionaries.Add(resourceDictionaryBuilder);
                }
                else
                {
                    // Inserting at the same index keeps the dictionary's place in the merge order
                    // and stops each appearance from adding another copy.
                    Application.Current.Resources.MergedDictionaries.Remove(mainTabView.tabColorsDictionary);
                    ((IList<ResourceDictionary>)Application.Current.Resources.MergedDictionaries).Insert(index, resourceDictionaryBuilder);
                }
                // Remembered so the next appearance can find and replace this dictionary.
                mainTabView.tabColorsDictionary = resourceDictionaryBuilder;
            }
        }
        #endregion
    }          
}
