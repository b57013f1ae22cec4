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
using SyraLix.Logic.Models.Requests;
using SyraLix.Logic.Models.Responses;
using Microsoft.Practices.ServiceLocation;

namespace SyraLix.Logic.ViewModels
{
    /// <summary>
    /// View model for one order, used both to place a new order from the cart and to view, cancel,
    /// rate and refresh an existing one. Services are resolved through the service locator, so it
    /// must be created after they are registered.
    /// </summary>
    public class DeliveryViewModel : ViewModelBase
    {
        #region Attributes
        private INavigationService navigationService;
        private IDialogService dialogService;
        private ISettingsService settingsService;
        private IApiService apiService;
        private IProgressDialogService progressDialogService;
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

        public DateTime SentAt { get; private set; }

        public double DeliveryCost { get; set; }

        public double TotalDiscounts { get; set; }

        public double Total { get; set; }

        public EmployeeViewModel Employee { get; set; }

        public string AddressId { get; set; }

        public AddressViewModel Address { get; set; }

        public string Coupon { get; set; }

        public int Index { get; set; }

        public int SystemEffortPoints { get; set; }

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

            Products = new ObservableCollection<ProductViewModel>();
            Ratings = new ObservableCollection<RatingViewModel>();
            Notifications = new ObservableCollection<NotificationViewModel>();
        }
        #endregion

        #region Commands
        public ICommand PurchaseCommand
        {
            get { return new RelayCommand(Purchase); }
        }

        async void Purchase()
        {
            var mainViewModel = ServiceLocator.Current.GetInstance<MainViewModel>();
            var delivery = new Delivery
            {
                DeliveryDateTime = DeliveryDateTime,
                AddressId = AddressId,
                DeliveryTypeID = 1,
                Coupon = Coupon
            };

            // The order is built from the current cart contents at the moment of purchase; changes
            // to the cart after this call are not part of the order.
            var response = await apiService.Create(delivery, mainViewModel.ShoppingCart.GetProductsInList());            

            if (response.Exception != null)
            {
                await dialogService.ShowMessage(response.Exception.Message,
                             settingsService.GetSetting("ApplicationName"));
            }

            // An exception is shown but does not stop the method, so this line still reads
            // HttpResponse; if the response carries an exception without an HTTP response, this
            // check needs that value to be set.
            if (response.HttpResponse.IsSuccessStatusCode)
            {
                // The cart is emptied only after the server accepts the order, so a failed request
                // leaves the products in place for a retry.
                mainViewModel.ShoppingCart.RemoveProducts();                
                navigationService.Back();
                return;
            }

            // A forbidden status adds the session message, and the generic response message is
            // still shown after it, so the user sees two dialogs.
            if (response.StatusCode == System.Net.HttpStatusCode.Forbidden)
            {
                await dialogService.ShowMessage(
                                                         settingsService.GetSetting("CloseSessionMessage"),
                                                         settingsService.GetSetting("ApplicationName"));
            }
            

            await dialogService.ShowMessage(response.Message,
                                 settingsService.GetSetting("ApplicationName"));
        }

        public ICommand ViewDeliveryCommand
        {
            get { return new RelayCommand(ViewDelivery); }
        }

        async void ViewDelivery()
        {
            var mainViewModel = ServiceLocator.Current.GetInstance<MainViewModel>();
            // The order id comes from MainViewModel.Delivery rather than this instance, so that
            // shared order must be set before the command runs.
            var response = await apiService.GetDelivery(mainViewModel.Delivery.Id);

            if (response.Exception != null)
            {
                await dialogService.ShowMessage(response.Exception.Message,
                             settingsService.GetSetting("ApplicationName"));
            }

            if (response.HttpResponse.IsSuccessStatusCode)
            {
                // The result is copied into the shared order held by MainViewModel, not into this
                // instance, and the page is only opened after the copy succeeds.
                ViewModelHelper.SetDelivery(mainViewModel.Delivery, response.Delivery);
                navigationService.Navigate("DeliveryPage");
                return;
            }

            if (response.StatusCode == System.Net.HttpStatusCode.Forbidden)
            {
                await dialogService.ShowMessage(
                                                         settingsService.GetSetting("CloseSessionMessage"),
                                                         settingsService.GetSetting("ApplicationName"));
            }

            await dialogService.ShowMessage(response.Message,
                                 settingsService.GetSetting("ApplicationName"));
        }

