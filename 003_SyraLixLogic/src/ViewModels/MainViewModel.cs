/*
 * Holds the app's shared session state and drives page loading and navigation. The constructor
 * resolves every service from the service locator, creates the empty collections and the menu, and
 * saves the cart whenever its Total changes for a signed-in user. Start restores the user, cart
 * and current address from files, then routes to Login, FirstAddress or Start. Every server load
 * goes through Load<T>, which shows progress and turns a failed HTTP status into a message and a
 * null result. Catalogue, search and delivery-slot calls are scoped by CurrentAddress.ZoneId, and
 * Search also reuses the category and subcategory remembered by the last subcategory loads.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using SyraLix.Logic.Contracts;
using SyraLix.Logic.Enumerations;
using SyraLix.Logic.Helpers;
using SyraLix.Logic.Models.Responses;
using CommonServiceLocator;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;

namespace SyraLix.Logic.ViewModels
{
    /// <summary>
    /// The one shared state of the app: the signed-in user, the cart, the catalogues, the orders
    /// and the commands the pages bind to. Each command hands on to the view model that does the
    /// work.
    /// </summary>
    public class MainViewModel : ViewModelBase
    {
        #region Services

        /// <summary>
        /// Resolved once in the constructor and never reassigned in this class, so every service
        /// must be registered with the locator before the first MainViewModel is built.
        /// </summary>
        private INavigationService navigationService;
        private IApiService apiService;
        private IDialogService dialogService;
        private ISettingsService settingsService;
        private IProgressDialogService progressDialogService;
        private IFileService fileService;
        private ILocalDataService localDataService;
        private INotificationService notificationService;
        private ISocialService socialService;
        private ICrossService crossService;

        #endregion

        #region Attributes

        /// <summary>
        /// Set by the constructor, so GetInstance returns the most recently built instance.
        /// </summary>
        private static MainViewModel instance;
        private UserViewModel user;
        private AddressViewModel selectedAddress;
        private ProductViewModel selectedProduct;
        private DeliveryViewModel delivery;
        private LocationViewModel currentLocation;
        private bool isProductDetailVisible;
        /// <summary>
        /// Remembered by LoadSubcategoriesCatalog and LoadSubcategoryCatalog for Search to filter
        /// within; both stay null until those methods have run once.
        /// </summary>
        private CategoryViewModel category;
        private CategoryViewModel subcategory;

        #endregion

        #region Properties

        public UserViewModel User
        {
            get { return this.user; }
            set { this.Set(ref this.user, value); }
        }

        /// <summary>
        /// Never replaced after construction: Start fills it through ViewModelHelper.ShoppingCart,
        /// so the save handler attached in the constructor stays on the live cart.
        /// </summary>
        public ShoppingCartViewModel ShoppingCart { get; private set; }

        /// <summary>
        /// Filled in place by Start and SetCurrentAddress rather than replaced; an empty Id means
        /// no address is chosen yet, and its ZoneId scopes every catalogue, search and
        /// delivery-slot call.
        /// </summary>
        public AddressViewModel CurrentAddress { get; private set; }

        /// <summary>
        /// The address being created or edited; Navigate("NewAddress") and the first-address path
        /// in Start give it a fresh object, and NewAddressCommand runs its AddAddressCommand.
        /// </summary>
        public AddressViewModel SelectedAddress
        {
            get { return this.selectedAddress; }
            set { this.Set(ref this.selectedAddress, value); }
        }

        public LocationViewModel CurrentLocation
        {
            get { return this.currentLocation; }
            set { this.Set(ref this.currentLocation, value); }
        }

        public ProductViewModel SelectedProduct
        {
            get { return this.selectedProduct; }
            set { this.Set(ref this.selectedProduct, value); }
        }

        public bool IsProductDetailVisible
        {
            get { return this.isProductDetailVisible; }
            set { this.Set(ref this.isProductDetailVisible, value); }
        }

        public DeliveryViewModel Delivery
        {
            get { return this.delivery; }
            set { this.Set(ref this.delivery, value); }
        }

        /// <summary>
        /// Plain property with no change notification; Search reads it as the filter text.
        /// </summary>
        public string Keyword { get; set; }

        public SettingsViewModel Settings { get; private set; }

        public ObservableCollection<MenuItemViewModel> MenuItems { get; private set; }

        /// <summary>
        /// Top-level catalogue for the current zone; SubcategoriesCatalog and SubcategoryCatalog
        /// hold the deeper levels, and each one is the catalogue Search passes along when the
        /// search runs from its page.
        /// </summary>
        public ObservableCollection<ProductViewModel> CategoriesCatalog { get; private set; }

        public ObservableCollection<ProductViewModel> SubcategoriesCatalog { get; private set; }

        public ObservableCollection<ProductViewModel> SubcategoryCatalog { get; private set; }

        public ObservableCollection<ProductViewModel> SearchResult { get; private set; }

        public ObservableCollection<FavoriteProductViewModel> Favorites { get; private set; }

        public ObservableCollection<DeliveryViewModel> Deliveries { get; private set; }

        public ObservableCollection<NotificationViewModel> Notifications { get; private set; }

        public ObservableCollection<DeliveryTimeViewModel> DeliveryTimes { get; private set; }

        #endregion

        #region Constructors

        public MainViewModel()
        {
            // Assigned first, so a GetInstance call made while the rest of the constructor runs
            // gets this object instead of asking the locator again.
            instance = this;
            this.navigationService = ServiceLocator.Current.GetInstance<INavigationService>();
            this.apiService = ServiceLocator.Current.GetInstance<IApiService>();
            this.dialogService = ServiceLocator.Current.GetInstance<IDialogService>();
            this.settingsService = ServiceLocator.Current.GetInstance<ISettingsService>();
            this.progressDialogService = ServiceLocator.Current.GetInstance<IProgressDialogService>();
            this.fileService = ServiceLocator.Current.GetInstance<IFileService>();
            this.localDataService = ServiceLocator.Current.GetInstance<ILocalDataService>();
            this.notificationService = ServiceLocator.Current.GetInstance<INotificationService>();
            this.socialService = ServiceLocator.Current.GetInstance<ISocialService>();
            this.crossService = ServiceLocator.Current.GetInstance<ICrossService>();

            this.User = new UserViewModel();
            this.ShoppingCart = new ShoppingCartViewModel();
            this.CurrentAddress = new AddressViewModel();
            this.SelectedAddress = new AddressViewModel();
            this.Delivery = new DeliveryViewModel();
            this.Settings = new SettingsViewModel();
            this.CategoriesCatalog = new ObservableCollection<ProductViewModel>();
            this.SubcategoriesCatalog = new ObservableCollection<ProductViewModel>();
            this.SubcategoryCatalog = new ObservableCollection<ProductViewModel>();
            this.SearchResult = new ObservableCollection<ProductViewModel>();
            this.Favorites = new ObservableCollection<FavoriteProductViewModel>();
            this.Deliveries = new ObservableCollection<DeliveryViewModel>();
            this.Notifications = new ObservableCollection<NotificationViewModel>();
            this.DeliveryTimes = new ObservableCollection<DeliveryTimeViewModel>();
            // PageKey values reach Navigate unchanged, so each must match a case label there
            // exactly, "Adresses" included; a key with no case, such as "ShoppingCart", opens its
            // page without loading anything.
            this.MenuItems = new ObservableCollection<MenuItemViewModel>
            {
                new MenuItemViewModel { Icon = "ic_Categories", Title = this.settingsService.GetSetting("CategoriesTitle"), PageKey = "Categories" },
                new MenuItemViewModel { Icon = "ic_Cart", Title = "Carrito de compras", PageKey = "ShoppingCart" },
                new MenuItemViewModel { Icon = "ic_Favorites", Title = this.settingsService.GetSetting("FavoritesTitle"), PageKey = "Favorites" },
                new MenuItemViewModel { Icon = "ic_Orders", Title = this.settingsService.GetSetting("OrdersTitle"), PageKey = "Orders" },
                new MenuItemViewModel { Icon = "ic_Addresses", Title = this.settingsService.GetSetting("AdressesTitle"), PageKey = "Adresses" },
                new MenuItemViewModel { Icon = "ic_Notifications", Title = this.settingsService.GetSetting("NotificationsTitle"), PageKey = "Notifications" },
                new MenuItemViewModel { Icon = "ic_Contact", Title = "Contáctanos", PageKey = "Contact" },
                new MenuItemViewModel { Icon = "ic_Terms", Title = "Términos y condiciones", PageKey = "TermsAndConditions" },
                new MenuItemViewModel { Icon = "ic_Exit", Title = "Cerrar sesión", PageKey = "Logout" },
            };

            // The cart is saved each time its totals change, so it survives a restart.
            this.ShoppingCart.PropertyChanged += async (sender, e) =>
            {
                // Only changes of Total trigger a write, and only once a user Id is set, so other
                // cart property changes and carts without a signed-in user never reach the file.
                if (e.PropertyName == "Total" && !string.IsNullOrEmpty(this.User.Id))
                {
                    await this.fileService.SaveAsync("ShoppingCart", this.ShoppingCart);
                }
            };
        }

        #endregion

        #region Methods

        public static MainViewModel GetInstance()
        {
            // Falls back to the locator when no instance exists yet; if the locator constructs
            // one, its constructor sets instance.
            return instance ?? ServiceLocator.Current.GetInstance<MainViewModel>();
        }

        /// <summary>
        /// Opens the shop for the signed-in user. At the app's start the saved "User" file decides
        /// between the shop and the login screen; a new client first registers an address.
        /// </summary>
        public async void Start(bool isAppStart, bool isNewUser)
        {
            // Runs before anything else because LoadFavorites below reads from the local data
            // store.
            await this.localDataService.Initialize();
            if (isAppStart)
            {
                var savedUser = await this.fileService.LoadAsync<UserViewModel>("User");
                // A missing file or an empty Id ends here at Login, before any tag registration or
                // loading.
                if (savedUser == null || string.IsNullOrEmpty(savedUser.Id))
                {
                    this.navigationService.NavigateTo("Login");
                    return;
                }

                // Copies the saved values into the existing User rather than replacing it, then
                // restores the cart and current address only when their files exist.
                ViewModelHelper.Clone(this.User, savedUser);
                var savedCart = await this.fileService.LoadAsync<ShoppingCartViewModel>("ShoppingCart");
                if (savedCart != null)
                {
                    ViewModelHelper.ShoppingCart(this.ShoppingCart, savedCart);
                }

                var savedAddress = await this.fileService.LoadAsync<AddressViewModel>("CurrentAddress");
                if (savedAddress != null)
                {
                    ViewModelHelper.CurrentAddress(this.CurrentAddress, savedAddress);
                }
            }

            // The tag, e.g. "ClientId_42" for Id "42", is stored before RegisterNotifications so
            // that registration already includes it; AddNotificationTag ignores a tag that is
            // already stored.
            this.AddNotificationTag(string.Format("ClientId_{0}", this.User.Id));
            this.notificationService.RegisterNotifications();
            await this.LoadFavorites();

            // A new user has no server addresses yet, so loading is skipped; otherwise, when no
            // current address was restored, the first server address becomes current and is saved.
            if (!isNewUser)
            {
                await this.LoadAddresses();
                if (string.IsNullOrEmpty(this.CurrentAddress.Id) && this.User.Addresses.Count > 0)
                {
                    await this.SetCurrentAddress(this.User.Addresses[0]);
                }
            }

            // Still no current address (new user, or none on the server) means no zone to load a
            // catalogue for, so the user is sent to register a first address.
            if (string.IsNullOrEmpty(this.CurrentAddress.Id))
            {
                this.SelectedAddress = new AddressViewModel();
                this.navigationService.NavigateTo("FirstAddress");
                return;
            }

            // The Start page opens before the catalogue load, so it appears while the categories
            // are still loading.
            this.navigationService.NavigateTo("Start");
            await this.LoadCategoriesCatalog();
        }

        /// <summary>
        /// Copies into CurrentAddress and saves it so the next app start restores it; the catalogue
        /// is not reloaded here, so callers must do that if the zone changed.
        /// </summary>
        public async Task SetCurrentAddress(AddressViewModel address)
        {
            ViewModelHelper.CurrentAddress(this.CurrentAddress, address);
            await this.fileService.SaveAsync("CurrentAddress", this.CurrentAddress);
        }

        /// <summary>
        /// Loads what the page shows, then opens it. "Logout" runs the user's logout instead.
        /// </summary>
        public async Task Navigate(string pageKey)
        {
            // Any open product detail is closed for every page key, Logout included.
            this.CloseProductDetail();
            switch (pageKey)
            {
                case "Logout":
                    // Returns without NavigateTo, leaving the next page to the logout command.
                    this.User.LogoutCommand.Execute(null);
                    return;
                case "Categories":
                    await this.LoadCategoriesCatalog();
                    break;
                case "Favorites":
                    await this.LoadFavorites();
                    break;
                case "Orders":
                    await this.LoadDeliveries();
                    break;
                case "Adresses":
                    await this.LoadAddresses();
                    break;
                case "Notifications":
                    await this.LoadNotifications();
                    break;
                case "Contact":
                case "TermsAndConditions":
                    await this.LoadSettings();
                    break;
                case "NewAddress":
                    this.SelectedAddress = new AddressViewModel();
                    break;
                case "Checkout":
                    // A fresh order with a new Guid Id, built from the cart's current figures; the
                    // coupon is sent only when IsCouponApplied is true, so an unapplied coupon is
                    // dropped.
                    this.Delivery = new DeliveryViewModel
                    {
                        Id = Guid.NewGuid().ToString(),
                        ClientId = this.User.Id,
                        AddressId = this.CurrentAddress.Id,
                        Address = this.CurrentAddress,
                        Products = this.ShoppingCart.Products,
                        ProductsQuantity = this.ShoppingCart.ProductsQuantity,
                        SubTotal = this.ShoppingCart.SubTotal,
                        DeliveryDateTime = this.ShoppingCart.DeliveryDateTime,
                        DeliveryCost = this.ShoppingCart.DeliveryCost,
                        TotalDiscounts = this.ShoppingCart.Discounts,
                        Total = this.ShoppingCart.Total,
                        Coupon = this.ShoppingCart.IsCouponApplied ? this.ShoppingCart.Coupon : null,
                        SystemEffortPoints = this.ShoppingCart.EffortPoints,
                        Status = DeliveryStatus.Pending
                    };
                    break;
            }

            // Reached for every key but Logout, including keys whose load failed, so the page
            // still opens with whatever data it already had.
            this.navigationService.NavigateTo(pageKey);
        }

        public void CloseProductDetail()
        {
            this.IsProductDetailVisible = false;
        }

        /// <summary>
        /// Shared wrapper for server calls: the progress dialog covers the call, and a non-success
        /// status shows the server's message under the app name and yields null, so callers either
        /// test for null or pass response?.X on.
        /// </summary>
        private async Task<T> Load<T>(Func<Task<T>> call) where T : Models.ResponseBase
        {
            this.progressDialogService.Show();
            var response = await call();
            this.progressDialogService.Hide();
            if (!response.HttpResponse.IsSuccessStatusCode)
            {
                await this.dialogService.ShowMessage(await MessageHelper.GetMessage(response.HttpResponse), this.settingsService.GetSetting("ApplicationName"));
                return null;
            }

            return response;
        }

        public async Task LoadCategoriesCatalog()
        {
            // On failure null categories are still handed to SetCatalog, and no navigation happens
            // here either way; the trailing true is passed only by this call.
            var response = await this.Load(() => this.apiService.GetCategoriesCatalog(this.CurrentAddress.ZoneId));
            ViewModelHelper.SetCatalog(this.CategoriesCatalog, response?.Categories, this.ShoppingCart.Products, true);
        }

        public async Task LoadSubcategoriesCatalog(CategoryViewModel category)
        {
            // Stored before the call, so Search scopes to this category even if the load fails;
            // the page opens only on success.
            this.category = category;
            var response = await this.Load(() => this.apiService.GetSubcategoriesCatalog(category.Id, this.CurrentAddress.ZoneId));
            if (response != null)
            {
                ViewModelHelper.SetCatalog(this.SubcategoriesCatalog, response.Categories, this.ShoppingCart.Products);
                this.navigationService.NavigateTo("Subcategories");
            }
        }

        public async Task LoadSubcategoryCatalog(CategoryViewModel subcategory)
        {
            this.subcategory = subcategory;
            var response = await this.Load(() => this.apiService.GetSubcategoryCatalog(subcategory.Id, this.CurrentAddress.ZoneId));
            if (response != null)
            {
                ViewModelHelper.SetCatalog(this.SubcategoryCatalog, response.Categories, this.ShoppingCart.Products);
                this.navigationService.NavigateTo("Subcategory");
            }
        }

        /// <summary>
        /// Filters within the page's context; products already in that catalogue keep their
        /// instance in the result.
        /// </summary>
        public async Task Search()
        {
            // The current page picks the scope: on "Subcategories" the search runs within the
            // remembered category, on "Subcategory" within the remembered subcategory, elsewhere
            // across all categories.
            var context = this.navigationService.CurrentPageKey == "Subcategories" ? SearchContext.Category
                        : this.navigationService.CurrentPageKey == "Subcategory" ? SearchContext.SubCategory
                        : SearchContext.All;
            var zoneId = this.CurrentAddress.ZoneId;
            CatalogResponse response;
            switch (context)
            {
                case SearchContext.Category:
                    response = await this.Load(() => this.apiService.FilterSubcategoriesCatalog(this.category.Id, this.Keyword, zoneId));
                    // SetSearchResult runs even when the load failed, with null categories.
                    ViewModelHelper.SetSearchResult(this.SearchResult, response?.Categories, this.SubcategoriesCatalog);
                    break;
                case SearchContext.SubCategory:
                    response = await this.Load(() => this.apiService.FilterSubcategoryCatalog(this.subcategory.Id, this.Keyword, zoneId));
                    ViewModelHelper.SetSearchResult(this.SearchResult, response?.Categories, this.SubcategoryCatalog);
                    break;
                default:
                    response = await this.Load(() => this.apiService.FilterCategoriesCatalog(this.Keyword, zoneId));
                    ViewModelHelper.SetSearchResult(this.SearchResult, response?.Categories, this.CategoriesCatalog);
                    break;
            }

            // A failed load has already shown its message, so it just stops; an empty result shows
            // NoProductsMessage and stays on the current page.
            if (response == null)
            {
                return;
            }

            if (this.SearchResult.Count == 0)
            {
                await this.dialogService.ShowMessage(this.settingsService.GetSetting("NoProductsMessage"), this.settingsService.GetSetting("ApplicationName"));
                return;
            }

            this.navigationService.NavigateTo("SearchResult");
        }

        public async Task LoadFavorites()
        {
            // Favourites come from the local store, not the server, so there is no progress dialog
            // or error message; the cart then refreshes each favourite's product id.
            ViewModelHelper.SetFavoriteProducts(await this.localDataService.GetFavorites(), this.Favorites);
            foreach (var favorite in this.Favorites)
            {
                this.ShoppingCart.Refresh(favorite.ProductId);
            }
        }

        public async Task LoadDeliveries()
        {
            var response = await this.Load(() => this.apiService.GetDeliveries(this.User.Id));
            if (response != null)
            {
                ViewModelHelper.SetDeliveries(this.Deliveries, response.Deliveries);
            }
        }

        public async Task LoadAddresses()
        {
            var response = await this.Load(() => this.apiService.GetAddresses(this.User.Id));
            if (response != null)
            {
                ViewModelHelper.SetAddresses(this.User.Addresses, response.Addresses);
                // The User file is rewritten so the loaded addresses are there on the next start.
                await this.fileService.SaveAsync("User", this.User);
            }
        }

        public async Task LoadNotifications()
        {
            var response = await this.Load(() => this.apiService.GetNotifications());
            ViewModelHelper.SetNotifications(this.Notifications, response?.Notifications);
        }

        public async Task LoadSettings()
        {
            var response = await this.Load(() => this.apiService.GetSettings());
            if (response != null)
            {
                ViewModelHelper.SetSettings(this.Settings, response.Settings);
            }
        }

        /// <summary>
        /// Lists the delivery slots that can still take this cart: each slot starts its Hours after
        /// the current hour and needs its effort points free at that time.
        /// </summary>
        public async Task LoadDeliveryOptions()
        {
            // One instant serves as both the hour base and the availability query, so the two
            // cannot fall on different hours.
            var now = DateTime.Now;
            var times = await this.Load(() => this.apiService.GetDeliveryTimes());
            // Availability is asked for only when the slot list loaded; either failure returns
            // before Clear, leaving the previous slots shown.
            var availability = times == null ? null : await this.Load(() => this.apiService.GetServiceAvailability(this.ShoppingCart.SubTotal, now));
            if (availability == null)
            {
                return;
            }

            this.DeliveryTimes.Clear();
            // Truncates to the hour: at 14:37 the base is 14:00, so a slot with Hours = 2 starts
            // at 16:00 and ends at 17:00, and is listed only if availability has an entry at
            // exactly 16:00 with at least that slot's EffortPoints free.
            var hour = now.Date.AddHours(now.Hour);
            foreach (var cost in times.DeliveryTimes)
            {
                var start = hour.AddHours(cost.Hours);
                var free = availability.ServiceAvailabilities.FirstOrDefault(a => a.DateTime == start);
                if (free != null && free.AvailableEffortPoints >= cost.EffortPoints)
                {
                    this.DeliveryTimes.Add(new DeliveryTimeViewModel
                    {
                        Id = cost.Id,
                        Name = cost.Name,
                        StartingDateTime = start,
                        EndingDateTime = start.AddHours(1),
                        Cost = cost
                    });
                }
            }

            // Both loads succeeded but no slot fit, so the user is told there is no service
            // instead of seeing an empty list.
            if (this.DeliveryTimes.Count == 0)
            {
                await this.dialogService.ShowMessage(this.settingsService.GetSetting("NoServiceAvailabilityMessage"), this.settingsService.GetSetting("ApplicationName"));
            }
        }

        /// <summary>
        /// Push tags are kept as a JSON list in the settings value "Tags", which the push service
        /// sends when it registers.
        /// </summary>
        private List<string> GetNotificationTags()
        {
            var json = this.settingsService.GetStorageValue<string>("Tags", null);
            // A missing or empty value gives an empty list, so the first tag added creates the
            // setting.
            return string.IsNullOrEmpty(json) ? new List<string>() : JsonConvert.DeserializeObject<List<string>>(json);
        }

        public void AddNotificationTag(string tag)
        {
            var tags = this.GetNotificationTags();
            // The setting is written only when the list changes; a duplicate tag is ignored.
            if (!tags.Contains(tag))
            {
                tags.Add(tag);
                this.settingsService.AddOrUpdateStorageValue("Tags", JsonConvert.SerializeObject(tags));
            }
        }

        public void RemoveNotificationTag(string tag)
        {
            var tags = this.GetNotificationTags();
            // List.Remove returns false when the tag is absent, so nothing is written then.
            if (tags.Remove(tag))
            {
                this.settingsService.AddOrUpdateStorageValue("Tags", JsonConvert.SerializeObject(tags));
            }
        }

        #endregion

        #region Commands

        /// <summary>
        /// These read the command from User at each access, so they follow whatever object User
        /// holds when the binding asks.
        /// </summary>
        public ICommand SignInCommand => this.User.CustomLoginCommand;

        public ICommand SignInAndroidCommand => this.User.CustomLoginCommand;

        public ICommand RegisterAndroidCommand => this.User.RegisterCommand;

        public ICommand RecoverPasswordCommand => this.User.RecoverPasswordCommand;

        public ICommand LoginFacebookCommand => this.User.LoginFacebookCommand;

        /// <summary>
        /// This and the commands below build a new RelayCommand on every read and look up
        /// SelectedAddress or Delivery only when run, so they act on the object current at that
        /// moment, such as the order Navigate("Checkout") just created.
        /// </summary>
        public ICommand NewAddressCommand => new RelayCommand(() => this.SelectedAddress.AddAddressCommand.Execute(null));

        public ICommand RateOrderCommand => new RelayCommand(() => this.Delivery.RateOrderCommand.Execute(null));

        public ICommand CancelOrderCommand => new RelayCommand(() => this.Delivery.CancelOrderCommand.Execute(null));

        public ICommand NavigateCommand => new RelayCommand<string>(async pageKey => await this.Navigate(pageKey));

        /// <summary>
        /// Moves between the sign-in and registration screens.
        /// </summary>
        public ICommand RegisteredUserCommand => new RelayCommand(() =>
            this.navigationService.NavigateTo(this.navigationService.CurrentPageKey == "Registration" ? "SignIn" : "Registration"));

        public ICommand ForgotPasswordCommand => new RelayCommand(() => this.navigationService.NavigateTo("RecoverPassword"));

        public ICommand SearchCommand => new RelayCommand(async () => await this.Search());

        /// <summary>
        /// Writes to the shop about the order shown, at the address of the shop's settings.
        /// </summary>
        public ICommand AddCommentCommand => new RelayCommand(async () =>
        {
            // Reloads settings first so the shop's address is current; if the load fails, Settings
            // keeps whatever it last held. The subject is "Pedido " followed by the order's
            // secondary id.
            await this.LoadSettings();
            this.socialService.SendEmail(new[] { this.Settings["Email"] }, string.Format("Pedido {0}", this.Delivery.DeliverySecondaryId), string.Empty);
        });

        /// <summary>
        /// Shows the coupon and the discounts of the order shown.
        /// </summary>
        public ICommand DiscountPromotionOrderCommand => new RelayCommand(async () =>
            await this.dialogService.ShowMessage(
                string.Format(System.Globalization.CultureInfo.GetCultureInfo("en-US"), "Cupón: {0}\nDescuentos: $ {1:N0}", string.IsNullOrEmpty(this.Delivery.Coupon) ? "-" : this.Delivery.Coupon, this.Delivery.TotalDiscounts),
                this.settingsService.GetSetting("ApplicationName")));

        /// <summary>
        /// Uses Settings as last loaded, which happens on the Contact and TermsAndConditions pages
        /// and in AddCommentCommand; before any of those it reads a SettingsViewModel that nothing
        /// has filled.
        /// </summary>
        public ICommand CallCommand => new RelayCommand(() => this.crossService.Call(this.Settings["PhoneNumber"]));

        public ICommand OpenWebPageCommand => new RelayCommand(() => this.crossService.OpenUrl(this.Settings["WebPage"]));

        public ICommand SendEmailCommand => new RelayCommand(() =>
            this.socialService.SendEmail(new[] { this.Settings["Email"] }, this.settingsService.GetSetting("ApplicationName"), string.Empty));

        /// <summary>
        /// The shared text is the WelcomeText setting, a space, then the shop's web page.
        /// </summary>
        public ICommand ShareCommand => new RelayCommand(() =>
            this.socialService.Share(string.Format("{0} {1}", this.settingsService.GetSetting("WelcomeText"), this.Settings["WebPage"])));

        #endregion
    }
}
