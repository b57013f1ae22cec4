using Xamarin.Forms;

namespace SyraLix.Cross.Pages
{
    public partial class RecoveryPasswordPage : ContentPage
    {
        public RecoveryPasswordPage()
        {
            this.InitializeComponent();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // The e-mail of the sign-in form is kept; only the old messages are cleared.
            App.Locator.Main.User.ValidationErrors.Clear();
            App.Locator.Main.CloseProductDetail();
        }
    }
}
