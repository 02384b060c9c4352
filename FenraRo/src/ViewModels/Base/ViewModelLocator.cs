/*
 * Builds one Autofac container for the app and resolves both services and view models from it.
 * RegisterDependencies has to run before any view model is built, because ViewModelBase's
 * constructor resolves its services from here and Resolve fails while the container is unset. A
 * view that sets the AutoWireViewModel attached property to true gets a view model found from its
 * own type name and built through the container, so that view model's constructor parameters are
 * filled from the registered services.
 */
using System;
using System.Linq;
using System.Reflection;
using Autofac;
using FenraRo.Services;
using FenraRo.Services.Ad;
using FenraRo.Services.Authentication;
using FenraRo.Services.Dialog;
using FenraRo.Services.Favourites;
using FenraRo.Services.HttpClient;
using FenraRo.Services.LogService;
using FenraRo.Services.Navigation;
using FenraRo.Services.News;
using FenraRo.Services.Notification;
using FenraRo.Services.Search;
using FenraRo.Services.SecureStorageService;
using FenraRo.Services.TermsAndConditionsService;
using Xamarin.Forms;

namespace FenraRo.ViewModels.Base
{
    /// <summary>
    /// Holds the Autofac container and gives each view its view model by name:
    /// FenraRo.Views.X.YView gets FenraRo.ViewModels.X.YViewModel.
    /// </summary>
    public static class ViewModelLocator
    {
        /// <summary>
        /// Null until RegisterDependencies runs; once built it is never replaced.
        /// </summary>
        private static IContainer container;

        public static readonly BindableProperty AutoWireViewModelProperty =
            BindableProperty.CreateAttached("AutoWireViewModel", typeof(bool), typeof(ViewModelLocator), default(bool), propertyChanged: OnAutoWireViewModelChanged);

        public static bool GetAutoWireViewModel(BindableObject bindable)
        {
            return (bool)bindable.GetValue(AutoWireViewModelProperty);
        }

        /// <summary>
        /// Builds the container once; a later call (the push extender's) keeps the one there is.
        /// The app ships no mock services, so useMocks selects nothing: the real services are
        /// always registered.
        /// </summary>
        public static void RegisterDependencies(bool useMocks)
        {
            if (container != null)
            {
                return;
            }

            var builder = new ContainerBuilder();

            // Services
            builder.RegisterType<NavigationService>().As<INavigationService>().SingleInstance();
            // SingleInstance makes each service one shared object, so every view model gets the
            // same request provider, navigation service and so on.
            builder.RegisterType<DialogService>().As<IDialogService>().SingleInstance();
            builder.RegisterType<RequestProvider>().As<IRequestProvider>().SingleInstance();
            builder.RegisterType<AuthenticationService>().As<IAuthenticationService>().SingleInstance();
            builder.RegisterType<AdService>().As<IAdService>().SingleInstance();
            builder.RegisterType<NotificationService>().As<INotificationService>().SingleInstance();
            builder.RegisterType<NewsListService>().As<INewsListService>().SingleInstance();
            builder.RegisterType<FavouritesService>().As<IFavouritesService>().SingleInstance();
            builder.RegisterType<LoggerService>().As<ILoggerService>().SingleInstance();
            builder.RegisterType<ApplicationService>().As<IApplicationService>().SingleInstance();
            builder.RegisterType<SearchService>().As<ISearchService>().SingleInstance();
            builder.RegisterType<TermsAndConditionsService>().As<ITermsAndConditionsService>().SingleInstance();
            builder.RegisterType<SecureStorageService>().As<ISecureStorageService>().SingleInstance();

            // View models: a new one for every page
            var viewModelTypes = typeof(ViewModelBase).GetTypeInfo().Assembly.GetTypes()
                .Where(t => typeof(ViewModelBase).IsAssignableFrom(t) && !t.IsAbstract && !t.IsGenericTypeDefinition)
                .ToArray();
            // Abstract bases and open generic types such as ViewModelWithResult<T> were filtered
            // out above because the container cannot build them; each remaining type is registered
            // as itself.
            builder.RegisterTypes(viewModelTypes);

            container = builder.Build();
        }

        public static T Resolve<T>()
        {
            // Throws if the type is not registered, and fails on the null container before
            // RegisterDependencies.
            return container.Resolve<T>();
        }

        public static object Resolve(Type type)
        {
            return container.Resolve(type);
        }

        private static void OnAutoWireViewModelChanged(BindableObject bindable, object oldValue, object newValue)
        {
            // Only turning the property on wires a view model; false, or a bindable that is not an
            // Element, does nothing.
            if (!(bindable is Element view) || !(bool)newValue)
            {
                return;
            }

            var viewType = view.GetType();
            // Every ".Views." in the full name is replaced, not just the first, and the result is
            // looked up only in the view's own assembly.
            var viewModelName = viewType.FullName.Replace(".Views.", ".ViewModels.") + "Model";
            var viewModelType = viewType.GetTypeInfo().Assembly.GetType(viewModelName);
            if (viewModelType == null)
            {
                // A view without a matching view model type keeps its BindingContext unchanged.
                return;
            }

            view.BindingContext = Resolve(viewModelType);
        }
    }
}
