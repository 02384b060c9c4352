using System;
using System.Threading.Tasks;
using FenraRo.Helpers;
using FenraRo.Services.LogService;
using FenraRo.ViewModels;
using FenraRo.ViewModels.Base;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;

namespace FenraRo.Services.Navigation
{
    /// <summary>
    /// Finds the page of a view model by name (FenraRo.ViewModels.X.YViewModel shows
    /// FenraRo.Views.X.YView), pushes it on the main stack, inside the selected tab, as a popup or
    /// modally, then initializes its view model with the parameter.
    /// </summary>
    public class NavigationService : INavigationService
    {
        private readonly ILoggerService loggerService;

        public NavigationService(ILoggerService loggerService)
        {
            this.loggerService = loggerService;
        }

        public ViewModelBase PreviousPageViewModel
        {
            get
            {
                var stack = VisibleNavigation?.Navigation.NavigationStack;
                return stack != null && stack.Count > 1 ? stack[stack.Count - 2].BindingContext as ViewModelBase : null;
            }
        }

        #region Stacks
        private static NavigationPage MainNavigation => Application.Current.MainPage as NavigationPage;

        /// <summary>
        /// The selected tab's stack, while the tabs are the top page of the main stack; else null.
        /// </summary>
        private static NavigationPage TabNavigation
        {
            get
            {
                var tabbedPage = (MainNavigation?.CurrentPage ?? Application.Current.MainPage) as TabbedPage;
                return tabbedPage?.CurrentPage as NavigationPage;
            }
        }

        /// <summary>
        /// The stack whose top page shows: the selected tab's when it holds pushed pages, else the
        /// main one.
        /// </summary>
        private static NavigationPage VisibleNavigation
        {
            get
            {
                var tabNavigation = TabNavigation;
                return tabNavigation != null && tabNavigation.Navigation.NavigationStack.Count > 1 ? tabNavigation : MainNavigation;
            }
        }
        #endregion

        public Task InitializeAsync()
        {
            if (Settings.IsLoggedIn)
            {
                return NavigateToAsync<MenuTabbedViewModel>();
            }

            return NavigateToAsync<HomeViewModel>();
        }

        public Task NavigateToAsync<TViewModel>(object parameter = null, bool innerNavigation = false)
            where TViewModel : ViewModelBase
        {
            return InternalNavigateToAsync(typeof(TViewModel), parameter, innerNavigation, null);
        }

        /// <summary>
        /// The tabs stand as this app's detail: the page opens inside the selected tab.
        /// </summary>
        public Task ShowInDetailAsync<TViewModel>(object parameter = null)
            where TViewModel : ViewModelBase
        {
            return InternalNavigateToAsync(typeof(TViewModel), parameter, true, null);
        }

        public Task NavigateToWithResultAsync<TViewModel, T>(Action<T> OnResultAction, object parameter, bool innerNavigation = false)
            where TViewModel : ViewModelWithResult<T>
        {
            return InternalNavigateToAsync(typeof(TViewModel), parameter, innerNavigation, vm => ((ViewModelWithResult<T>)vm).OnResultAction = OnResultAction);
        }

        public Task NavigateToPopupAsync<TViewModel>(bool animate)
            where TViewModel : ViewModelBase
        {
            return NavigateToPopupAsync<TViewModel>(null, animate);
        }

        public Task NavigateToPopupAsync<TViewModel>(object parameter, bool animate)
            where TViewModel : ViewModelBase
        {
            return InternalNavigateToPopupAsync(typeof(TViewModel), parameter, animate, null);
        }

        public Task NavigateToPopupWithResultAsync<TViewModel, T>(Action<T> OnResultAction)
            where TViewModel : ViewModelWithResult<T>
        {
            return NavigateToPopupWithResultAsync<TViewModel, T>(OnResultAction, null);
        }

        public Task NavigateToPopupWithResultAsync<TViewModel, T>(Action<T> OnResultAction, object parameter)
            where TViewModel : ViewModelWithResult<T>
        {
            return InternalNavigateToPopupAsync(typeof(TViewModel), parameter, true, vm => ((ViewModelWithResult<T>)vm).OnResultAction = OnResultAction);
        }

        public Task NavigateToModalAsync<TViewModel>() where TViewModel : ViewModelBase
        {
            return NavigateToModalAsync<TViewModel>(null);
        }

