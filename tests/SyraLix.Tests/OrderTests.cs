/*
 * Covers ordering from start to finish: delivery slot options, checkout totals, placing an order
 * with coupons, then listing, opening, cancelling and rating orders and reading their
 * notifications. Shared helpers set up a client with a first address (Client, FillAddress, Answer)
 * and place an order (Order, PlaceOrder). MoveOn advances an order's status through App.Admin as
 * staff would, and Api reads the backend with a client-credentials token so tests can check what
 * the server stored, not only the screen. The tests treat Deliveries[0] as the newest order.
 * Client and Order are internal static so HeadTests can reuse them.
 */
using System;
using System.Linq;
using System.Net.Http;
using System.Text.Json;
using System.Threading;
using SyraLix.Device;
using SyraLix.Stubs.Droid;
using Xunit;

namespace SyraLix.Tests
{
    /// <summary>Jobs 13 to 18: delivery options, checkout, placing, listing, cancelling, rating an
    /// order and its notifications.</summary>
    public class OrderTests
    {
        /// <summary>A new client whose first address (zone 1) is given through the first-address screen.</summary>
        internal static Phone Client()
        {
            // App.Registered leaves the new client on the first-address screen.
            var phone = App.Registered(out _);
            FillAddress(phone, "Casa", 4.65, -74.05);
            // Saving the first address raises a dialog, and it must be accepted before the shop
            // appears.
            Answer(phone, "Aceptar");
            // Waits until the screen shows the "<+>" marker, which means the shop is ready for the
            // next command.
            return App.WaitFor(phone, "<+>");
        }

        internal static void FillAddress(Phone phone, string name, double lat, double lng)
        {
            // Formats with the invariant culture so the coordinates always use a decimal point;
            // under a comma-decimal culture 4.65 would become 4,65.
            phone.Do(FormattableString.Invariant($"map {lat} {lng}"));
            phone.Do("type 1 " + name);
            // Fields 3 to 5 hold 10, 20 and 30, which later appear in the order detail as "Calle
            // 10 #20 - 30".
            phone.Do("type 3 10");
            phone.Do("type 4 20");
            phone.Do("type 5 30");
            phone.Do("type 6 Parque");
            phone.Do("type 7 Apto");
            phone.Do("type 8 3001234567");
            phone.Do("type 9 Cliente");
            phone.Do("tap Aceptar");
        }

        /// <summary>Waits for the app's dialog (it may show just after the device settles), answers
        /// it and returns its message.</summary>
        internal static string Answer(Phone phone, string button)
        {
            // App.Dialog must be read before answering, because answering closes the dialog.
            var message = App.Dialog;
            phone.Do("answer " + button);
            return message;
        }

        /// <summary>Orders one orange juice in the first slot; the confirmation shows.</summary>
        internal static void Order(Phone phone)
        {
            phone.Do("tap 6");
            phone.Do("tap Carrito");
            phone.Do("tap Continuar");
            // The slot list appears only after Continuar, so the test waits for the Elegir marker
            // before tapping. A plain "tap Elegir" then picks the first slot.
            App.WaitFor(phone, "<Elegir>");
            phone.Do("tap Elegir");
            phone.Do("tap \"Hacer pedido\"");
        }

        /// <summary>Orders, waits out the confirmation and opens "Mis pedidos"; returns the
        /// order's id.</summary>
        internal static string PlaceOrder(Phone phone)
        {
            Order(phone);
            // The confirmation page returns to the shop after the wait, and only then is the menu
            // opened.
            phone.Do("wait 6");
            phone.Do("menu");
            phone.Do("tap \"Mis pedidos\"");
            App.WaitFor(phone, "<Ver>");
            // The newest order is at index 0 once the "Ver" buttons of Mis pedidos are shown.
            return App.Shop(m => m.Deliveries[0].Id);
        }

