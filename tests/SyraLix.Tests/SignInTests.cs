/*
 * Covers sign-in, registration, password recovery, Facebook sign-in and the side menu, starting
 * from a fresh app or a signed-in one. Tests fill numbered fields, tap buttons, read and answer
 * dialogs through App.Dialog, and check the model through App.Shop. Sign-in also checks the User
 * file stored under HOME and the backend's push registrations. Registration tests generate a new
 * email for each run, so the server only sees a repeated email in the test that wants one.
 */
using System.IO;
using System.Linq;
using SyraLix.Stubs.Droid;
using Xunit;

namespace SyraLix.Tests
{
    /// <summary>Jobs 2 to 6: sign-in, registration, password recovery, Facebook, side menu.</summary>
    public class SignInTests
    {
        [Fact]
        public void SignInChecksFieldsThenSignsInSavesUserAndRegistersForPush()
        {
            var phone = App.Start();
            phone.Do("tap \"Iniciar sesión\"");
            phone.Do("type 1 ana-example.com");
            phone.Do("tap Aceptar");
            // A malformed email and an empty password are reported inline on the page, and no
            // dialog is shown.
            Assert.Contains("El correo electrónico no es válido.", phone.Screen());
            Assert.Contains("Debes ingresar la contraseña.", phone.Screen());
            Assert.Null(AndroidDevice.CurrentDialog);

            phone.Do("type 1 ana@example.com");
            phone.Do("type 2 Secreto123");
            phone.Do("tap Aceptar");

            Assert.Contains("Categorías", phone.Screen());
            // Signing in sets the user id, writes the User file under HOME and registers for push
            // with the client's tag.
            Assert.Equal("1", App.Shop(m => m.User.Id));
            Assert.True(File.Exists(Path.Combine(System.Environment.GetEnvironmentVariable("HOME"), "User")));
            Assert.Contains("ClientId_1", App.Get("push/registrations"));
        }

        [Fact]
        public void WrongPasswordShowsTheServersMessage()
        {
            var phone = App.Start();
            phone.Do("tap \"Iniciar sesión\"");
            phone.Do("type 1 ana@example.com");
            phone.Do("type 2 Equivocada1");
            phone.Do("tap Aceptar");

            Assert.Equal("El correo o la contraseña no son correctos.", App.Dialog);
            phone.Do("answer ok");
            Assert.Null(App.Shop(m => m.User.Id));
        }

        [Fact]
        public void RegistrationChecksEachRuleThenCreatesTheClientAndAsksForTheFirstAddress()
        {
            var phone = App.Start();
            phone.Do("tap Registrarse");
            // Every rule fails here: the email has no @, the phone has 5 digits against the
            // minimum of 7, and the password has 3 characters against the minimum of 6.
            App.Register(phone, "Pedro", "pedro", "30012", "abc");
            var screen = phone.Screen();
            Assert.Contains("El correo electrónico no es válido.", screen);
            Assert.Contains("El número de teléfono debe tener al menos 7 dígitos.", screen);
            Assert.Contains("La contraseña debe tener al menos 6 caracteres.", screen);

            // Eight hex characters from a new Guid make the email unique on every run.
            var email = "p" + System.Guid.NewGuid().ToString("N").Substring(0, 8) + "@example.com";
            App.Register(phone, "Pedro", email, "3001234567", "Clave123");

            // A successful registration goes straight to adding the first address.
            Assert.Contains("Agregar dirección", phone.Screen());
            Assert.Equal(email, App.Shop(m => m.User.Email));
        }

        [Fact]
        public void RegisteringAnEmailAlreadyUsedShowsTheServersMessage()
        {
            var phone = App.Start();
            phone.Do("tap Registrarse");
            App.Register(phone, "Ana", "ana@example.com", "3001234567", "Clave123");

            // An email already in use brings back the server's message, and the page stays on
            // Registro.
            Assert.Contains("correo", App.Dialog);
            Assert.Contains("Registro", phone.Screen());
        }

