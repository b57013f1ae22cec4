/*
 * Keeps the shopping cart: copies of products with their quantities, plus the coupon discounts,
 * delivery cost and totals computed from them. The add and remove methods change a product's
 * quantity in the cart. Refresh then copies the cart entry and its in-cart flag into the main view
 * model's favorites and catalog lists, and raises change notices for the totals. ApplyCoupon asks
 * the API for a coupon, clears any earlier discounts, and applies the new one to products,
 * delivery or order value. SetDeliveryTime stores the chosen slot's cost and reapplies a delivery
 * coupon, because that discount depends on the cost.
 */
using GalaSoft.MvvmLight.Command;
using SyraLix.Logic.Contracts;
using SyraLix.Logic.Helpers;
using SyraLix.Logic.Models;
using SyraLix.Logic.Models.Responses;
using CommonServiceLocator;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net;
using System.Net.Http;
using SyraLix.Logic.Enumerations;
using System.Windows.Input;
namespace SyraLix.Logic.ViewModels
{
    public class ShoppingCartViewModel : GalaSoft.MvvmLight.ViewModelBase
    {
        #region Services
        private INavigationService navigationService;
        private IDialogService dialogService;
        private IProgressDialogService progressDialogService;
        private ISettingsService settingsService;
        private IApiService apiService;
        #endregion

        #region Attributes
        bool isCouponApplied;
        private string coupon;
        /// <summary>
        /// Raw delivery cost of the chosen slot, before any discount. It is zero until
        /// SetDeliveryTime runs, and Clear sets it back to zero.
        /// </summary>
        double deliveryCost;
        double deliveryDiscount;
        double orderValueDiscount;
        /// <summary>
        /// The coupon applied last, so that a delivery discount follows the slot chosen after it.
        /// </summary>
        Promotion appliedCoupon;
        #endregion
        #region Properties

        /// <summary>
        /// Holds the cart's own copies of products, not the catalog instances. The catalog items
        /// point to these copies through ProductInCart.
        /// </summary>
        public ObservableCollection<ProductViewModel> Products
        {
            get;
            set;
        }

        public DateTime DeliveryDateTime { get; internal set; }

        public DateTime CheckoutDateTime { get; internal set; }

        public int EffortPoints { get; internal set; }

        public bool IsCouponApplied
        {
            get { return this.isCouponApplied; }
            set { Set(ref this.isCouponApplied, value); }
        }
        public string Coupon
        {
            get { return this.coupon; }
            set { Set(ref this.coupon, value); }
        }

        public int ProductsQuantity
        {
            // Computed on each read and not stored, so callers must raise "ProductsQuantity" after
            // they change a quantity, as Refresh does.
            get { return this.Products.Sum(p => p.Quantity); }
        }
        public double SubTotal
        {
            get { return this.Products.Sum(p => p.SubTotal); }
        }
        public double DeliveryCost
        {
            // Discounts are kept as positive amounts, so the delivery discount is taken off the raw
            // cost.
            get { return this.deliveryCost - this.DeliveryDiscount; }
        }

        public double DeliveryDiscount
        {
            get
            {
                return this.deliveryDiscount;
            }
            set
            {
                Set(ref this.deliveryDiscount, value);
                // DeliveryCost is derived from this value, so it gets its own change notice.
                RaisePropertyChanged("DeliveryCost");
            }
        }

        public double OrderValueDiscount
        {
            get
            {
                return this.orderValueDiscount;
            }
            set
            {
                Set(ref this.orderValueDiscount, value);
                RaisePropertyChanged("DeliveryCost");
            }
        }