        /// <summary>Moves the newest order on as the staff would, by the number the app shows.</summary>
        static void MoveOn(int status) =>
            App.Admin($"deliveries/{App.Shop(m => m.Deliveries[0].DeliverySecondaryId)}/status/{status}");

        static void OpenOrder(Phone phone)
        {
            phone.Do("tap Ver");
            // Waits until the detail tab marker is shown, so that later taps hit the opened order.
            App.WaitFor(phone, "*Detalle*");
        }

        /// <summary>Reads the backend as the app does, with a token of the app's client.</summary>
        internal static JsonElement Api(string path)
        {
            // The token request uses the client_credentials grant with the app's client id and
            // secret, sent as a form body.
            var form = new FormUrlEncodedContent(new[] { KeyValuePair("grant_type", "client_credentials"),
                KeyValuePair("client_id", "syralix-app"), KeyValuePair("client_secret", "sx-local-secret-7Q2") });
            var token = JsonDocument.Parse(App.Http.PostAsync("token", form).Result.Content.ReadAsStringAsync().Result).RootElement;
            var request = new HttpRequestMessage(HttpMethod.Get, path);
            // The header is added without validation so the lowercase "bearer" scheme is sent
            // exactly as written.
            request.Headers.TryAddWithoutValidation("Authorization", "bearer " + token.GetProperty("access_token").GetString());
            return JsonDocument.Parse(App.Http.SendAsync(request).Result.Content.ReadAsStringAsync().Result).RootElement;
        }

        /// <summary>
        /// Shortens the form pair construction used by Api.
        /// </summary>
        static System.Collections.Generic.KeyValuePair<string, string> KeyValuePair(string k, string v) => new(k, v);

        [Fact]
        public void DeliveryOptionsListSlotsAndTheChosenOneGoesToCheckout()
        {
            var phone = App.SignedIn();
            phone.Do("tap 6");
            phone.Do("tap Carrito");
            phone.Do("tap Continuar");
            App.WaitFor(phone, "<Elegir>");

            var options = phone.Screen();
            var slots = App.Shop(m => m.DeliveryTimes.ToList());
            Assert.NotEmpty(slots);
            // Each slot must be listed as name, start as dd/MM/yyyy HH:mm, and cost grouped with
            // #,0, the same grouped form as 69,000.
            Assert.All(slots, s => Assert.Contains($"{s.Name} · {s.StartingDateTime:dd/MM/yyyy HH:mm} · $ {s.Cost.Cost:#,0}", options));

            phone.Do("tap Elegir");
            var when = App.Shop(m => m.ShoppingCart.DeliveryDateTime);
            // Choosing the first slot must set the cart's delivery time to that slot's start.
            Assert.Equal(slots[0].StartingDateTime, when);
            var checkout = phone.Screen();
            Assert.Contains("Confirmar pedido", checkout);
            Assert.Contains("Jugo de naranja", checkout);
            Assert.Contains($"Domicilio: $ {slots[0].Cost.Cost:#,0}", checkout);
            // The checkout total is one juice plus the slot cost, 6900 + cost.
            Assert.Contains($"Total: $ {6900 + slots[0].Cost.Cost:#,0}", checkout);
        }

