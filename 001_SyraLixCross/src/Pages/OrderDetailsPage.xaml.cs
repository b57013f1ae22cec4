/*
 * Shows an order's details and makes the cancel button visible only while the main view model's
 * Delivery is Pending.
 */
using CommonServiceLocator;
using SyraLix.Logic.ViewModels;
using Xamarin.Forms;
using Autofac;
using SyraLix.Logic.Enumerations;

namespace SyraLix.Cross.Pages
{
    public partial class OrderDetailsPage : ContentPage
    {
        public OrderDetailsPage()
        {
            this.InitializeComponent();            
        }
        protected override void OnAppearing()
        {
            base.OnAppearing();
            var mainViewModel = ServiceLocator.Current.GetInstance<MainViewModel>();
            var status = mainViewModel.Delivery.Status;
            // Any status other than Pending hides the button, and the check runs again each time
            // the page reappears.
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
