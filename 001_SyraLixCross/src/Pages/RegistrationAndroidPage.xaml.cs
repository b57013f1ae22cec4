/*
 * Registration page variant that, on each appearance, refreshes the main view model's User and
 * closes any open product detail.
 */
using Xamarin.Forms;

namespace SyraLix.Cross.Pages
{
    public partial class RegistrationAndroidPage : ContentPage
    {
        public RegistrationAndroidPage()
        {
            this.InitializeComponent();            
        }
        protected override void OnAppearing()
        {
            base.OnAppearing();
            App.Locator.Main.User.Refresh();
            App.Locator.Main.CloseProductDetail();            
        }
    }
}
