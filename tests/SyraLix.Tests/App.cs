using System;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text.RegularExpressions;
using System.Threading;
using SyraLix.Device;
using SyraLix.Logic.ViewModels;
using SyraLix.Stubs.Droid;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace SyraLix.Tests
{
    /// <summary>
    /// Starts the backend once for the run and the app as the device starts it, each test in an
    /// app folder of its own.
    /// </summary>
    public static class App
    {
        public const string Root = "http://localhost:5080/";
        private static readonly object Gate = new object();
        private static bool backendUp;

        public static readonly HttpClient Http = new HttpClient { BaseAddress = new Uri(Root) };

        public static void Backend()
        {
            lock (Gate)
            {
                if (backendUp || Answers())
                {
                    backendUp = true;
                    return;
                }

                var main = typeof(SyraLix.Backend.Store).Assembly.EntryPoint;
                new Thread(() => main.Invoke(null, new object[] { new string[0] })) { IsBackground = true }.Start();
                for (var i = 0; i < 300 && !Answers(); i++)
                {
                    Thread.Sleep(100);
                }

                backendUp = true;
            }
        }

        private static bool Answers()
        {
            try
            {
                Http.GetAsync("api/settings").Result.Dispose();
                return true;
            }
            catch (AggregateException)
            {
                return false;
            }
        }

        /// <summary>A new install: an empty app folder, the app launched on it.</summary>
        public static Phone Start(string folder = null)
        {
            Backend();
            var fresh = folder == null;
            var phone = Phone.Start(folder ?? Path.Combine(Path.GetTempPath(), "syralix-tests", Guid.NewGuid().ToString("N")));

            // The app's file and database work runs off the UI thread, where the device does not
            // see it: a new install waits for the login screen.
            return fresh ? WaitFor(phone, "<Registrarse>") : phone;
        }

        /// <summary>A new install on which the seeded client signs in.</summary>
        public static Phone SignedIn()
        {
            var phone = Start();
            phone.Do("tap \"Iniciar sesión\"");
            phone.Do("type 1 ana@example.com");
            phone.Do("type 2 Secreto123");
            phone.Do("tap Aceptar");
            return WaitFor(phone, "<+>");
        }

        /// <summary>Waits (up to 10 s) until the screen shows the text.</summary>
        public static Phone WaitFor(Phone phone, string text)
        {
            for (var i = 0; i < 100 && !phone.Screen().Contains(text); i++)
            {
                Thread.Sleep(100);
                phone.WaitIdle();
            }

            return phone;
        }

        /// <summary>A new client, registered and signed in through the registration screen.</summary>
        public static Phone Registered(out string email)
        {
            email = "c" + Guid.NewGuid().ToString("N").Substring(0, 10) + "@example.com";
            var phone = Start();
            phone.Do("tap Registrarse");
            Register(phone, "Cliente Prueba", email, "3001234567", "Clave123");
            return WaitFor(phone, "Agregar dirección");
        }

        /// <summary>Fills the registration screen and accepts it.</summary>
        public static void Register(Phone phone, string name, string email, string phoneNumber, string password)
        {
            phone.Do("type 1 " + name);
            phone.Do("type 2 " + email);
            phone.Do("type 3 " + phoneNumber);
            phone.Do("type 4 " + password);
            phone.Do("type 5 " + password);
            phone.Do("tap Aceptar");
        }

        /// <summary>The numbers of the screen's items of one kind, in order.</summary>
        public static int[] Numbers(string screen, string kind) =>
            Regex.Matches(screen, @"\[(\d+)\] " + kind).Select(m => int.Parse(m.Groups[1].Value)).ToArray();

        /// <summary>The number of the first item numbered after a text of the screen.</summary>
        public static int Next(string screen, string text) =>
            int.Parse(Regex.Match(screen.Substring(screen.IndexOf(text)), @"\[(\d+)\]").Groups[1].Value);

        /// <summary>The shared state, read on the app's thread.</summary>
        public static T Shop<T>(Func<MainViewModel, T> read) =>
            UiThread.Invoke(() => read(SyraLix.Cross.App.Locator.Main));

        public static void Shop(Action<MainViewModel> act) =>
            UiThread.Invoke(() => act(SyraLix.Cross.App.Locator.Main));

        /// <summary>The message of the dialog shown, waiting (up to 10 s) for one to come.</summary>
        public static string Dialog
        {
            get
            {
                for (var i = 0; i < 100 && AndroidDevice.CurrentDialog == null; i++)
                {
                    Thread.Sleep(100);
                }

                return AndroidDevice.CurrentDialog?.Message;
            }
        }

        public static string Admin(string path) =>
            Http.PostAsync("admin/" + path, null).Result.Content.ReadAsStringAsync().Result;

        public static string Get(string path) => Http.GetStringAsync(path).Result;
    }
}
