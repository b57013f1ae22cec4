/*
 * Each time the page appears, it asks the shared main view model to load the delivery options.
 */
using SyraLix.Logic.Enumerations;
using SyraLix.Logic.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SyraLix.Cross.Pages
{
    public partial class DeliveryOptionsPage : ContentPage
    {
        public DeliveryOptionsPage()
        {
            InitializeComponent();
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();
            await App.Locator.Main.LoadDeliveryOptions();
        }
    }
}
