using SyraLix.Logic.ViewModels;
using Xamarin.Forms;

namespace SyraLix.Cross.Pages
{
    /// <summary>
    /// The shop's root: the side menu of MainViewModel.MenuItems and, as detail, the navigation
    /// stack App.Navigator starting on the categories.
    /// </summary>
    public partial class MasterPage : MasterDetailPage
    {
        public MasterPage()
        {
            this.InitializeComponent();
            App.Navigator = new NavigationPage(new CategoriesPage());
            App.Navigator.BarBackgroundColor = (Color)Application.Current.Resources["MainColor"];
            App.Navigator.BarTextColor = (Color)Application.Current.Resources["HeaderFontColor"];
            this.Detail = App.Navigator;
            App.Master = this;
        }

        /// <summary>
        /// A chosen entry opens its page; the selection is cleared so that the same entry can be
        /// chosen again (the entry shown selected is the item's IsSelected).
        /// </summary>
        private void OnMenuItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            var item = e.SelectedItem as MenuItemViewModel;
            if (item == null)
            {
                return;
            }

            this.MenuList.SelectedItem = null;
            item.NavigateCommand.Execute(null);
        }
    }
}
