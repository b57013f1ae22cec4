/*
 * View model for one order, used both for the order being checked out and for the orders in the
 * user's list. Its commands call the API and then update state shared through the MainViewModel
 * from the service locator: the shopping cart, the Deliveries list and the current Delivery.
 * ViewDelivery makes this instance the shared Delivery, and LoadNotifications and CancelOrder then
 * read that shared instance. Each API command follows one pattern: on a success status it updates
 * state and navigates, otherwise it shows dialogs built from settings strings and the HTTP
 * response.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows.Input;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using SyraLix.Logic.Contracts;
using SyraLix.Logic.Enumerations;
using SyraLix.Logic.Helpers;
using SyraLix.Logic.Models;
using SyraLix.Logic.Models.Responses;
using CommonServiceLocator;

namespace SyraLix.Logic.ViewModels
{
    public class DeliveryViewModel : ViewModelBase
    {
        #region Attributes
        /// <summary>
        /// Services are resolved once in the constructor from the global ServiceLocator, so the
        /// locator must be set up before any DeliveryViewModel is created, including ones built by
        /// helpers or data binding.
        /// </summary>
        private INavigationService navigationService;
        private IDialogService dialogService;
        private ISettingsService settingsService;
        private IApiService apiService;
        private IProgressDialogService progressDialogService;
        /// <summary>
        /// Backing fields for the four properties that raise change notifications; the other
        /// properties are auto-properties with no notification, so views bound to them don't
        /// refresh when they change after binding.
        /// </summary>
        private int productRating;
        private int serviceRating;
        private int timeRating;
        private bool isRefreshing;
        #endregion

        #region Properties

        public string Id { get; set; }

        public string DeliverySecondaryId { get; set; }

        public string ClientId { get; set; }

        public double SubTotal { get; set; }

        public int ProductsQuantity { get; set; }

        public DeliveryStatus Status { get; set; }

        public ObservableCollection<SimpleProductViewModel> ReadOnlyProducts { get; set; }

        public ObservableCollection<ProductViewModel> Products { get; set; }

        public ObservableCollection<RatingViewModel> Ratings { get; set; }

        public ObservableCollection<NotificationViewModel> Notifications { get; set; }

        public DateTime DeliveryDateTime { get; set; }

        /// <summary>
        /// SentAt can be set only from code in this assembly, though anyone can read it.
        /// </summary>
        public DateTime SentAt { get; internal set; }

        public double DeliveryCost { get; set; }

        public double TotalDiscounts { get; set; }

        public double Total { get; set; }

        public EmployeeViewModel Employee { get; set; }

        public string AddressId { get; set; }

        public AddressViewModel Address { get; set; }

        public string Coupon { get; set; }

        public int Index { get; set; }

        public int SystemEffortPoints { get; set; }

        /// <summary>
        /// Set compares the new value with the field and raises PropertyChanged only when it
        /// differs; ServiceRating, TimeRating and IsRefreshing work the same way.
        /// </summary>
        public int ProductRating
        {
            get { return productRating; }
            set { Set(() => ProductRating, ref productRating, value); }
        }

        public int ServiceRating
        {
            get { return serviceRating; }
            set { Set(() => ServiceRating, ref serviceRating, value); }
        }

        public int TimeRating
        {
            get { return timeRating; }
            set { Set(() => TimeRating, ref timeRating, value); }
        }

        /// <summary>
        /// True only while ReloadNotifications is loading, for a bound refresh indicator.
        /// </summary>
        public bool IsRefreshing
        {
            get { return isRefreshing; }
            set { Set(() => IsRefreshing, ref isRefreshing, value); }
        }
        #endregion

        #region Constructors
        public DeliveryViewModel()
        {
            navigationService = ServiceLocator.Current.GetInstance<INavigationService>();
            dialogService = ServiceLocator.Current.GetInstance<IDialogService>();
            progressDialogService = ServiceLocator.Current.GetInstance<IProgressDialogService>();
            settingsService = ServiceLocator.Current.GetInstance<ISettingsService>();
            apiService = ServiceLocator.Current.GetInstance<IApiService>();

            // These three collections start empty so helpers can fill them without null checks.
            Products = new ObservableCollection<ProductViewModel>();
            Ratings = new ObservableCollection<RatingViewModel>();
            Notifications = new ObservableCollection<NotificationViewModel>();
        }
        #endregion

        #region Commands
        /// <summary>
        /// Each read of a command property builds a new RelayCommand with no CanExecute condition,
        /// so the command is always enabled.
        /// </summary>
        public ICommand PurchaseCommand
        {
            get { return new RelayCommand(Purchase); }
        }

        /// <summary>
        /// Runs as an async void handler, so the command invoking it cannot await it or see its
        /// outcome.
        /// </summary>
        async void Purchase()
        {
            var mainViewModel = ServiceLocator.Current.GetInstance<MainViewModel>();
            // The order is built from the lines this view model took from the cart at checkout,
            // with the coupon and address chosen there.
            var response = await apiService.PostDelivery(ViewModelHelper.GetDelivery(this));

            if (response.HttpResponse.IsSuccessStatusCode)
            {
                // The cart is cleared before navigating, so the confirmation page and any later
                // checkout start from an empty cart.
                mainViewModel.ShoppingCart.Clear();
                navigationService.NavigateTo("ConfirmDelivery");
                return;
            }

            if (response.HttpResponse.StatusCode == System.Net.HttpStatusCode.Forbidden)
            {
                await dialogService.ShowMessage(
                                                         settingsService.GetSetting("CloseSessionMessage"),
                                                         settingsService.GetSetting("ApplicationName"));
            }
            

            // The failure text comes from MessageHelper reading the HTTP response, titled with the
            // ApplicationName setting.
            await dialogService.ShowMessage(await MessageHelper.GetMessage(response.HttpResponse),
                                 settingsService.GetSetting("ApplicationName"));
        }

        public ICommand ViewDeliveryCommand
        {
            get { return new RelayCommand(ViewDelivery); }
        }

        async void ViewDelivery()
        {
            var mainViewModel = ServiceLocator.Current.GetInstance<MainViewModel>();
            // This order becomes the shared MainViewModel.Delivery, whose id the detail is read for.
            mainViewModel.Delivery = this;
            // Reading the Id back through the shared Delivery gives this.Id, since that Delivery
            // was just assigned this instance.
            var response = await apiService.GetDeliveryDetail(mainViewModel.Delivery.Id);

            if (response.HttpResponse.IsSuccessStatusCode)
            {
                // The result is copied into the shared order held by MainViewModel, and the page is
                // only opened after the copy succeeds.
                ViewModelHelper.SetDeliveryDetail(response.Delivery, mainViewModel.Delivery);
                // Notifications are loaded before navigating so the order page opens with them; a
                // failed notification load does not stop navigation.
                await LoadNotifications();
                navigationService.NavigateTo("HubOrder");
                return;
            }

            if (response.HttpResponse.StatusCode == System.Net.HttpStatusCode.Forbidden)
            {
                await dialogService.ShowMessage(
                                                         settingsService.GetSetting("CloseSessionMessage"),
                                                         settingsService.GetSetting("ApplicationName"));
            }

            await dialogService.ShowMessage(await MessageHelper.GetMessage(response.HttpResponse),
                                 settingsService.GetSetting("ApplicationName"));
        }

        public ICommand GetCouponCommand
        {
            get { return new RelayCommand(GetCoupon); }
        }

        async void GetCoupon()
        {
            var mainViewModel = ServiceLocator.Current.GetInstance<MainViewModel>();
            // The coupon is applied through the shared cart, which holds the discount rules.
            mainViewModel.ShoppingCart.Coupon = Coupon;
            // The cart's Coupon is set first, so the code entered on this order is the one the
            // cart applies.
            mainViewModel.ShoppingCart.ApplyCoupon();
        }

        public ICommand CancelOrderCommand
        {
            get { return new RelayCommand(CancelOrder); }
        }

        async void CancelOrder()
        {
            var mainViewModel = ServiceLocator.Current.GetInstance<MainViewModel>();
            // Nothing is sent unless the user confirms in the yes/no dialog; choosing No returns
            // with no change.
            var confirmResult = await dialogService.ShowMessage(settingsService.GetSetting("CancelOrderConfirmMessage"),
                                     settingsService.GetSetting("ApplicationName"),
                                     settingsService.GetSetting("YesButton"),
                                     settingsService.GetSetting("NoButton"), null);
                                
            if (!confirmResult)
            {
                return;
            }

            // The id comes from the shared MainViewModel.Delivery, which ViewDelivery sets to the
            // order opened, while the removal below uses this instance; both name the same order
            // when this is that shared Delivery.
            var response = await apiService.ChangeDeliveryStatus(mainViewModel.Delivery.Id, DeliveryStatus.Cancelled);

            if (response.HttpResponse.IsSuccessStatusCode)
            {
                // Removing this instance from Deliveries drops the order from the list before
                // going back to it.
                mainViewModel.Deliveries.Remove(this);
                navigationService.GoBack();
                return;
            }

            if (response.HttpResponse.StatusCode == System.Net.HttpStatusCode.Forbidden)
            {
                await dialogService.ShowMessage(
                                                         settingsService.GetSetting("CloseSessionMessage"),
                                                         settingsService.GetSetting("ApplicationName"));
            }

            await dialogService.ShowMessage(await MessageHelper.GetMessage(response.HttpResponse),
                                 settingsService.GetSetting("ApplicationName"));
        }

        public ICommand RateOrderCommand
        {
            get { return new RelayCommand(RateOrder); }
        }

        async void RateOrder()
        {
            // One rating per aspect; a rating left unset is sent as 0.
            ViewModelHelper.GetRatings(Ratings, Id, ProductRating, TimeRating, ServiceRating);

            // Ratings are sent for this order's own Id; on success the view simply goes back,
            // leaving the rating properties as they were.
            var response = await apiService.RateOrder(ViewModelHelper.SetRatings(Ratings), Id);

            if (response.HttpResponse.IsSuccessStatusCode)
            {
                navigationService.GoBack();
                return;
            }

            if (response.HttpResponse.StatusCode == System.Net.HttpStatusCode.Forbidden)
            {
                await dialogService.ShowMessage(
                                                         settingsService.GetSetting("CloseSessionMessage"),
                                                         settingsService.GetSetting("ApplicationName"));
            }

            await dialogService.ShowMessage(await MessageHelper.GetMessage(response.HttpResponse),
                                 settingsService.GetSetting("ApplicationName"));
        }

        /// <summary>
        /// Fetches by this.Id but writes into the shared Delivery's Notifications; the two match
        /// when this is the shared Delivery, as ViewDelivery arranges. A failed status leaves the
        /// existing notifications unchanged and shows no message.
        /// </summary>
        async Task LoadNotifications()
        {
            var mainViewModel = ServiceLocator.Current.GetInstance<MainViewModel>();
            var response = await apiService.GetNotifications(this.Id);
            if (response.HttpResponse.IsSuccessStatusCode)
            {
                ViewModelHelper.SetNotifications(mainViewModel.Delivery.Notifications, response.Notifications);
            }
        }

        public ICommand ReloadNotificationsCommand
        {
            get { return new RelayCommand(ReloadNotifications); }
        }

        async void ReloadNotifications()
        {
            // IsRefreshing wraps the awaited load, so a bound refresh indicator shows for as long
            // as it runs.
            IsRefreshing = true;
            await LoadNotifications();
            IsRefreshing = false;
        }
        #endregion
    }
}
