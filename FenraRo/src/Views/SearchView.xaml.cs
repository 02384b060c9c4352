using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using FenraRo.Models;
using FenraRo.ViewModels;

namespace FenraRo.Views
{
  public partial class SearchView : ContentPage
  {
    private ContentPage searchView;

    /// <summary>
    /// Event handlers must return void, so this is async void.
    /// </summary>
    private async void Entry_Completed(object sender, EventArgs e)
    {
      await (BindingContext as SearchViewModel).Search();
    }

    /// <summary>
    /// A saved search's card: the Frame of SearchView.xaml, taken out of the page it loads in.
    /// That page, named searchView there, follows this page's BindingContext, so the card's taps
    /// reach SelectedLastSearchCommand.
    /// </summary>
    class SavedSearchTemplate
    {
      public SearchView root;

      public object LoadDataTemplate()
      {
        var holder = new SavedSearchItem();
        var item = holder.Content;
        holder.Content = null;
        holder.SetBinding(BindingContextProperty, new Binding("BindingContext", source: root));
        return item;
      }
    }

    class LastSearchTemplate
    {
      public SearchView root;

      public object LoadDataTemplate() => root.CreateLastSearchItem();
    }
  }

  public partial class SavedSearchItem : ContentPage
  {
    public SavedSearchItem()
    {
      InitializeComponent();
    }
  }
}
