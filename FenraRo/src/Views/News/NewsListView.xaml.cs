/*
 * Code-behind for a page that scrolls its list, without animation, to the first item each time the
 * list's ItemsSource is replaced, putting that item at the end of the visible area.
 */
using FFImageLoading.Forms;
using FenraRo.ViewModels;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace FenraRo.Views.News
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NewsListView : ContentPage
    {
        public NewsListView()
        {
            InitializeComponent();
        }

        void ListView_Refreshing(object sender, System.EventArgs e)
        {
        }

        void ActivityIndicator_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
        }

        void newsList_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Other property changes and a null source are ignored.
            if (e?.PropertyName == "ItemsSource" && newsList != null && newsList.ItemsSource != null)
            {
                // ItemsSource is a non-generic IEnumerable, so Cast is needed before LINQ can read
                // its first element.
                IEnumerable<object> items = newsList.ItemsSource.Cast<object>();
                object first = items.FirstOrDefault();
                // An empty source leaves first null, so no scroll happens.
                if (first != null)
                    newsList.ScrollTo(first, ScrollToPosition.End, false);
            }
        }
    }
}
