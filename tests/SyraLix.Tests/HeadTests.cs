/*
 * Checks the Android head's own behaviour: push registration tags, pushed messages turned into
 * notifications, the custom map, picker and list-cell renderers, and the back key on the order
 * confirmation page. Tests read what AndroidDevice records (notifications, key presses) and what
 * Xamarin.Forms' Platform exposes (visible renderers, pages and list rows). Client and Order are
 * reused from OrderTests through the static import.
 */
using System.Linq;
using SyraLix.Cross.Controls;
using SyraLix.Cross.Droid.Controls;
using SyraLix.Stubs.Droid;
using Xunit;
using Keycode = Android.Views.Keycode;
using XPlatform = Xamarin.Forms.Platform.Android.Platform;
using static SyraLix.Tests.OrderTests;

namespace SyraLix.Tests
{
    /// <summary>Jobs 23 and 24 and the back key: the Android head's own part.</summary>
    public class HeadTests
    {
        [Fact]
        public void RegistrationHoldsTheTagsAndAPushMessageBecomesANotification()
        {
            var phone = App.SignedIn();
            // Reads every push registration from the backend and keeps the tags of the last one
            // that carries the signed-in client's tag.
            var registration = System.Text.Json.JsonDocument.Parse(App.Get("push/registrations")).RootElement.EnumerateArray()
                .Select(r => r.GetProperty("tags").EnumerateArray().Select(t => t.GetString()).ToList())
                .Last(tags => tags.Contains("ClientId_1"));
            Assert.Contains("syralix", registration);

            // Counts existing notifications so that only those raised by this test's two pushes
            // are compared.
            var seen = AndroidDevice.Notifications.Count;
            phone.Do("push Tu pedido va en camino");
            // The second push uses the msg= form, and it must become a notification just like
            // plain text.
            phone.Do("push msg=Nueva promoción");

            var shown = AndroidDevice.Notifications.Skip(seen).Select(n => n.Notification.ToString()).ToList();
            Assert.Equal(2, shown.Count);
            Assert.Contains("Tu pedido va en camino", shown[0]);
            Assert.Contains("Nueva promoción", shown[1]);
        }

        [Fact]
        public void TheRenderersDoTheirWorkUnderTheStandIn()
        {
            // Registration ends on the first-address screen, which holds the map and the
            // street-type picker.
            var phone = App.Registered(out _);
            Assert.Contains(XPlatform.VisibleRenderers, r => r is ExtendedMapRenderer);
            Assert.Contains(XPlatform.VisibleRenderers, r => r is ExtendedPickerRenderer);

            phone.Do("map 4.65 -74.05");
            // The map command must set the selected address's latitude, compared to 5 decimal
            // places.
            Assert.Equal(4.65, App.Shop(m => m.SelectedAddress.Latitude), 5);
            // The picker's control number is read from the screen and then set to Carrera.
            phone.Do("pick " + App.Numbers(phone.Screen(), "picker")[0] + " Carrera");
            Assert.Equal("Carrera", App.Shop(m => m.SelectedAddress.StreetType?.ToString()));

            phone = App.SignedIn();
            phone.Do("menu");
            phone.Do("tap Notificaciones");
            // The page content is read on the UI thread, as the newest visible ContentPage's list.
            var list = (Xamarin.Forms.ListView)UiThread.Invoke(() => XPlatform.VisiblePages.OfType<Xamarin.Forms.ContentPage>().Last().Content);
            var before = XPlatform.GetRows(list).Where(r => r.Cell is FastCell).ToList();
            // Reloading the notifications rebuilds the rows, so before and after can be compared.
            App.Shop(m => { _ = m.LoadNotifications(); }); // loaded again, as opening the page does
            phone.WaitIdle();
            var after = XPlatform.GetRows(list).Where(r => r.Cell is FastCell).ToList();

            Assert.Equal(2, after.Count);
            // After the reload the rows are new objects but keep the same views. Each row displays
            // a NotificationCell that differs from the FastCell it is bound to.
            Assert.NotSame(before[0], after[0]);
            Assert.Equal(before.Select(r => r.View), after.Select(r => r.View)); // row views recycled
            Assert.All(after, r => Assert.IsType<NotificationCell>(r.DisplayedCell));
            Assert.All(after, r => Assert.NotSame(r.Cell, r.DisplayedCell));
        }

        [Fact]
        public void TheBackKeyIsBlockedOnTheConfirmationPage()
        {
            var phone = Client();
            Order(phone);

            // On the confirmation page the back key press must be reported as handled, and the
            // following back command must leave the confirmation on screen.
            Assert.True(AndroidDevice.PressKey(Keycode.Back));
            phone.Do("back");
            Assert.Contains("Pedido confirmado", phone.Screen());
            phone.Do("wait 6"); // the page's own return, before the next test's app starts
            // After the wait the page has returned to the shop on its own.
            Assert.Contains("Categorías", phone.Screen());
        }
    }
}