        public double Discounts
        {
            // Sum of product discounts, delivery discount and order-value discount, as a positive
            // amount that Total subtracts.
            get { return this.Products.Sum(p => p.Discount) + this.DeliveryDiscount + this.OrderValueDiscount; }
        }
        public double Total
        {
            get
            {
                // An empty cart totals 0 even when a delivery cost is set.
                if (this.SubTotal != 0)
                {
                    // Both branches give the same result when Discounts is zero. For example,
                    // SubTotal 100, deliveryCost 8, product discounts 5 and delivery discount 4
                    // give 100 + 8 - 9 = 99.
                    if (Discounts != 0)
                    {
                        // Uses the raw deliveryCost field, not DeliveryCost, so DeliveryDiscount
                        // is taken off only once through Discounts.
                        return this.SubTotal + this.deliveryCost - this.Discounts;
                    }
                    else
                    {
                        return this.SubTotal + this.deliveryCost;
                    }
                }
                else
                {
                    return 0;
                }
            }
        }
        #endregion
        #region Constructors
        public ShoppingCartViewModel()
        {
            //Inicializar servicios
            this.navigationService = ServiceLocator.Current.GetInstance<INavigationService>();
            this.dialogService = ServiceLocator.Current.GetInstance<IDialogService>();
            this.progressDialogService = ServiceLocator.Current.GetInstance<IProgressDialogService>();
            this.settingsService = ServiceLocator.Current.GetInstance<ISettingsService>();
            this.apiService = ServiceLocator.Current.GetInstance<IApiService>();

            //Inicializar propiedades
            this.Products = new ObservableCollection<ProductViewModel>();
        }

        #endregion
        /// <summary>
        /// Refresh(productId) does not change Products, so iterating the collection while calling
        /// it is allowed.
        /// </summary>
        public void Refresh()
        {
            foreach (var p in this.Products)
            {
                Refresh(p.Id);
            }
        }
        /// <summary>
        /// Finds the cart copy for productId, or null if the product is no longer in the cart. It
        /// sets that copy and the matching IsAddedToCart on every entry with this id in the
        /// favorites and in the three catalog lists, so every list shows the same cart state.
        /// </summary>
        public void Refresh(string productId)
        {
            var mainViewModel = ServiceLocator.Current.GetInstance<MainViewModel>();
            var productInCart = this.Products.Where(p => p.Id == productId).FirstOrDefault();
            var favoriteProducts = mainViewModel.Favorites.Where(f => f.ProductId == productId);
            foreach (var favorite in favoriteProducts)
            {
                favorite.ProductInCart = productInCart;
                if (productInCart == null)
                    favorite.IsAddedToCart = false;
                else
                    favorite.IsAddedToCart = true;
            }

            var productCategoriesCatalog = mainViewModel.CategoriesCatalog.Where(p => p.Id == productId);
            foreach (var catalogProduct in productCategoriesCatalog)
            {
                catalogProduct.ProductInCart = productInCart;
                if (productInCart == null)
                    catalogProduct.IsAddedToCart = false;
                else
                    catalogProduct.IsAddedToCart = true;
            }

            var productSubCategories = mainViewModel.SubcategoriesCatalog.Where(p => p.Id == productId);
            foreach (var catalogProduct in productSubCategories)
            {
                catalogProduct.ProductInCart = productInCart;
                if (productInCart == null)
                    catalogProduct.IsAddedToCart = false;
                else
                    catalogProduct.IsAddedToCart = true;
            }

            var productSubCategory = mainViewModel.SubcategoryCatalog.Where(p => p.Id == productId);
            foreach (var catalogProduct in productSubCategory)
            {
                catalogProduct.ProductInCart = productInCart;
                if (productInCart == null)
                    catalogProduct.IsAddedToCart = false;
                else
                    catalogProduct.IsAddedToCart = true;
            }

            // The totals are computed properties, so bindings only update through these notices.
            this.RaisePropertyChanged("ProductsQuantity");
            this.RaisePropertyChanged("Discounts");
            this.RaisePropertyChanged("SubTotal");
            this.RaisePropertyChanged("Total");
        }

        /// <summary>
        /// One more unit of a favourite that is already in the cart; FavoriteProductViewModel.Add
        /// brings one that is not.
        /// </summary>
        public void AddFavoriteProduct(string productId)
        {
            var product = this.Products.Where(p => p.Id.Equals(productId))
                    .FirstOrDefault();
            if (product != null)
            {
                this.AddProduct(product);
            }

            this.Refresh(productId);
        }
        public void AddProduct(ProductViewModel product)
        {
            // The caller's instance is flagged even when the quantity limit stops the increment.
            product.IsAddedToCart = true;
            var cartProduct = this.Products.Where(p => p.Id.Equals(product.Id))
                    .FirstOrDefault();
            if (cartProduct == null)
            {
                // The first add stores a clone, so later quantity changes affect the cart entry
                // and not the catalog item. The catalog item is linked to the clone through
                // ProductInCart.
                cartProduct = ViewModelHelper.Clone(product);
                cartProduct.IsAddedToCart = true;
                product.ProductInCart = cartProduct;
                this.Products.Add(cartProduct);
            }
            var productLimit = Convert.ToInt32(settingsService.GetSetting("ProductLimit"));
            // Stops at the ProductLimit setting. For example, with a limit of 5 and a quantity of
            // 5, the quantity stays 5.
            if (cartProduct.Quantity < productLimit)
            {
                cartProduct.Quantity++;
            }
            this.Refresh(product.Id);
        }

