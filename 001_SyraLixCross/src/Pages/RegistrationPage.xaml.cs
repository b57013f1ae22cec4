/*
 * On each appearance, refreshes the main view model's User and closes the product detail before
 * the registration form is shown.
 */
using Xamarin.Forms;

namespace SyraLix.Cross.Pages
{
    public partial class RegistrationPage : ContentPage
    {
        public RegistrationPage()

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
