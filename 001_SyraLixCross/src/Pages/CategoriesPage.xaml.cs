/*
 * Code-behind that only builds the page from its XAML markup.
 */
using Xamarin.Forms;

namespace SyraLix.Cross.Pages
{
    public partial class CategoriesPage : ContentPage
    {
        public CategoriesPage()
        {
            this.InitializeComponent();
        }
    }
}