        public void Clear()
        {
            // RemoveProduct takes off only one unit per call, so Products[0] stays in place until
            // its quantity reaches zero. A line with quantity 3 takes three passes before the next
            // line becomes Products[0].
            while (this.Products.Count > 0)
            {
                RemoveProduct(this.Products[0]);
            }
            this.DeliveryDiscount = 0;
            this.OrderValueDiscount = 0;
            // Resetting IsCouponApplied also stops SetDeliveryTime from reapplying the old coupon
            // kept in appliedCoupon.
            this.Coupon = string.Empty;
            this.IsCouponApplied = false;
            this.deliveryCost = 0;
        }

        /// <summary>
        /// Unlike RemoveProduct, this leaves the product detail view and the caller's flag alone.
        /// Refresh then sets the in-cart state of the favorites and catalogs from what remains in
        /// the cart.
        /// </summary>
        public void RemoveFavoriteProduct(string productId)
        {
            var product = this.Products.Where(p => p.Id.Equals(productId))
                .FirstOrDefault();
            if (product != null)
            {
                product.Quantity--;
                if (product.Quantity <= 0)
                {
                    this.Products.Remove(product);
                }
                this.Refresh(productId);
            }
        }

        /// <summary>
        /// Matches by id, so the caller may pass either the cart copy or a catalog instance.
        /// </summary>
        public void RemoveProduct(ProductViewModel product)
        {
            //Remueve producto del carrito de compras
            var cartProduct = this.Products.Where(p => p.Id.Equals(product.Id))
                .FirstOrDefault();
            if (cartProduct != null)
            {
                cartProduct.Quantity--;
                if (cartProduct.Quantity <= 0)
                {
                    var mainViewModel = ServiceLocator.Current.GetInstance<MainViewModel>();
                    // Once the product has left the cart, its detail view is hidden.
                    mainViewModel.IsProductDetailVisible = false;
                    product.IsAddedToCart = false;
                    this.Products.Remove(cartProduct);
                }

                this.Refresh(product.Id);
            }
        }


        public ICommand ApplyCouponCommand
        {
            // Each read creates a new RelayCommand bound to ApplyCoupon.
            get { return new RelayCommand(ApplyCoupon); }
        }

