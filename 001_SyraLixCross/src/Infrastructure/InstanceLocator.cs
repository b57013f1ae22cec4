/*
 * Builds the Autofac container when constructed and installs it as the CommonServiceLocator
 * provider. The main view model and navigation service are single instances, so the whole app
 * shares them. Platform services come from Xamarin's DependencyService and are registered as the
 * existing objects. Other services get a new instance on each resolve. The properties resolve on
 * every read, so the constructor must run before any of them is used.
 */
using Autofac;
using GalaSoft.MvvmLight.Ioc;
using CommonServiceLocator;
using SyraLix.Cross.Services;
using SyraLix.Logic.Contracts;
using SyraLix.Logic.Services;
using SyraLix.Logic.ViewModels;
using Xamarin.Forms;

namespace SyraLix.Cross.Infrastructure
{
    public class InstanceLocator
    {
        #region Constructors

        public InstanceLocator()
        {
            RegisterInstances();
        }

        #endregion

        #region Services

        private void RegisterInstances()
        {
            var builder = new ContainerBuilder();

            builder.RegisterType<MainViewModel>().SingleInstance();

            #region Dependency Services

            // DependencyService is queried now, during construction, so the platform
            // implementations must already be registered when the locator is created.
            builder.RegisterInstance(DependencyService.Get<IDeviceService>());
            builder.RegisterInstance(DependencyService.Get<INotificationService>());
            builder.RegisterInstance(DependencyService.Get<IFileService>());
            builder.RegisterInstance(DependencyService.Get<ISocialService>());
            builder.RegisterInstance(DependencyService.Get<IAuthenticateService>());
            builder.RegisterInstance(DependencyService.Get<IDbConnectionService>());

            #endregion

            #region Services

            // With no lifetime given, Autofac's default creates a new instance of each of these
            // services on every resolve.
            builder.RegisterType<NetworkService>().As<INetworkService>();
            builder.RegisterType<ProgressDialogService>().As<IProgressDialogService>();
            builder.RegisterType<CrossService>().As<ICrossService>();
            // A single navigation service lets every caller act on the same navigation state.
            builder.RegisterType<NavigationService>().As<INavigationService>().SingleInstance();
            builder.RegisterType<SettingsService>().As<ISettingsService>();
            builder.RegisterType<DialogService>().As<IDialogService>();

            #endregion

            #region Logic Services

            builder.RegisterType<HttpClientService>().As<IHttpClientService>();
            builder.RegisterType<JsonService>().As<IJsonService>();
            builder.RegisterType<ApiService>().As<IApiService>();
            builder.RegisterType<LocalDataService>().As<ILocalDataService>();

            #endregion

            var container = builder.Build();
            // Until this runs, ServiceLocator.Current has no provider and cannot resolve anything.
            ServiceLocator.SetLocatorProvider(() => new Autofac.Extras.CommonServiceLocator.AutofacServiceLocator(container));
        }

        #endregion

        #region Properties

        public MainViewModel Main => ServiceLocator.Current.GetInstance<MainViewModel>();

        public INavigationService NavigationService => ServiceLocator.Current.GetInstance<INavigationService>();

        public ISettingsService SettingsService => ServiceLocator.Current.GetInstance<ISettingsService>();

        public IDeviceService DeviceService => ServiceLocator.Current.GetInstance<IDeviceService>();

        #endregion
        
    }
}