        [Fact]
        public void PlacingTheOrderPostsItEmptiesTheCartConfirmsAndReturnsToTheShop()
        {
            var phone = Client();
            phone.Do("tap 6");
            phone.Do("tap Carrito");
            // The coupon field is addressed by its label instead of by a number.
            phone.Do("type Cupón BIENVENIDA");
            phone.Do("tap Aplicar");
            phone.Do("tap Continuar");
            App.WaitFor(phone, "<Elegir>");
            phone.Do("tap Elegir");
            phone.Do("tap \"Hacer pedido\"");

            Assert.Contains("Pedido confirmado", phone.Screen());
            // Placing the order empties the cart.
            Assert.Equal(0, App.Shop(m => m.ShoppingCart.ProductsQuantity));
            var clientId = App.Shop(m => m.User.Id);
            var addressId = App.Shop(m => m.CurrentAddress.Id);
            // The server lists the client's orders newest first, so index 0 is the order just
            // placed.
            var order = Api($"api/clients/{clientId}/deliveries")[0];
            var detail = Api("api/deliveries/" + order.GetProperty("id").GetString());
            // The server must have stored the coupon, the client's current address and one product
            // line.
            Assert.Equal("BIENVENIDA", detail.GetProperty("coupon").GetString());
            Assert.Equal(addressId, detail.GetProperty("addressId").GetString());
            Assert.Equal(1, detail.GetProperty("products").GetArrayLength());

            phone.Do("wait 6");
            Assert.Contains("Categorías", phone.Screen());
        }

        [Fact]
        public void ADeliveryCouponAppliedInTheCartIsWorkedOutAgainstTheSlotChosenAfterIt()
        {
            var phone = Client();
            phone.Do("tap 6");
            phone.Do("tap Carrito");
            phone.Do("type Cupón DOMICILIO");
            phone.Do("tap Aplicar");
            phone.Do("tap Continuar");
            App.WaitFor(phone, "<Elegir>");
            // The last Elegir number belongs to the last slot, which DeliveryTimes.Last() also
            // names below.
            phone.Do("tap " + App.Numbers(phone.Screen(), "<Elegir>").Last()); // the cheapest slot free
            var cost = App.Shop(m => m.DeliveryTimes.Last().Cost.Cost);
            var discount = Math.Min(4000, cost); // DOMICILIO: $ 4,000 off, capped at the slot's cost
            Assert.Contains($"Descuentos: $ {discount:#,0}", phone.Screen());
            // For example, a 3000 slot gives a 3000 discount and Domicilio $ 0, while a 5000 slot
            // gives 4000 off and leaves 1000.
            Assert.Contains($"Domicilio: $ {cost - discount:#,0}", phone.Screen());

            phone.Do("tap \"Hacer pedido\"");
            var order = Api($"api/clients/{App.Shop(m => m.User.Id)}/deliveries")[0];
            // The stored order must carry the same discount and the reduced delivery cost that the
            // checkout showed.
            Assert.Equal(discount, order.GetProperty("totalDiscounts").GetDouble());
            Assert.Equal(cost - discount, order.GetProperty("deliveryCost").GetDouble());
            // Lets the confirmation page return to the shop before the test ends.
            phone.Do("wait 6");
        }

        [Fact]
        public void OrdersListTheClientsOrdersAndOneOpensWithItsTabs()
        {
            var phone = Client();
            PlaceOrder(phone);
            // DeliverySecondaryId is the number shown in the list as "Pedido N".
            var number = App.Shop(m => m.Deliveries[0].DeliverySecondaryId);
            Assert.Contains("Pedido " + number, phone.Screen());

            OpenOrder(phone);
            var detail = phone.Screen();
            Assert.Contains("Detalle", detail);
            Assert.Contains("Producto", detail);
            Assert.Contains("Notificaciones", detail);
            Assert.Contains("Calificar", detail);
            Assert.Contains(number, detail);
            Assert.Contains("Calle 10 #20 - 30", detail);
            Assert.Contains("PENDIENTE", detail);
            // 01/01/0001 is a default DateTime, so its absence shows the order date was filled in.
            Assert.DoesNotContain("01/01/0001", detail); // when it was placed
            phone.Do("tap Producto");
            Assert.Contains("Jugo de naranja", phone.Screen());
        }

