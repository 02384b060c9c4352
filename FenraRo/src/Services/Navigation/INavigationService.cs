/*
 * Declares navigation driven by view models: the target is picked by a view-model type constrained
 * to ViewModelBase, with an optional parameter object. Pages can be pushed normally or as inner
 * navigation, shown in detail, opened as popups or modals, and removed from the back stack.
 * Variants that return a result require a ViewModelWithResult<T> target and take an Action<T>
 * callback that receives the result.
 */
using FenraRo.ViewModels.Base;
using System;
using System.Threading.Tasks;

namespace FenraRo.Services.Navigation
{
    public interface INavigationService
    {
        ViewModelBase PreviousPageViewModel { get; }

        Task InitializeAsync();
        Task NavigateToAsync<TViewModel>(object parameter = null, bool innerNavigation = false)
            where TViewModel : ViewModelBase;

        Task RemoveLastFromBackStackAsync();

        Task RemoveBackStackAsync();

        Task ShowInDetailAsync<TViewModel>(object parameter = null)
            where TViewModel : ViewModelBase;

        Task PopAsync(bool innerNavigation = false);

        /// <summary>
        /// T links the callback type to the target's result type, so a mismatch fails at compile
        /// time.
        /// </summary>
        Task NavigateToWithResultAsync<TViewModel, T>(Action<T> OnResultAction, object parameter, bool innerNavigation = false)
            where TViewModel : ViewModelWithResult<T>;

        /// <summary>
        /// Both popup overloads require animate; they differ only in whether a parameter is passed.
        /// </summary>
        Task NavigateToPopupAsync<TViewModel>(bool animate)
            where TViewModel : ViewModelBase;

        Task NavigateToPopupAsync<TViewModel>(object parameter, bool animate)
            where TViewModel : ViewModelBase;

        Task NavigateToPopupWithResultAsync<TViewModel, T>(Action<T> OnResultAction)
            where TViewModel : ViewModelWithResult<T>;

        Task NavigateToPopupWithResultAsync<TViewModel, T>(Action<T> OnResultAction, object parameter)
            where TViewModel : ViewModelWithResult<T>;

        Task RemovePopUpFromBackStackAsync();

        Task NavigateBackModalAsync();

        Task NavigateToModalWithResultAsync<TViewModel, T>(Action<T> OnResultAction, object parameter) where TViewModel : ViewModelWithResult<T>;

        Task NavigateToModalAsync<TViewModel>(object parameter) where TViewModel : ViewModelBase;

        Task NavigateToModalAsync<TViewModel>() where TViewModel : ViewModelBase;
    }
}
