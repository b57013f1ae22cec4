/*
 * Drives the app through stub devices to check startup: a fresh start shows the login screen,
 * while a restart from a folder holding a saved User file reopens the shop with that user, cart
 * and address.
 */
using System.Globalization;
using System.IO;
using SyraLix.Stubs.Droid;
using Xunit;

namespace SyraLix.Tests
{
    /// <summary>Job 1: the start, with and without a saved session.</summary>
    public class StartTests
    {
        [Fact]
        public void WithoutSavedUserTheLoginScreenOpens()
        {
            var phone = App.Start();

            Assert.Contains("<Iniciar sesión>", phone.Screen());
            Assert.NotNull(SyraLix.Cross.App.Context);
            // Culture is per thread, so it is read inside UiThread.Invoke to check the UI thread's
            // culture.
            Assert.Equal("en-US", UiThread.Invoke(() => CultureInfo.CurrentCulture.Name));
        }

        [Fact]
        public void WithSavedUserTheShopOpensWithUserCartAndAddress()
        {
            var phone = App.SignedIn();
            var folder = System.Environment.GetEnvironmentVariable("HOME");
            phone.Do("tap 6");
            // The restart below reads the session from the User file in this HOME folder, so the
            // file must exist first.
            Assert.True(File.Exists(Path.Combine(folder, "User")));

            phone = SyraLix.Device.Phone.Start(folder);

            Assert.Contains("Jugo de naranja", phone.Screen());
            Assert.Equal("Ana Gómez", App.Shop(m => m.User.Name));
            Assert.Equal(1, App.Shop(m => m.ShoppingCart.ProductsQuantity));
            Assert.Equal("1", App.Shop(m => m.CurrentAddress.ZoneId));
            Assert.NotEmpty(App.Shop(m => m.MenuItems));
        }
    }
}
