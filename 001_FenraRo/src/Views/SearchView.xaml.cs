using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using FenraRo.Models;
using FenraRo.ViewModels;

namespace FenraRo.Views
{
  public partial class SearchView : ContentPage
  {
    public SearchView()
    {
      InitializeComponent();
    }

    /// <summary>
    /// BindingContext must be a SearchViewModel before the page appears, or this cast throws.
    /// </summary>
    protected override void OnAppearing()
    {
      ((SearchViewModel)BindingContext).OnAppearing();
      base.OnAppearing();
    }

    /// <summary>
    /// Event handlers must return void, so this is async void.
    /// </summary>
    private async void Entry_Completed(object sender, EventArgs e)
    {
      await (BindingContext as SearchViewModel).Search();
    }
  }
}