        [Fact]
        public void CancellingAPendingOrderCancelsItOnTheServerAndItLeavesTheList()
        {
            var phone = Client();
            var id = PlaceOrder(phone);
            OpenOrder(phone);

            phone.Do("tap Cancelar");
            // Cancelling asks for confirmation, and answering Sí sends the cancel.
            Answer(phone, "Sí");

            // A cancelled order must read status 3 on the server.
            Assert.Equal(3, Api("api/deliveries/" + id).GetProperty("status").GetInt32());
            var list = phone.Screen();
            Assert.Contains("Mis pedidos", list);
            // The only order has left the list, so no "Pedido" entry remains.
            Assert.DoesNotContain("Pedido", list);
        }

        [Fact]
        public void ADeliveredOrderIsRatedAndItsThreeRatingsAreStored()
        {
            var phone = Client();
            var id = PlaceOrder(phone);
            // Status 4 marks the order delivered, which is what allows rating.
            MoveOn(4);
            OpenOrder(phone);
            phone.Do("tap Calificar");

            // The rating page's three entry fields are found by their numbers on the screen, in
            // order.
            var entries = App.Numbers(phone.Screen(), "entry");
            phone.Do($"type {entries[0]} 5");
            phone.Do($"type {entries[1]} 4");
            phone.Do($"type {entries[2]} 3");
            phone.Do("tap \"Calificar Pedido\"");

            // The ratings are sorted before comparing, so the order the server returns them in
            // doesn't matter.
            var ratings = Api("api/deliveries/" + id).GetProperty("ratings").EnumerateArray()
                .Select(r => r.GetProperty("value").GetInt32()).OrderBy(v => v);
            Assert.Equal(new[] { 3, 4, 5 }, ratings);
        }

        [Fact]
        public void ACommentOnTheOrderIsWrittenToTheShopsAddressWithNothingOpenedBefore()
        {
            var phone = Client();
            PlaceOrder(phone);
            OpenOrder(phone);
            phone.Do("tap Calificar");
            var seen = AndroidDevice.ExternalIntents.Count;
            phone.Do("tap \"Añadir Comentario\"");
            // Polls for up to 50 × 100 ms = 5 s until a new external intent is recorded.
            for (var i = 0; i < 50 && AndroidDevice.ExternalIntents.Count == seen; i++)
            {
                Thread.Sleep(100);
            }

            // The most recent intent must be addressed to the shop's service email.
            Assert.Contains("servicio@syralix.example", AndroidDevice.ExternalIntents.Last().ToString());
        }

        [Fact]
        public void OrderNotificationsShowNewestFirst()
        {
            var phone = Client();
            PlaceOrder(phone);
            MoveOn(2);
            // Keeps the two status changes apart in time so that newest-first order between their
            // notifications is determinate.
            Thread.Sleep(20);
            MoveOn(4);
            OpenOrder(phone);
            phone.Do("tap Notificaciones");
            // Actualizar reloads the notifications after both status changes.
            phone.Do("tap Actualizar");

            var screen = phone.Screen();
            var delivered = screen.IndexOf("fue entregado", StringComparison.Ordinal);
            var onItsWay = screen.IndexOf("va en camino", StringComparison.Ordinal);
            // The delivered notice must appear before the on-its-way notice in the screen text;
            // the screen is passed as the failure message.
            Assert.True(delivered > 0 && onItsWay > delivered, screen);
        }

        /// <summary>Cancel is offered only for a pending order, rating only for a delivered one.</summary>
        [Fact]
        public void AnOrderOnItsWayCanBeNeitherCancelledNorRated()
        {
            var phone = Client();
            PlaceOrder(phone);
            MoveOn(2);
            OpenOrder(phone);

            // Screen() lists toolbar items after "toolbar:", so finding none shows that no cancel
            // action is offered on a status 2 order.
            Assert.DoesNotContain("toolbar:", phone.Screen());
            phone.Do("tap Calificar");
            var rating = phone.Screen();
            Assert.Contains("Tu pedido debe ser entregado para poder calificarlo.", rating);
            // The rating tab shows the must-be-delivered message and no submit button.
            Assert.DoesNotContain("Calificar Pedido", rating);
        }
    }
}
