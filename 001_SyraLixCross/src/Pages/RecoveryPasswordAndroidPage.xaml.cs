using Xamarin.Forms;

namespace SyraLix.Cross.Pages
{
    public partial class RecoveryPasswordAndroidPage : ContentPage
    {
        public RecoveryPasswordAndroidPage()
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
