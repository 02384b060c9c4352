using System;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using FenraRo.Services.Dialog;
using FenraRo.Services.LogService;
using FenraRo.Services.Navigation;

namespace FenraRo.ViewModels.Base
{
    /// <summary>
    /// Base of every view model: change notification, the busy flag and the shared services, which
    /// are taken from ViewModelLocator's container when the view model is built.
    /// </summary>
    public abstract class ViewModelBase : INotifyPropertyChanged
    {
        protected readonly INavigationService NavigationService;
        protected readonly IDialogService DialogService;
        protected readonly ILoggerService LoggerService;

        private bool isBusy;

        public event PropertyChangedEventHandler PropertyChanged;

        public bool IsBusy
        {
            get => isBusy;
            set
            {
                if (isBusy == value)
                {
                    return;
                }

                isBusy = value;
                RaisePropertyChanged(nameof(IsBusy), nameof(IsNotBusy));
            }
        }

        public bool IsNotBusy => !IsBusy;

        protected ViewModelBase()
        {
            NavigationService = ViewModelLocator.Resolve<INavigationService>();
            DialogService = ViewModelLocator.Resolve<IDialogService>();
            LoggerService = ViewModelLocator.Resolve<ILoggerService>();
        }

        /// <summary>
        /// Called by the navigation service with the parameter the page was opened with, and by
        /// OnAppearing with null for a page shown without navigation (a tab's first page).
        /// </summary>
        public virtual Task InitializeAsync(object navigationData)
        {
            return Task.CompletedTask;
        }

        /// <summary>
        /// Called by the pages that tell their view model they appear (the tabs' first pages).
        /// </summary>
        public virtual Task OnAppearing()
        {
            return InitializeAsync(null);
        }

        public virtual Task OnBackButtonPressed()
        {
            return Task.CompletedTask;
        }

        protected Task ShowGenericError(Exception exception)
        {
            return DialogService.ShowAlertAsync("Ha ocurrido un error inesperado. Por favor intente más tarde.", "Error", "OK");
        }

        protected void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        protected void RaisePropertyChanged<T>(Expression<Func<T>> property)
        {
            OnPropertyChanged(((MemberExpression)property.Body).Member.Name);
        }

        protected void RaisePropertyChanged(params string[] propertyNames)
        {
            foreach (var propertyName in propertyNames)
            {
                OnPropertyChanged(propertyName);
            }
        }
    }
}
