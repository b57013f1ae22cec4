/*
 * Represents one navigation menu entry. Its NavigateCommand hands PageKey to the shared
 * MainViewModel, which performs the navigation. Only IsSelected raises change notification, so
 * later changes to Icon, Title or PageKey are not announced to bindings.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using SyraLix.Logic.Contracts;
using CommonServiceLocator;
using System.Windows.Input;

namespace SyraLix.Logic.ViewModels {
    public class MenuItemViewModel : ViewModelBase
    {
        #region Attributes
        private INavigationService navigationService;

        private bool isSelected;


        #endregion

        public MenuItemViewModel()
        {
            // Resolved from the service locator at construction, so the locator must be configured
            // before any menu item is created.
            this.navigationService = ServiceLocator.Current.GetInstance<INavigationService>();
        }

        #region Properties
        public string Icon { get; set; }
        public string Title { get; set; }
        public string PageKey { get; set; }

        public bool IsSelected
        {
            get { return this.isSelected; }
            // Set raises PropertyChanged only when the new value differs from the current one.
            set { this.Set(ref this.isSelected, value); }
        }
        #endregion

        #region Commands

        public ICommand NavigateCommand
        {
            get
            {
                return new RelayCommand(this.Navigate);
            }
        }

        private void Navigate()
        {
            var mainViewModel = ServiceLocator.Current.GetInstance<MainViewModel>();
            mainViewModel.Navigate(this.PageKey);
        }

        #endregion
    }
}
