/*
 * Lists an order's items and shows the cancel button only while the Delivery resolved from the
 * service locator is Pending.
 */
using CommonServiceLocator;
using SyraLix.Logic.ViewModels;
using Xamarin.Forms;
using Autofac;
using SyraLix.Logic.Enumerations;

namespace SyraLix.Cross.Pages
{
    public partial class OrderItemsPage : ContentPage
    {
        public OrderItemsPage()
        {
            this.InitializeComponent();
        }
        protected override void OnAppearing()
        {
            base.OnAppearing();
            var mainViewModel = ServiceLocator.Current.GetInstance<MainViewModel>();            
            var status = mainViewModel.Delivery.Status;            
            // The button's visibility is recomputed on each appearance, so a status change made
            // elsewhere shows when the user returns.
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
