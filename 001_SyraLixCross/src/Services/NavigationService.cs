/*
 * Turns string page keys into Xamarin.Forms navigation. A key either pushes a new page onto the
 * shared App.Navigator stack or replaces the application's main page with a new root. After each
 * navigation the page on top is tagged with its key in pageKeys, and the matching menu item in
 * MainViewModel is marked selected. When a page is popped, OnPopped looks up the key of the page
 * now on top and reselects the menu to match. Replacing the root clears pageKeys, because the
 * pages of the old stack are gone.
 */
namespace SyraLix.Cross.Services
{
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;
    using Logic.Contracts;
    using Logic.Models;
    using Logic.ViewModels;
    using CommonServiceLocator;
    using Pages;
    using Xamarin.Forms;

    public class NavigationService : INavigationService
    {
        private IFileService fileService;
        /// <summary>
        /// The key each page of the navigation stack was opened with, so that going back restores
        /// the key of the page popped to.
        /// </summary>
        private readonly Dictionary<Page, string> pageKeys = new Dictionary<Page, string>();
        /// <summary>
        /// The key last navigated to, or the one restored by OnPopped; after "Start" it holds
        /// "Categories", because SetMainPage overwrites it.
        /// </summary>
        public string CurrentPageKey { get; private set; }
        /// <summary>
        /// Set to true only by the "ConfirmDelivery" branch, and reset to false at the start of
        /// every NavigateTo call.
        /// </summary>
        public bool DisableBack { get; private set; }

        public NavigationService()
        {
            fileService = ServiceLocator.Current.GetInstance<IFileService>();
        }

        /// <summary>
        /// Pops without awaiting; once NavigateTo has attached OnPopped, the pop also updates
        /// CurrentPageKey and the menu selection.
        /// </summary>
        public void GoBack()
        {
            App.Navigator.PopAsync();
        }

#pragma warning disable 4014
        /// <summary>
        /// Declared async void, so callers cannot await it; the key bookkeeping at the end runs
        /// only after the awaited push has finished.
        /// </summary>
        public async void NavigateTo(string pageKey)
        {
            this.CurrentPageKey = pageKey; 
            this.DisableBack = false;

            // Closes the master pane when App.Master exists, so the page being opened is not left
            // behind the menu.
            if (App.Master != null)
            {
                App.Master.IsPresented = false;
            }

            switch (pageKey)
            {
                // These keys replace the main page instead of pushing, which also discards every
                // recorded key.
                case "Start":
                case "Login":
                    this.SetMainPage(pageKey);
                    break;
                case "SignIn": 
                    // Android gets its own page class here, as it does for "Registration" and
                    // "RecoverPassword".
                    if (Device.OS == TargetPlatform.Android)
                    {
                        await NavigationService.Navigate(new SignInAndroidPage());
                    }
                    else
                    {
                        await NavigationService.Navigate(new SignInPage());
                    }
                    break;
                case "Registration":
                    if (Device.OS == TargetPlatform.Android)
                    {
                        await NavigationService.Navigate(new RegistrationAndroidPage());
                    }
                    else 
                    {
                        await NavigationService.Navigate(new RegistrationPage());
                    }
                    break;
                case "Orders":
                    await NavigationService.Navigate(new OrdersPage());
                    break;
                case "Adresses":
                    await NavigationService.Navigate(new AddressesPage());
                    break;
                case "Categories":
                    await NavigationService.Navigate(new CategoriesPage());
                    break;
                case "Favorites":
                    await NavigationService.Navigate(new FavoritesPage());
                    break;
                case "Notifications":
                    await NavigationService.Navigate(new NotificationsPage());
                    break;
                case "Contact":
                    await NavigationService.Navigate(new ContactPage());
                    break;
                case "ShoppingCart":
                    await NavigationService.Navigate(new ShoppingCartPage());
                    break;
                case "Subcategories":
                    await NavigationService.Navigate(new SubcategoriesPage());
                    break;
                case "Subcategory":
                    await NavigationService.Navigate(new SubcategoryPage());
                    break;
                case "SearchResult":
                    await NavigationService.Navigate(new SearchResultPage());
                    break;
                case "RecoverPassword":
                    if (Device.OS == TargetPlatform.Android)
                    {
                        await NavigationService.Navigate(new RecoveryPasswordAndroidPage());
                    }
                    else 
                    {
                        await NavigationService.Navigate(new RecoveryPasswordPage());
                    }
                    break;
                case "FirstAddress":
                    this.SetMainPage("FirstAddress");
                    break;
                case "NewAddress":
                    await NavigationService.Navigate(new NewAddressPage());
                    break;
                case "TermsAndConditions":
                    await NavigationService.Navigate(new TermsAndConditionsPage());
                    break;
                case "DeliveryOptions":
                    await NavigationService.Navigate(new DeliveryOptionsPage());
                    break;
                case "OrderDetails":
                    await NavigationService.Navigate(new OrderDetailsPage());
                    break;
                case "OrderNotifications":
                    await NavigationService.Navigate(new OrderNotificationsPage());
                    break;
                case "Rating":
                    await NavigationService.Navigate(new RatingPage());
                    break;
                case "HubOrder":
                    await NavigationService.Navigate(new HubOrderPage());
                    break;
                case "Checkout":
                    await NavigationService.Navigate(new CheckoutPage());
                    break;
                // CurrentPageKey stays "Exit" here, so that is the key recorded for the new login
                // page and used for menu selection.
                case "Exit":
                    this.SetMainPage("Login");
                    break;
                case "ConfirmDelivery":
                    // The confirmation page is pushed with both the back button and the navigation
                    // bar hidden, and this state is exposed through DisableBack.
                    this.DisableBack = true;
                    await NavigationService.Navigate(new ConfirmationOrderPage(), true, true);
                    break;
                default:
                    break;
            }
            // Removing the handler before adding it keeps OnPopped attached once, however often
            // NavigateTo runs; subscribing here also covers the new NavigationPage that
            // SetMainPage creates.
            App.Navigator.Popped -= this.OnPopped;
            App.Navigator.Popped += this.OnPopped;
            // For keys not in the switch nothing is pushed, so the page already on top is tagged
            // with the new key.
            this.pageKeys[App.Navigator.CurrentPage] = this.CurrentPageKey;
            this.SelectMenuItem(this.CurrentPageKey);
        }

