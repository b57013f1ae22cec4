/*
 * Exercises cart coupon arithmetic and the address and order mapping helpers directly on the
 * running app's model through App.Shop, without the screen. Apply resets the applied flag, sets
 * the code, calls ApplyCoupon and then polls until the cart reports the coupon applied or a dialog
 * shows. The mapping test checks that ViewModelHelper joins address parts with '|' for storage,
 * splits them into display form, sums delivery subtotals and maps ratings by type.
 */
using System.Collections.Generic;
using System.Linq;
using SyraLix.Logic.Helpers;
using SyraLix.Logic.Models;
using SyraLix.Logic.ViewModels;
using SyraLix.Logic.Enumerations;
using SyraLix.Stubs.Droid;
using Xunit;

namespace SyraLix.Tests
{
    /// <summary>The rules the cart, coupons and mappings rest on, in the app as it runs.</summary>
    public class RulesTests
    {
        private static void Apply(string coupon)
        {
            App.Shop(m =>
            {
                // Clearing the flag first keeps the poll below from seeing the previous coupon's
                // result.
                m.ShoppingCart.IsCouponApplied = false;
                m.ShoppingCart.Coupon = coupon;
                m.ShoppingCart.ApplyCoupon();
            });
            // Waits up to 50 × 100 ms = 5 s, and stops early once the coupon is applied or a
            // dialog reports a refusal.
            for (var i = 0; i < 50 && !App.Shop(m => m.ShoppingCart.IsCouponApplied) && AndroidDevice.CurrentDialog == null; i++)
            {
                System.Threading.Thread.Sleep(100);
            }
        }

        [Fact]
        public void CouponDiscountFollowsScopeAndTypeAndAGuestIsToldToSignIn()
        {
            var phone = App.SignedIn();
            phone.Do("tap 6");
            phone.Do("tap 11");
            // A fixed delivery cost of 3000 gives the delivery coupon something to discount.
            App.Shop(m => m.ShoppingCart.SetDeliveryTime(new DeliveryTimeViewModel(), new DeliveryCost { Cost = 3000 }));

            Apply("JUGO20");
            // JUGO20 takes 20% of the juice only: 6900 × 0.2 = 1380. The total is then 6900 + 1500
            // + 3000 − 1380 = 10,020.
            Assert.Equal(6900 * 0.2, App.Shop(m => m.ShoppingCart.Discounts), 3);
            Assert.Equal(6900 + 1500 + 3000 - 1380, App.Shop(m => m.ShoppingCart.Total), 3);

            Apply("DOMICILIO");
            // DOMICILIO takes min(4000, 3000) = 3000, so delivery is free and the product
            // discounts from JUGO20 are gone.
            Assert.Equal(3000, App.Shop(m => m.ShoppingCart.DeliveryDiscount));
            Assert.Equal(0, App.Shop(m => m.ShoppingCart.DeliveryCost));
            Assert.Equal(0, App.Shop(m => m.ShoppingCart.Products.Sum(p => p.CouponDiscount)));

            // Clearing User.Id makes the user a guest, and ApplyCoupon must then ask them to sign
            // in.
            App.Shop(m => m.User.Id = null);
            App.Shop(m => m.ShoppingCart.ApplyCoupon());
            Assert.StartsWith("Apreciado cliente", App.Dialog);
        }

        [Fact]
        public void AddressesAndOrdersAreJoinedAndSplitTheSameWay()
        {
            // A plain start is enough, because the mapping helpers need no signed-in user.
            App.Start();
            App.Shop(m =>
            {
                var form = new AddressViewModel { StreetType = new TypeViewModel { Display = "Carrera" }, StreetNumber = "7", CrossedStreetNumber = "45", DistanceFromCorner = "20", Type = "Oficina" };
                var address = ViewModelHelper.GetAddress(form);
                // The parts are joined with '|' as street type, number, crossed street and
                // distance; Type does not appear in the result.
                Assert.Equal("Carrera|7|45|20", address.MainAddress);

                var list = new System.Collections.ObjectModel.ObservableCollection<AddressViewModel>();
                ViewModelHelper.SetAddresses(list, new List<Address> { address });
                // SetAddresses splits the stored form into the display form "Carrera 7 #45 - 20".
                Assert.Equal("Carrera 7 #45 - 20", list.Single().MainAddress);

                var detail = ViewModelHelper.SetDeliveryDetail(new Delivery
                {
                    Address = address,
                    Employee = new Employee { Name = "Carlos" },
                    Products = new List<DeliveryProduct>
                    {
                        new DeliveryProduct { Subtotal = 3.5, Quantity = 1, Product = new Product { Name = "A" } },
                        new DeliveryProduct { Subtotal = 6.5, Quantity = 2, Product = new Product { Name = "B" } },
                    },
                    Ratings = new List<Rating>
                    {
                        new Rating { Type = RatingType.Products, Value = 5 },
                        new Rating { Type = RatingType.Service, Value = 4 },
                        new Rating { Type = RatingType.Time, Value = 3 },
                    },
                }, new DeliveryViewModel());
                // The subtotals are summed as given, 3.5 + 6.5 = 10, without multiplying by
                // quantity.
                Assert.Equal(10, detail.SubTotal);
                // Each rating is matched by its RatingType, not by its position in the list.
                Assert.Equal((5, 4, 3), (detail.ProductRating, detail.ServiceRating, detail.TimeRating));
                Assert.Equal("Carrera 7 #45 - 20", detail.Address.MainAddress);
                return 0;
            });
        }
    }
}
