/*
 * Page built from its XAML layout that lets its view model react to the back button.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace FenraRo.Views
{
    public partial class OpportunityDetailView : ContentPage
    {
        public OpportunityDetailView()
        {
            InitializeComponent();
        }
        /// <summary>
        /// The view model's handler runs first, then the base page's result is returned unchanged.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            ((ViewModels.Base.ViewModelBase)this.BindingContext).OnBackButtonPressed();
            return base.OnBackButtonPressed();
        }
    }
}