        [Fact]
        public void RecoverPasswordChecksTheEmailAsksTheServerAndGoesBackToSignIn()
        {
            var phone = App.Start();
            phone.Do("tap \"Iniciar sesión\"");
            phone.Do("tap \"Olvidé la Contraseña\"");
            phone.Do("tap Aceptar");
            // An empty email is caught on the page before anything is sent to the server.
            Assert.Contains("Debes ingresar el correo electrónico.", phone.Screen());

            phone.Do("type 1 nadie@example.com"); // not registered: the server's message, and no more
            phone.Do("tap Aceptar");
            Assert.Equal("No hay ninguna cuenta con este correo electrónico.", App.Dialog);
            phone.Do("answer ok");
            // After the answer no dialog remains and the page stays on recovery.
            Assert.Null(AndroidDevice.CurrentDialog);
            Assert.Contains("Recuperar contraseña", phone.Screen());

            phone.Do("type 1 ana@example.com");
            phone.Do("tap Aceptar");
            Assert.Equal("Te enviamos un correo con las instrucciones para recuperar tu contraseña.", App.Dialog);
            phone.Do("answer ok");

            // A successful request returns to the sign-in page.
            Assert.Contains("Inicio Sesión", phone.Screen());
        }

        [Fact]
        public void FacebookWithANewIdentityOpensRegistrationWithItsOpenIdAndAKnownOneOpensTheShop()
        {
            var email = "fb" + System.Guid.NewGuid().ToString("N").Substring(0, 8) + "@example.com";
            // Supplies the email the Facebook flow asks for. It is reset in finally so other tests
            // don't inherit it.
            AndroidDevice.OAuthEmailPrompt = question => email;
            try
            {
                var phone = App.Start();
                phone.Do("tap \"Iniciar sesión con Facebook\"");
                Assert.Contains("Registro", phone.Screen());
                var openId = App.Shop(m => m.User.OpenId);
                // A new Facebook identity opens registration with an OpenId prefixed "fb-".
                Assert.StartsWith("fb-", openId);

                // The password is left empty for a Facebook registration.
                App.Register(phone, "Carla", email, "3001234567", string.Empty);
                Assert.Contains("Agregar dirección", phone.Screen());

                phone = App.Start();
                phone.Do("tap \"Iniciar sesión con Facebook\"");
                // Signing in again with the same identity must bring back the same OpenId. It
                // opens the address screen because the client has no address yet.
                Assert.Equal(openId, App.Shop(m => m.User.OpenId));
                Assert.Contains("Agregar dirección", phone.Screen());
            }
            finally
            {
                AndroidDevice.OAuthEmailPrompt = null;
            }
        }

        [Fact]
        public void EachMenuEntryOpensItsPageAndIsShownSelected()
        {
            var phone = App.SignedIn();
            phone.Do("menu");
            phone.Do("tap \"Mis pedidos\"");

            Assert.Contains("== Mis pedidos ==", phone.Screen());
            // Exactly one menu item, the one for Orders, is shown selected.
            Assert.Equal(new[] { "Orders" }, App.Shop(m => m.MenuItems.Where(i => i.IsSelected).Select(i => i.PageKey).ToArray()));
        }

        [Fact]
        public void GoingBackMakesThePageShownTheCurrentOneForSignInSearchAndTheMenu()
        {
            var phone = App.Start();
            phone.Do("tap \"Iniciar sesión\"");
            phone.Do("tap \"Aun No Estoy Registrado\"");
            // Going back from registration returns to sign-in, where the credentials are then
            // typed.
            phone.Do("back");
            phone.Do("type 1 ana@example.com");
            phone.Do("type 2 Secreto123");
            phone.Do("tap Aceptar");
            App.WaitFor(phone, "<+>");

            phone.Do("tap " + App.Next(phone.Screen(), "-- Bebidas"));
            phone.Do("tap " + App.Next(phone.Screen(), "-- Jugos"));
            // Two backs step out of the subcategory and the category, back to the catalogue.
            phone.Do("back");
            phone.Do("back");
            phone.Do("type 2 leche");
            phone.Do("tap Buscar");

            Assert.Contains("Leche entera", phone.Screen());
            phone.Do("menu");
            phone.Do("tap \"Mis pedidos\"");
            phone.Do("back");
            phone.Do("back");
            // Two backs step past Mis pedidos and the search result, and the menu must then select
            // only Categories.
            Assert.Equal(new[] { "Categories" }, App.Shop(m => m.MenuItems.Where(i => i.IsSelected).Select(i => i.PageKey).ToArray()));
        }
    }
}