        public Task NavigateToModalAsync<TViewModel>(object parameter) where TViewModel : ViewModelBase
        {
            return InternalNavigateToModalAsync(typeof(TViewModel), parameter, null);
        }

        public Task NavigateToModalWithResultAsync<TViewModel, T>(Action<T> OnResultAction, object parameter) where TViewModel : ViewModelWithResult<T>
        {
            return InternalNavigateToModalAsync(typeof(TViewModel), parameter, vm => ((ViewModelWithResult<T>)vm).OnResultAction = OnResultAction);
        }

        /// <summary>
        /// innerNavigation pops the selected tab's stack. Otherwise the page on top goes: the one
        /// pushed over the tabs, or, with the tabs on top, the one pushed inside the selected tab.
        /// </summary>
        public Task PopAsync(bool innerNavigation = false)
        {
            var navigation = innerNavigation ? TabNavigation ?? MainNavigation : VisibleNavigation;
            return navigation == null ? Task.CompletedTask : navigation.PopAsync();
        }

        public Task RemoveLastFromBackStackAsync()
        {
            var navigation = MainNavigation?.Navigation;
            if (navigation != null && navigation.NavigationStack.Count > 1)
            {
                navigation.RemovePage(navigation.NavigationStack[navigation.NavigationStack.Count - 2]);
            }

            return Task.CompletedTask;
        }

        /// <summary>
        /// Leaves only the top page on the main stack.
        /// </summary>
        public Task RemoveBackStackAsync()
        {
            var navigation = MainNavigation?.Navigation;
            while (navigation != null && navigation.NavigationStack.Count > 1)
            {
                navigation.RemovePage(navigation.NavigationStack[0]);
            }

            return Task.CompletedTask;
        }

        public Task RemovePopUpFromBackStackAsync()
        {
            return PopupNavigation.Instance.PopAsync();
        }

        public Task NavigateBackModalAsync()
        {
            return Application.Current.MainPage.Navigation.PopModalAsync();
        }

        #region Internal
        /// <summary>
        /// Pushes on the main stack, or inside the selected tab for innerNavigation; the first page
        /// becomes the root of a new main stack.
        /// </summary>
        private async Task InternalNavigateToAsync(Type viewModelType, object parameter, bool innerNavigation, Action<ViewModelBase> setResult)
        {
            var page = CreatePage(viewModelType, setResult);
            var navigation = innerNavigation ? TabNavigation ?? MainNavigation : MainNavigation;

            if (navigation != null)
            {
                await navigation.PushAsync(page);
            }
            else
            {
                Application.Current.MainPage = new NavigationPage(page);
            }

            await InitializePageAsync(page, viewModelType, parameter);
        }

        private async Task InternalNavigateToPopupAsync(Type viewModelType, object parameter, bool animate, Action<ViewModelBase> setResult)
        {
            var page = CreatePage(viewModelType, setResult);
            await PopupNavigation.Instance.PushAsync((PopupPage)page, animate);
            await InitializePageAsync(page, viewModelType, parameter);
        }

        private async Task InternalNavigateToModalAsync(Type viewModelType, object parameter, Action<ViewModelBase> setResult)
        {
            var page = CreatePage(viewModelType, setResult);
            await Application.Current.MainPage.Navigation.PushModalAsync(page);
            await InitializePageAsync(page, viewModelType, parameter);
        }

        private Task InitializePageAsync(Page page, Type viewModelType, object parameter)
        {
            loggerService.RegisterNavigationEvent(viewModelType, parameter);
            return ((ViewModelBase)page.BindingContext).InitializeAsync(parameter);
        }

        /// <summary>
        /// A page that wires its own view model keeps it; any other gets one from the container.
        /// </summary>
        private static Page CreatePage(Type viewModelType, Action<ViewModelBase> setResult)
        {
            var pageName = viewModelType.FullName.Replace(".ViewModels.", ".Views.");
            pageName = pageName.Substring(0, pageName.Length - "Model".Length);
            var pageType = viewModelType.Assembly.GetType(pageName);
            if (pageType == null)
            {
                throw new Exception($"No page {pageName} for {viewModelType.FullName}");
            }

            var page = (Page)Activator.CreateInstance(pageType);
            if (!viewModelType.IsInstanceOfType(page.BindingContext))
            {
                page.BindingContext = ViewModelLocator.Resolve(viewModelType);
            }

            setResult?.Invoke((ViewModelBase)page.BindingContext);
            return page;
        }
        #endregion
    }
}