        /// <summary>
        /// Only a signed-in client may use a coupon. The coupon's discount goes to the products it
        /// names, to the delivery cost or to the order value, by its scope; a percentage type
        /// takes Value percent, a fixed type takes Value (per unit, for products).
        /// </summary>
        public async void ApplyCoupon()
        {
            //Debe estar autenticado el cliente para enviar el cupón
            var mainViewModel = ServiceLocator.Current.GetInstance<MainViewModel>();
            // A guest has an empty user id; in that case the method shows the sign-in notice and
            // makes no API call.
            if (string.IsNullOrEmpty(mainViewModel.User.Id))
            {
                await this.dialogService.ShowMessage("Apreciado cliente, debe estar autenticado para poder aplicar el cupón. Por favor, inicie sesión para poder continuar.", "Invitado");
                return;
            }

            this.progressDialogService.Show();
            PromotionResponse response = await this.apiService.GetCoupon(this.Coupon);
            // The progress dialog closes before the status is checked, so it does not stay open
            // behind an error message.
            this.progressDialogService.Hide();

            if (!response.HttpResponse.IsSuccessStatusCode)
            {
                // A 404 means the coupon does not exist and shows the configured message. Other
                // failures show the text that MessageHelper builds from the response.
                await this.dialogService.ShowMessage(
                    response.HttpResponse.StatusCode == HttpStatusCode.NotFound ? this.settingsService.GetSetting("CouponNotExistsMessage") : await MessageHelper.GetMessage(response.HttpResponse),
                    this.settingsService.GetSetting("ApplicationName"));
                return;
            }

            //La promoción existe
            //Si no hay productos promocionados entonces este debe estar en cero
            this.RemoveCoupon();

            var promotion = response.Coupon;
            // Kept so that SetDeliveryTime can recompute a delivery discount when the slot
            // changes.
            this.appliedCoupon = promotion;
            var isPercentage = promotion.Type == DiscountType.Percentage;
            switch (promotion.Scope)
            {
                case DiscountScope.Product:
                    foreach (var product in this.Products.Where(p => p.Id == promotion.Reference))
                    {
                        // For example, 10 percent on a line with SubTotal 50 gives 5, and a fixed
                        // Value of 2 on a quantity of 3 gives 6.
                        product.CouponDiscount = isPercentage ? product.SubTotal * promotion.Value / 100 : product.Quantity * promotion.Value;
                    }
                    break;
                case DiscountScope.Delivery:
                    // If no slot has been chosen yet, deliveryCost is 0, so this gives 0 until
                    // SetDeliveryTime applies it again.
                    this.ApplyDeliveryDiscount();
                    break;
                case DiscountScope.OrderValue:
                    // A percentage takes a share of the current SubTotal (10 percent of 80 gives
                    // 8). A fixed type takes Value as it is.
                    this.OrderValueDiscount = isPercentage ? this.SubTotal * promotion.Value / 100 : promotion.Value;
                    break;
            }

            this.RaisePropertyChanged("ProductsQuantity");
            this.RaisePropertyChanged("Discounts");
            this.RaisePropertyChanged("SubTotal");
            this.RaisePropertyChanged("Total");
            // Set last, after all discounts are in place.
            this.IsCouponApplied = true;
        }

        internal void SetDeliveryTime(DeliveryTimeViewModel deliveryTime, DeliveryCost deliveryCost)
        {
            this.CheckoutDateTime = DateTime.Now;
            this.DeliveryDateTime = deliveryTime.StartingDateTime;
            this.EffortPoints = deliveryCost.EffortPoints;
            // The raw cost must be stored before ApplyDeliveryDiscount runs, because the discount
            // is computed from it.
            this.deliveryCost = deliveryCost.Cost;
            if (this.IsCouponApplied && this.appliedCoupon.Scope == DiscountScope.Delivery)
            {
                this.ApplyDeliveryDiscount();
            }

            // DeliveryCost, Discounts and Total all depend on deliveryCost, which is a plain field
            // with no notice of its own.
            this.RaisePropertyChanged("DeliveryCost");
            this.RaisePropertyChanged("Discounts");
            this.RaisePropertyChanged("Total");
        }

        /// <summary>
        /// Capped at the current delivery cost, so delivery cannot go below free.
        /// </summary>
        private void ApplyDeliveryDiscount()
        {
            var isPercentage = this.appliedCoupon.Type == DiscountType.Percentage;
            // For example, with a cost of 8, 50 percent gives 4. A fixed Value of 10 gives Min(10,
            // 8) = 8, which makes delivery free.
            this.DeliveryDiscount = Math.Min(isPercentage ? this.deliveryCost * this.appliedCoupon.Value / 100 : this.appliedCoupon.Value, this.deliveryCost);
        }

        public ICommand RemoveCouponCommand
        {
            // Each read creates a new RelayCommand bound to RemoveCoupon.
            get { return new RelayCommand(RemoveCoupon); }
        }


        /// <summary>
        /// Also called at the start of ApplyCoupon. It clears the delivery, order-value and
        /// per-product coupon discounts, but leaves appliedCoupon and the Coupon text in place.
        /// </summary>
        public void RemoveCoupon()
        {
            //Debe retirar las promociones también
            this.DeliveryDiscount = 0;
            this.OrderValueDiscount = 0;

            foreach (var product in this.Products)
            {
                product.CouponDiscount = 0;
            }
            this.RaisePropertyChanged("ProductsQuantity");
            this.RaisePropertyChanged("Discounts");
            this.RaisePropertyChanged("SubTotal");
            this.RaisePropertyChanged("Total");
            this.IsCouponApplied = false;
        }
    }
}
