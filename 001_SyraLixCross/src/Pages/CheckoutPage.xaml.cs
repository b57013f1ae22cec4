/*
 * Code-behind that only builds the page from its XAML markup.
 */
using Xamarin.Forms;

namespace SyraLix.Cross.Pages
{
    public partial class CheckoutPage : ContentPage
    {
        public CheckoutPage()
        {
            this.InitializeComponent();
        }
    }
}