        /// <summary>
        /// Drops the popped page's entry and takes the key of the new top page. For example, after
        /// Categories, then Subcategories, then Subcategory, popping Subcategory restores
        /// "Subcategories" and selects its menu item if one exists.
        /// </summary>
        private void OnPopped(object sender, NavigationEventArgs e)
        {
            this.pageKeys.Remove(e.Page);
            this.CurrentPageKey = this.pageKeys[((NavigationPage)sender).CurrentPage];
            this.SelectMenuItem(this.CurrentPageKey);
        }

        /// <summary>
        /// If no menu item has the key, the current selection stays as it is; otherwise only the
        /// first matching item ends up selected.
        /// </summary>
        private void SelectMenuItem(string pageKey)
        {
            var mainViewModel = ServiceLocator.Current.GetInstance<MainViewModel>();
            var menuItem = mainViewModel.MenuItems.Where(m => m.PageKey.Equals(pageKey)).FirstOrDefault();
            if (menuItem == null) return;
            foreach (var item in mainViewModel.MenuItems)
            {
                item.IsSelected = false;
            }
            menuItem.IsSelected = true;
        }
#pragma warning restore 4014

        /// <summary>
        /// The options are set on the page as attached properties before it is pushed; the
        /// "ConfirmDelivery" branch is the only caller that passes true.
        /// </summary>
        private static async Task Navigate<T>(
            T page,
            bool hideBack = false,
            bool hideNavigationBar = false)
            where T : Page
        {
            if (hideNavigationBar)
            {
                NavigationPage.SetHasNavigationBar(page, false);
            }

            if (hideBack)
            {
                NavigationPage.SetHasBackButton(page, false);
            }

            // Every pushed page gets this same back-button title.
            NavigationPage.SetBackButtonTitle(page,"Atrás");

            await App.Navigator.PushAsync(page);
        }

        /// <summary>
        /// "Start" sets a MasterPage directly, with no new NavigationPage, and sets the key to
        /// "Categories"; "FirstAddress" shows the navigation bar and "Login" hides it.
        /// </summary>
        private void SetMainPage(string pageName)
        {
            this.pageKeys.Clear();
            switch (pageName)
            {
                case "Start":
                    this.CurrentPageKey = "Categories";                    
                    Application.Current.MainPage = new MasterPage();                    
                    break;
                case "Login":
                    var loginPage = new LoginPage();
                    SetMainPage(loginPage, false);                    
                    break;
                case "FirstAddress":
                    var newAddressPage = new NewAddressPage();
                    SetMainPage(newAddressPage, true); 
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Stores a new NavigationPage rooted at the given page in App.Navigator, so later pushes
        /// go onto this stack; the bar colours come from the "MainColor" and "HeaderFontColor"
        /// application resources.
        /// </summary>
        private static void SetMainPage(Page page, bool showNavigationBar = false)
        {
            App.Navigator = new NavigationPage(page);
            NavigationPage.SetHasNavigationBar(page, showNavigationBar);
            Application.Current.MainPage = App.Navigator;

            App.Navigator.BarBackgroundColor = (Color)Application.Current.Resources["MainColor"];
            App.Navigator.BarTextColor = (Color)Application.Current.Resources["HeaderFontColor"];
        }

        /// <summary>
        /// Completes after the given delay; for example, Sleep(500) finishes after about half a
        /// second.
        /// </summary>
        public async Task Sleep(int milliseconds)
        {
            await Task.Delay(milliseconds);
        }
    }
}
