/*
 * Represents one product in the catalog, in the shopping cart and in the detail view, holding
 * display data, pricing and UI flags. Quantity drives the computed Discount and SubTotal, and its
 * setter announces both. The commands route through the shared MainViewModel from the service
 * locator: ViewDetail prepares favorite and cart state before showing the detail panel, Add and
 * Remove pass this instance to the shopping cart, and the favorite commands write to local
 * storage. Favorite failures are caught and reported with a generic error dialog instead of
 * propagating.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using SyraLix.Logic.Contracts;
using SyraLix.Logic.Enumerations;
using SyraLix.Logic.Helpers;
using SyraLix.Logic.Models;
using CommonServiceLocator;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;

namespace SyraLix.Logic.ViewModels {
    public class ProductViewModel : ViewModelBase
    {
        #region Attributes
        private IDialogService dialogService;

        private ILocalDataService localDataService;

        private ISettingsService settingsService;

        /// <summary>
        /// The cart entry with the same Id, set by ViewDetail; null when the product is not in the
        /// cart.
        /// </summary>
        private ProductViewModel productInCart;

        private bool isFavorite;

        private bool isAddedToCart;

        private bool hasPromotion;

        private int quantity;
        #endregion

        /// <summary>
        /// The services come from the service locator, so it must be configured before any product
        /// instance is created.
        /// </summary>
        public ProductViewModel()
        {
            this.dialogService = ServiceLocator.Current.GetInstance<IDialogService>();
            this.localDataService = ServiceLocator.Current.GetInstance<ILocalDataService>();
            this.settingsService = ServiceLocator.Current.GetInstance<ISettingsService>();
        }


        #region Properties
        public string Id { get; set; }

        public string Description { get; set; }

        public string Image { get; set; }

        public string DetailImage { get; set; }

        public string Name { get; set; }

        public double Price { get; set; }

        /// <summary>
        /// Added to Discount in every branch, once, whatever the quantity.
        /// </summary>
        public double CouponDiscount { get; set; }

        public string PriceId { get; set; }

        public string Units { get; set; }

        public Price OriginalPrice { get; set; }

        public PromotionViewModel Promotion { get; set; }

        public ProductViewModel ProductInCart
        {
            get { return this.productInCart; }
            set { this.Set(ref productInCart, value); }
        }

        public bool IsFavorite
        {
            get { return this.isFavorite; }
            set { this.Set(ref this.isFavorite, value); }
        }

        public bool IsAddedToCart
        {
            get { return this.isAddedToCart; }
            set { this.Set(ref this.isAddedToCart, value); }
        }

        public bool HasPromotion
        {
            get { return this.hasPromotion; }
            set { this.Set(ref this.hasPromotion, value); }
        }

        public int Quantity
        {
            get { return this.quantity; }
            set
            {
                this.Set(ref this.quantity, value);
                // Discount and SubTotal have no setters and are computed from Quantity, so
                // bindings refresh them only through these explicit notifications.
                this.RaisePropertyChanged("Discount");
                this.RaisePropertyChanged("SubTotal");
            }
        }

        /// <summary>
        /// Example with Quantity 3 and Price 10: a Percentage promotion of Value 20 gives 3 × 10 ×
        /// 0.2 = 6, and a FixedValue promotion of Value 2.5 gives 3 × 2.5 = 7.5. CouponDiscount is
        /// then added to either. With no promotion, or any other type, the result is just
        /// CouponDiscount.
        /// </summary>
        public double Discount
        {
            get {
                if (this.Promotion != null)
                {
                    if(this.Promotion.Type == DiscountType.Percentage)
                    {
                        return this.Quantity * this.Price * (this.Promotion.Value / 100) + this.CouponDiscount;
                    }
                    if (this.Promotion.Type == DiscountType.FixedValue)
                    {
                        return this.Quantity * this.Promotion.Value+ this.CouponDiscount;
                    }
                    else
                    {
                        return this.CouponDiscount;
                    }
                }
                else
                {
                    return this.CouponDiscount;
                }   
            }
            
    }

        public double SubTotal
        {
            // Gross amount before Discount, e.g. Quantity 3 × Price 10 = 30.
            get { return this.Quantity * Price; }
                
        }
        #endregion

        public CategoryViewModel Category { get; set; }

        #region Commands
        public ICommand ViewDetailCommand
        {
            get
            {
                return new RelayCommand(this.ViewDetail);
            }
        }

        /// <summary>
        /// IsFavorite, IsAddedToCart and ProductInCart are all set before IsProductDetailVisible,
        /// so the detail view has current state when it appears.
        /// </summary>
        private async void ViewDetail()
        {
            var mainViewModel = ServiceLocator.Current.GetInstance<MainViewModel>();
            var favorite = await this.localDataService.GetFavorite(this.Id);
            this.IsFavorite = favorite != null;
            // The match is by Id, so the cart entry may be a different object from this one. If
            // several share the Id, only the first is used.
            var productInCart = mainViewModel.ShoppingCart.Products.Where(p => p.Id == this.Id).FirstOrDefault();
            this.IsAddedToCart = productInCart != null;
            mainViewModel.SelectedProduct = this;
            mainViewModel.SelectedProduct.ProductInCart = productInCart;
            mainViewModel.IsProductDetailVisible = true;

        }

        public ICommand AddCommand
        {
            get
            {
                return new RelayCommand(this.Add);
            }
        }

        private void Add()
        {
            var mainViewModel = ServiceLocator.Current.GetInstance<MainViewModel>();
            // Passes this instance itself to the shared cart.
            mainViewModel.ShoppingCart.AddProduct(this);

        }

        public ICommand RemoveCommand
        {
            get
            {
                return new RelayCommand(this.Remove);
            }
        }

        private void Remove()
        {
            var mainViewModel = ServiceLocator.Current.GetInstance<MainViewModel>();
            mainViewModel.ShoppingCart.RemoveProduct(this);

        }

        public ICommand AddFavoriteCommand
        {
            get
            {
                return new RelayCommand(this.AddFavorite);
            }
        }

        /// <summary>
        /// Converts this product with ViewModelHelper and stamps the current address's ZoneId
        /// before storing it locally. IsFavorite becomes true only after the store succeeds. Any
        /// exception, including one from a null CurrentAddress, shows the generic error dialog and
        /// leaves IsFavorite unchanged.
        /// </summary>
        private async void AddFavorite()
        {
            try
            {
                var mainViewModel = ServiceLocator.Current.GetInstance<MainViewModel>();
                var favoriteProduct = ViewModelHelper.GetFavoriteProduct(this);
                favoriteProduct.ZoneId = mainViewModel.CurrentAddress.ZoneId;
                await this.localDataService.AddFavorite(favoriteProduct);
                this.IsFavorite = true;
            }
            catch (Exception ex)
            {
                await this.dialogService.ShowMessage(this.settingsService.GetSetting("UnexpectedErrorMessage"), this.settingsService.GetSetting("ApplicationName"));
            }
        }

        public ICommand RemoveFavoriteCommand
        {
            get
            {
                return new RelayCommand(this.RemoveFavorite);
            }
        }

        private async void RemoveFavorite()
        {
            try
            {
                // IsFavorite is cleared only after removal succeeds; a failure falls through to
                // the error dialog.
                await this.localDataService.RemoveFavorite(this.Id);
                this.IsFavorite = false;
            }
            catch (Exception ex)
            {
                await this.dialogService.ShowMessage(this.settingsService.GetSetting("UnexpectedErrorMessage"), this.settingsService.GetSetting("ApplicationName"));
            }
        }
        #endregion
    }
}
