/*
 * Shows the rating view for the main view model's Delivery, choosing on each appearance which of
 * its panels and buttons are visible from the delivery status. Only a Delivered order with no
 * ratings shows RateOrderButton, and only a Pending one shows CancelButton.
 */
using CommonServiceLocator;
using SyraLix.Logic.ViewModels;
using Autofac;
using SyraLix.Logic.Enumerations;
using Xamarin.Forms;

namespace SyraLix.Cross.Pages
{
    public partial class RatingPage : ContentPage
    {

        public RatingPage()
        {
            this.InitializeComponent();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            var mainViewModel = ServiceLocator.Current.GetInstance<MainViewModel>();
            switch (mainViewModel.Delivery.Status)
            {
                case DeliveryStatus.Delivered:
                    // A Delivered order with at least one rating shows Rated instead of Delivered,
                    // and the rate button is hidden once any rating exists. With zero ratings, the
                    // Delivered panel and RateOrderButton are shown.
                    if (mainViewModel.Delivery.Ratings.Count > 0)
                    {
                        this.RateOrderButton.IsVisible = false;
                        this.Rated.IsVisible = true;
                        this.Delivered.IsVisible = false;
                        this.Cancelled.IsVisible = false;
                        this.PendingOrInProgress.IsVisible = false;
                        this.CancelButton.IsVisible = false;
                    }
                    else
                    {
                        this.RateOrderButton.IsVisible = true;
                        this.Delivered.IsVisible = true;
                        this.Rated.IsVisible = false;
                        this.Cancelled.IsVisible = false;
                        this.PendingOrInProgress.IsVisible = false;
                        this.CancelButton.IsVisible = false;                        
                    }
                    break;

                // A cancelled order shows only the Cancelled panel.
                case DeliveryStatus.Cancelled:
                    this.RateOrderButton.IsVisible = false;
                    this.Cancelled.IsVisible = true;
                    this.PendingOrInProgress.IsVisible = false;
                    this.Delivered.IsVisible = false;
                    this.Rated.IsVisible = false;                    
                    this.CancelButton.IsVisible = false;
                    break;

                // InProgress and Pending share the PendingOrInProgress panel and differ only in
                // CancelButton, which only Pending shows.
                case DeliveryStatus.InProgress:
                    this.RateOrderButton.IsVisible = false;
                    this.CancelButton.IsVisible = false;
                    this.PendingOrInProgress.IsVisible = true;
                    this.Rated.IsVisible = false;
                    this.Delivered.IsVisible = false;
                    this.Cancelled.IsVisible = false;
                    break;

                case DeliveryStatus.Pending:
                    this.RateOrderButton.IsVisible = false;
                    this.PendingOrInProgress.IsVisible = true;
                    this.Rated.IsVisible = false;
                    this.Delivered.IsVisible = false;
                    this.Cancelled.IsVisible = false;
                    this.CancelButton.IsVisible = true;
                    break;

                // An unlisted status only hides RateOrderButton. The other panels and CancelButton
                // keep whatever visibility they had from the XAML or an earlier appearance.
                default:
                    this.RateOrderButton.IsVisible = false;
                    break;
            }            
        }
    }
}
