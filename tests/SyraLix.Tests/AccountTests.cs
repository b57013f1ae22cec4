/*
 * Drives the app through the device's text commands to check the account jobs: adding and deleting
 * addresses, the notifications page, the contact and terms pages, and logging out. Each test
 * starts its own phone, taps and types by screen text or item number, then asserts on the printed
 * screen, on dialog messages, on the view model read through App.Shop on the app's thread, on
 * intents recorded by AndroidDevice, or on the backend's HTTP answers. Client, PlaceOrder,
 * FillAddress and Answer come from OrderTests through the static import.
 */
using System.IO;
using System.Linq;
using SyraLix.Stubs.Droid;
using Xunit;
using static SyraLix.Tests.OrderTests;

namespace SyraLix.Tests
{
    /// <summary>Jobs 19 to 22: addresses, the notifications page, contact and terms, log out.</summary>
    public class AccountTests
    {
        [Fact]
        public void AnAddressIsAddedListedAndDeleted()
        {
            var phone = Client();
            phone.Do("menu");
            phone.Do("tap \"Mis direcciones\"");
            phone.Do("tap Agregar");
            FillAddress(phone, "Oficina", 4.62, -74.08);
            Answer(phone, "Aceptar");

            Assert.Contains("Oficina", phone.Screen());
            // One starting address (listed as Casa in the next test) plus Oficina gives the count
            // of 2.
            Assert.Equal(2, App.Shop(m => m.User.Addresses.Count));

            // This relies on the screen numbering the Oficina row's Eliminar button one after the
            // number Find returns for the row's text.
            phone.Do("tap " + (phone.Find("Oficina") + 1)); // its <Eliminar>
            // The value checked is the message of the confirmation that Sí answers.
            Assert.Equal("¿Deseas eliminar esta dirección?", Answer(phone, "Sí"));
            Assert.DoesNotContain("Oficina", phone.Screen());
        }

        /// <summary>A point outside every zone is refused with NoCoverageMessage; an address a
        /// pending order uses cannot be deleted.</summary>
        [Fact]
        public void AnUncoveredPointAndDeletingAnAddressInUseAreRefused()
        {
            var phone = Client();
            PlaceOrder(phone);
            phone.Do("menu");
            phone.Do("tap \"Mis direcciones\"");
            phone.Do("tap Agregar");
            FillAddress(phone, "Finca", 6.25, -75.0);
            Assert.Equal("Lo sentimos, aún no llegamos a esta ubicación.", Answer(phone, "Aceptar"));
            Assert.Equal(1, App.Shop(m => m.User.Addresses.Count));

            // Back returns to the address list, where the only Eliminar belongs to Casa, the
            // address the pending order from PlaceOrder uses.
            phone.Do("back");
            phone.Do("tap Eliminar");
            Answer(phone, "Sí");
            Assert.Equal("No puedes borrar una dirección que tiene un pedido pendiente.", Answer(phone, "Aceptar"));
            Assert.Contains("Casa", phone.Screen());
        }

        [Fact]
        public void TheNotificationsPageGroupsTheCurrentOnesByDay()
        {
            var phone = App.SignedIn();
            phone.Do("menu");
            phone.Do("tap Notificaciones");

            var screen = phone.Screen();
            // The newer day's group, June, must come before January's.
            Assert.Matches(@"-- 01 de junio de 2024 --\n.*Medellín[^\n]*\n-- 01 de enero de 2024 --\n.*BIENVENIDA", screen);
            Assert.DoesNotContain("Muy pronto", screen);
        }

        [Fact]
        public void ContactActsOnTheShopsSettingsAndTheTermsShowAsHtml()
        {
            var phone = App.SignedIn();
            phone.Do("menu");
            phone.Do("tap Contáctanos");
            // Counting from here keeps intents recorded before these four taps out of the checks.
            var seen = AndroidDevice.ExternalIntents.Count;
            phone.Do("tap Llamar");
            phone.Do("tap \"Enviar correo\"");
            phone.Do("tap \"Abrir página web\"");
            phone.Do("tap Compartir");

            var intents = string.Join("\n", AndroidDevice.ExternalIntents.Skip(seen));
            Assert.Equal(4, AndroidDevice.ExternalIntents.Count - seen);
            // Spaces in the number may reach the intent as %20, so they are put back before
            // matching.
            Assert.Contains("tel:+57 601 555 0123", intents.Replace("%20", " "));
            Assert.Contains("servicio@syralix.example", intents);
            Assert.Contains("https://www.syralix.example", intents);

            phone.Do("menu");
            phone.Do("tap \"Términos y condiciones\"");
            Assert.Contains("web: Al usar SyraLix aceptas estos términos.", phone.Screen());
            var web = (Xamarin.Forms.WebView)UiThread.Invoke(() =>
                Xamarin.Forms.Platform.Android.Platform.VisiblePages.OfType<Xamarin.Forms.ContentPage>().Last().Content);
            Assert.IsType<Xamarin.Forms.HtmlWebViewSource>(UiThread.Invoke(() => web.Source));
        }

        [Fact]
        public void LoggingOutClearsTheSessionAndTheNextStartOpensTheLoginScreen()
        {
            var phone = Client();
            var tag = "ClientId_" + App.Shop(m => m.User.Id);
            // The app folder is read from HOME; the test checks there that the User file is gone
            // and restarts the app on that same folder.
            var folder = System.Environment.GetEnvironmentVariable("HOME");
            phone.Do("tap \"Marcar favorito\"");
            Assert.Contains(tag, App.Get("push/registrations"));

            phone.Do("menu");
            phone.Do("tap \"Cerrar sesión\"");
            Answer(phone, "Sí");

            Assert.Contains("<Iniciar sesión>", phone.Screen());
            Assert.False(File.Exists(Path.Combine(folder, "User")));
            Assert.DoesNotContain(tag, App.Get("push/registrations"));
            Assert.Empty(App.Shop(m => m.Favorites));
            // Restarting on the same folder shows that nothing left in it signs the user in again.
            phone = SyraLix.Device.Phone.Start(folder);
            Assert.Contains("<Iniciar sesión>", phone.Screen());
        }
    }
}
