/*
 * A favorite product stored in the local database, with commands that act on it from the favorites
 * list. RemoveFavorite, after the user confirms, deletes it from local storage and then from
 * MainViewModel.Favorites. Add asks the server whether the product is sold in the current
 * address's zone before putting it in the shared cart, and Remove takes it out of the cart by
 * ProductId. Services are resolved from the global ServiceLocator in the constructor.
 */
using System;
using System.Windows.Input;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using SyraLix.Logic.Contracts;
using SyraLix.Logic.Models;
using CommonServiceLocator;
using SQLite.Net.Attributes;
using SyraLix.Logic.Helpers;

namespace SyraLix.Logic.ViewModels
{
    public class FavoriteProductViewModel : ViewModelBase
    {
        #region Attributes
        private INavigationService navigationService;
        private ISettingsService settingsService;
        private IDialogService dialogService;
        private ILocalDataService localDataService;
        private IApiService apiService;
        private IProgressDialogService progressDialogService;
        private ProductViewModel productInCart;
        private bool isAddedToCart;
        #endregion

        #region Properties
        /// <summary>
        /// Id is the local row key that SQLite assigns on insert; ProductId is the catalog id that
        /// every command uses.
        /// </summary>
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }

        public string Name { get; set; }

        public string ProductId { get; set; }

        public string Image { get; set; }

        public string Units { get; set; }

        public string Description { get; set; }

        public string ZoneId { get; set; }

        /// <summary>
        /// ProductInCart and IsAddedToCart raise change notifications through Set, so bound cart
        /// controls update when they change.
        /// </summary>
        public ProductViewModel ProductInCart
        {
            get { return productInCart; }
            set { Set(() => ProductInCart, ref productInCart, value); }
        }

        public bool IsAddedToCart
        {
            get { return isAddedToCart; }
            set { Set(() => IsAddedToCart, ref isAddedToCart, value); }
        }
        #endregion

        #region Constructors
        public FavoriteProductViewModel()
        {
            navigationService = ServiceLocator.Current.GetInstance<INavigationService>();
            settingsService = ServiceLocator.Current.GetInstance<ISettingsService>();
            dialogService = ServiceLocator.Current.GetInstance<IDialogService>();
            localDataService = ServiceLocator.Current.GetInstance<ILocalDataService>();
            apiService = ServiceLocator.Current.GetInstance<IApiService>();
            progressDialogService = ServiceLocator.Current.GetInstance<IProgressDialogService>();
        }
        #endregion

        #region Commands
        public ICommand RemoveFavoriteCommand
        {
            get { return new RelayCommand(RemoveFavorite); }
        }

        async void RemoveFavorite()
        {
            try
            {
                var mainViewModel = ServiceLocator.Current.GetInstance<MainViewModel>();
                // Name is inserted into the confirmation text with String.Format, so the setting
                // needs a {0} placeholder to show it.
                var confirmResult = await dialogService.ShowMessage(String.Format(settingsService.GetSetting("DeleteFavoriteMessageConfirm"), Name),
                                         settingsService.GetSetting("ApplicationName"),
                                         settingsService.GetSetting("YesButton"),
                                         settingsService.GetSetting("NoButton"), null);

                if (confirmResult)
                {
                    // The local store is updated before the in-memory list, so if it throws, the
                    // list keeps the item and the catch shows the generic error.
                    await localDataService.RemoveFavorite(ProductId);
                    mainViewModel.Favorites.Remove(this);
                }
            }
            catch (Exception ex)
            {
                // Any exception from the dialog or the store ends here with the generic
                // UnexpectedErrorMessage; its details are not shown.
                await dialogService.ShowMessage(settingsService.GetSetting("UnexpectedErrorMessage"),
                    settingsService.GetSetting("ApplicationName"));
            }
        }

        public ICommand AddCommand
        {
            get { return new RelayCommand(Add); }
        }

        async void Add()
        {
            var mainViewModel = ServiceLocator.Current.GetInstance<MainViewModel>();
            // Asks the server whether the product is still sold in the current address's zone, and
            // adds it to the cart when it is.
            var response = await apiService.GetCheckFavoriteProduct(ProductId, mainViewModel.CurrentAddress.ZoneId);
            // CurrentAddress must be set, since its ZoneId scopes the check; any non-success
            // status, not only not-found, is reported as the product being unavailable at this
            // location.
            if (response.HttpResponse.IsSuccessStatusCode)
            {
                // The cart receives the product returned by the server, converted by
                // ViewModelHelper.SetProduct, not the fields stored with the favorite.
                mainViewModel.ShoppingCart.AddProduct(ViewModelHelper.SetProduct(response.Product));
            }
            else
            {
                await dialogService.ShowMessage(settingsService.GetSetting("NoProductInLocationMessage"), settingsService.GetSetting("ApplicationName"));
            }
        }

        public ICommand RemoveCommand
        {
            get { return new RelayCommand(Remove); } 
        }

        /// <summary>
        /// Runs synchronously with no confirmation; the cart matches the item to remove by
        /// ProductId.
        /// </summary>
        void Remove()
        {
            var mainViewModel = ServiceLocator.Current.GetInstance<MainViewModel>();
            mainViewModel.ShoppingCart.RemoveFavoriteProduct(ProductId);

        }
        #endregion
    }
}