        public ICommand GetCouponCommand
        {
            get { return new RelayCommand(GetCoupon); }
        }

        async void GetCoupon()
        {
            var mainViewModel = ServiceLocator.Current.GetInstance<MainViewModel>();
            var response = await apiService.GetPromotion(Coupon);

            if (response.Exception != null)
            {
                await dialogService.ShowMessage(response.Exception.Message,
                             settingsService.GetSetting("ApplicationName"));
            }

            if (response.HttpResponse.IsSuccessStatusCode)
            {
                // The promotion is applied to the shared order in MainViewModel; this instance
                // only supplies the coupon text.
                ViewModelHelper.SetPromotion(mainViewModel.Delivery, response.Promotion);
                return;
            }

            if (response.StatusCode == System.Net.HttpStatusCode.Forbidden)
            {
                await dialogService.ShowMessage(
                                                         settingsService.GetSetting("CloseSessionMessage"),
                                                         settingsService.GetSetting("ApplicationName"));
            }

            await dialogService.ShowMessage(response.Message,
                                 settingsService.GetSetting("ApplicationName"));
        }

        public ICommand CancelOrderCommand
        {
            get { return new RelayCommand(CancelOrder); }
        }

        async void CancelOrder()
        {
            var mainViewModel = ServiceLocator.Current.GetInstance<MainViewModel>();
            var confirmResult = await dialogService.ShowMessage(settingsService.GetSetting("CancelledOrderMessageConfirm"),
                                     settingsService.GetSetting("ApplicationName"),
                                     settingsService.GetSetting("YesButton"),
                                     settingsService.GetSetting("NoButton"), null);
                                
            // Declining the confirmation returns before any request, so nothing is cancelled.
            if (!confirmResult)
            {
                return;
            }

            var response = await apiService.CancelOrder(mainViewModel.Delivery.Id);

            if (response.Exception != null)
            {
                await dialogService.ShowMessage(response.Exception.Message,
                             settingsService.GetSetting("ApplicationName"));
            }

            if (response.HttpResponse.IsSuccessStatusCode)
            {
                // On success this instance is removed from the order list, so the list must hold
                // this same object for the removal to take effect.
                mainViewModel.Deliveries.Remove(this);
                navigationService.Back();
                return;
            }

            if (response.StatusCode == System.Net.HttpStatusCode.Forbidden)
            {
                await dialogService.ShowMessage(
                                                         settingsService.GetSetting("CloseSessionMessage"),
                                                         settingsService.GetSetting("ApplicationName"));
            }

            await dialogService.ShowMessage(response.Message,
                                 settingsService.GetSetting("ApplicationName"));
        }

        public ICommand RateOrderCommand
        {
            get { return new RelayCommand(RateOrder); }
        }

        async void RateOrder()
        {
            var ratings = new List<Rating>
            {
                new Rating
                {
                    // These three description keys are sent together, one rating per aspect; a
                    // rating left unset is sent as 0.
                    Description = "RATING_PRODUCT",
                    RatingValue = ProductRating
                },
                new Rating
                {
                    Description = "RATING_SERVICE",
                    RatingValue = ServiceRating
                },
                new Rating
                {
                    Description = "RATING_TIME",
                    RatingValue = TimeRating
                }
            };

            // Ratings are sent for this instance's Id, unlike the other commands, which use the
            // shared order in MainViewModel.
            var response = await apiService.CreateRatings(Id, ratings);

            if (response.Exception != null)
            {
                await dialogService.ShowMessage(response.Exception.Message,
                             settingsService.GetSetting("ApplicationName"));
            }

            if (response.HttpResponse.IsSuccessStatusCode)
            {
                navigationService.Back();
                return;
            }

            if (response.StatusCode == System.Net.HttpStatusCode.Forbidden)
            {
                await dialogService.ShowMessage(
                                                         settingsService.GetSetting("CloseSessionMessage"),
                                                         settingsService.GetSetting("ApplicationName"));
            }

            await dialogService.ShowMessage(response.Message,
                                 settingsService.GetSetting("ApplicationName"));
        }

        /// <summary>
        /// Loads notifications for this order's Id into the shared order's collection. Failures are
        /// ignored silently, with no dialog.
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
            // IsRefreshing brackets the load so a pull-to-refresh indicator clears when it
            // finishes. An exception thrown by the load would leave it set to true.
            IsRefreshing = true;
            await LoadNotifications();
            IsRefreshing = false;
        }
        #endregion
    }
}
