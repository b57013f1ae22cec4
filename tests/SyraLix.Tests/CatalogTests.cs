/*
 * Drives a signed-in phone through catalogue browsing, search, product detail, cart, coupon and
 * favourites, checking both the screen text and the shop model read through App.Shop. Each test
 * issues text commands such as "tap 6" or "type 2 leche", which address controls by the numbers
 * the screen shows, then asserts on Screen() strings. The cart test starts a second Phone on the
 * same HOME directory to show the cart is persisted. The favourites test seeds a favourite
 * straight into ILocalDataService, resolved from ServiceLocator, because the catalogue doesn't
 * offer that product.
 */
using System.Linq;
using CommonServiceLocator;
using SyraLix.Logic.Contracts;
using SyraLix.Logic.Models;
using Xunit;

namespace SyraLix.Tests
{
    /// <summary>Jobs 7 to 12: catalogue, search, product detail, cart, coupon, favourites.</summary>
    public class CatalogTests
    {
        [Fact]
        public void CatalogueShowsTheZonesProductsByCategoryDownToASubcategory()
        {
            var phone = App.SignedIn();
            var screen = phone.Screen();
            Assert.Contains("-- Bebidas", screen);
            Assert.Contains("Jugo de naranja", screen);
            // Lulo is the product the favourites test reports as not sold in this location, so its
            // absence shows the catalogue is filtered by the client's zone.
            Assert.DoesNotContain("Lulo", screen);
            // The top level of the catalogue may hold only parent categories; subcategories appear
            // only after a parent is tapped.
            Assert.True(App.Shop(m => m.CategoriesCatalog.All(p => p.Category.IsParent)));

            // App.Next reads the control number from the current screen text relative to the
            // heading, so the test doesn't depend on a fixed position.
            phone.Do("tap " + App.Next(phone.Screen(), "-- Bebidas"));
            Assert.Contains("== Subcategorías ==", phone.Screen());
            Assert.Contains("-- Jugos", phone.Screen());

            phone.Do("tap " + App.Next(phone.Screen(), "-- Jugos"));
            Assert.Contains("Jugo de naranja", phone.Screen());
            // After opening a subcategory, every product in SubcategoryCatalog must belong to it.
            Assert.True(App.Shop(m => m.SubcategoryCatalog.All(p => p.Category.Name == "Jugos")));
        }

        [Fact]
        public void SearchUsesThePagesContextAndKeepsTheCataloguesProducts()
        {
            var phone = App.SignedIn();
            // Field 2 is the search box that the Buscar button submits.
            phone.Do("type 2 leche");
            phone.Do("tap Buscar");

            Assert.Contains("Leche entera", phone.Screen());
            Assert.DoesNotContain("Jugo de naranja", phone.Screen());
            // Each search result must be an object already held in CategoriesCatalog, so search
            // never brings in products from outside the zone's catalogue.
            Assert.True(App.Shop(m => m.SearchResult.All(p => m.CategoriesCatalog.Contains(p))));
        }

        [Fact]
        public void ProductDetailShowsFavouriteAndCartStateAndCloses()
        {
            var phone = App.SignedIn();
            // Control 6 adds orange juice to the cart and control 8 opens its detail, which then
            // reports the quantity already in the cart.
            phone.Do("tap 6");
            phone.Do("tap 8");

            Assert.Contains("En el carrito: 1", phone.Screen());
            Assert.Equal("Jugo de naranja", App.Shop(m => m.IsProductDetailVisible ? m.SelectedProduct.Name : null));

            phone.Do("tap Cerrar");
            Assert.False(App.Shop(m => m.IsProductDetailVisible));
        }

