/*
 * Code-behind that only builds this ExtendedTabbedPage from its XAML markup.
 */
using SyraLix.Cross.Controls;
using Xamarin.Forms;

namespace SyraLix.Cross.Pages
{
    public partial class HubOrderPage : ExtendedTabbedPage
    {
        public HubOrderPage()
        {
            this.InitializeComponent();
        }
    }
}
