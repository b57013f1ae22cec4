/*
 * Shows an order's notifications and, like the other order pages, offers cancelling only for a
 * Pending Delivery.
 */
using CommonServiceLocator;
using SyraLix.Logic.ViewModels;
using Autofac;
using SyraLix.Logic.Enumerations;
using Xamarin.Forms;

namespace SyraLix.Cross.Pages
{
    public partial class OrderNotificationsPage : ContentPage
    {
        
        public OrderNotificationsPage()
        {
            this.InitializeComponent();
        }
        protected override void OnAppearing()
        {
            base.OnAppearing();
            var mainViewModel = ServiceLocator.Current.GetInstance<MainViewModel>();
            var status = mainViewModel.Delivery.Status;
            // Delivery must be non-null whenever the page appears. Every status except Pending
            // hides CancelButton.
            switch (status)
            {
                case DeliveryStatus.Pending:
                    this.CancelButton.IsVisible = true;
                    break;
                default:
                    this.CancelButton.IsVisible = false;
                    break;
            }
        }        
    }
}
