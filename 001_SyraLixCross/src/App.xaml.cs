using SyraLix.Cross.Infrastructure;
using SyraLix.Cross.Pages;
using SyraLix.Logic.Contracts;
using Xamarin.Forms;

namespace SyraLix.Cross
{
    /// <summary>
    /// The application: its resources, the service locator, the navigation stack shown and the
    /// platform context. At start the saved session opens the shop, else the login screen.
    /// </summary>
    public partial class App : Application
    {
        public App()
        {
            this.InitializeComponent();
            // Created here, not statically: it fetches the platform's DependencyService services,
            // which exist only once Forms has been initialised.
            Locator = new InstanceLocator();
            this.BindingContext = Locator.Main;
        }

        public static InstanceLocator Locator { get; private set; }

        /// <summary>
        /// The navigation stack that pages are pushed onto; replaced whenever the root changes.
        /// </summary>
        public static NavigationPage Navigator { get; set; }

        public static MasterPage Master { get; set; }

        /// <summary>
        /// The platform's activity, set by the platform head before the App is created.
        /// </summary>
        public static IContext Context { get; set; }

        protected override void OnStart()
        {
            base.OnStart();
            // Opens the shop from the saved "User" file, or the login screen without one.
            Locator.Main.Start(true, false);
        }
    }
}