        [Fact]
        public void CartKeepsQuantitiesUpToTheLimitSumsAndSurvivesARestart()
        {
            var phone = App.SignedIn();
            // Eleven taps are one more than the limit, and the quantity must stay at 10.
            for (var i = 0; i < 11; i++)
            {
                phone.Do("tap 6");
            }

            // Control 11 adds water; before it is removed the total is 10 × 6900 + 1500 = 70,500.
            phone.Do("tap 11");
            Assert.Equal(10, App.Shop(m => m.ShoppingCart.Products.Single(p => p.Name == "Jugo de naranja").Quantity));
            Assert.Equal(10 * 6900 + 1500, App.Shop(m => m.ShoppingCart.Total));

            // Control 12 removes the water again, which leaves 10 × 6900 = 69,000 for the restart
            // check.
            phone.Do("tap 12");
            Assert.DoesNotContain(App.Shop(m => m.ShoppingCart.Products.Select(p => p.Name).ToList()), n => n == "Agua sin gas");

            // A fresh phone on the same HOME reloads the stored cart, so the quantity and total
            // must match the ones saved before.
            phone = SyraLix.Device.Phone.Start(System.Environment.GetEnvironmentVariable("HOME"));
            phone.Do("tap Carrito");
            Assert.Contains("Cantidad: 10", phone.Screen());
            Assert.Contains("Total: $ 69,000", phone.Screen());
        }

        [Fact]
        public void CouponIsCheckedAppliedByItsScopeAndRemoved()
        {
            var phone = App.SignedIn();
            // Two juices give 13,800. BIENVENIDA then takes 10%, which is 1,380, leaving 12,420.
            phone.Do("tap 6");
            phone.Do("tap 6");
            phone.Do("tap Carrito");
            phone.Do("type 4 NOEXISTE");
            phone.Do("tap Aplicar");
            Assert.Equal("El cupón no existe o ya no está vigente.", App.Dialog);
            phone.Do("answer ok");

            phone.Do("type 4 BIENVENIDA");
            phone.Do("tap Aplicar");
            Assert.Contains("Descuentos: $ 1,380", phone.Screen());
            Assert.Contains("Total: $ 12,420", phone.Screen());

            // On the cart screen control 6 takes the coupon off: the discount returns to 0 and the
            // total to 2 × 6900.
            phone.Do("tap 6");
            Assert.Contains("Descuentos: $ 0", phone.Screen());
            Assert.Contains("Total: $ 13,800", phone.Screen());
        }

        [Fact]
        public void FavouritesAreStoredListedAddedToTheCartWhenSoldInTheZoneAndRemovedAfterConfirmation()
        {
            var phone = App.SignedIn();
            // Control 9 marks the juice as a favourite.
            phone.Do("tap 9");
            // Lulo is written directly to local storage because the zone's catalogue has no
            // control for it.
            UiThreadAddFavorite(new FavoriteProduct { ProductId = "104", Name = "Lulo", Units = "1 kg" });
            phone.Do("menu");
            phone.Do("tap Favoritos");
            Assert.Contains("Jugo de naranja", phone.Screen());

            // Control 2 on the favourites list adds the juice to the cart.
            phone.Do("tap 2");
            Assert.Equal(1, App.Shop(m => m.ShoppingCart.ProductsQuantity));
            // Adding Lulo must be refused with a dialog because it isn't sold in this location.
            phone.Do("tap " + App.Next(phone.Screen(), "Lulo"));
            Assert.Equal("Este producto no está disponible en tu ubicación.", App.Dialog);
            phone.Do("answer ok");

            // Control 4 asks before removing the juice; answering Sí removes it from both the list
            // and storage.
            phone.Do("tap 4");
            phone.Do("answer Sí");
            Assert.DoesNotContain("Jugo de naranja", phone.Screen());
            Assert.DoesNotContain(Favorites(), f => f.Name == "Jugo de naranja");
        }

        /// <summary>
        /// Blocks the test until the favourite has been stored, so the favourites page reads it
        /// when it opens.
        /// </summary>
        private static void UiThreadAddFavorite(FavoriteProduct product) =>
            ServiceLocator.Current.GetInstance<ILocalDataService>().AddFavorite(product).Wait();

        /// <summary>
        /// Reads the stored favourites synchronously so the test can assert on what was actually
        /// persisted.
        /// </summary>
        private static System.Collections.Generic.List<FavoriteProduct> Favorites() =>
            ServiceLocator.Current.GetInstance<ILocalDataService>().GetFavorites().Result;
    }
}
