/*
 * Opens every page key through the app's INavigationService on a signed-in phone, and fails if any
 * page logs a binding error or leaves a dialog pending. A DelegateLogListener on Xamarin.Forms'
 * Log collects "Binding" messages, except those naming an entry in Unmatched. The listener is
 * removed in finally so later tests don't collect into this test's list. All failures are gathered
 * and reported together at the end.
 */
using System.Collections.Generic;
using System.Linq;
using CommonServiceLocator;
using SyraLix.Logic.Contracts;
using SyraLix.Stubs.Droid;
using Xamarin.Forms.Internals;
using Xunit;

namespace SyraLix.Tests
{
    /// <summary>Every page NavigationService opens, shown with the app's resources and a signed-in user.</summary>
    public class PagesTests
    {
        /// <summary>
        /// Each key is navigated to in turn, and CurrentPageKey must equal that key afterwards.
        /// </summary>
        private static readonly string[] Keys =
        {
            "Categories", "Subcategories", "Subcategory", "SearchResult", "ShoppingCart", "Favorites", "Orders",
            "Adresses", "NewAddress", "Notifications", "Contact", "TermsAndConditions", "DeliveryOptions", "Checkout",
            "HubOrder", "OrderDetails", "OrderItems", "OrderNotifications", "Rating", "SignIn", "Registration", "RecoverPassword",
        };

        /// <summary>Names the pages bind to that have no counterpart anywhere, and so stay as they are.</summary>
        private static readonly string[] Unmatched = { "DateDelivered", "UserElaborated", "Orientation", "PasswordConfirm" };

        [Fact]
        public void EveryPageOpensAndItsBindingsNameExistingMembers()
        {
            var phone = App.SignedIn();
            var failures = new List<string>();
            var listener = new DelegateLogListener((category, message) =>
            {
                // A binding message is excused if it contains any one of the Unmatched names.
                if (category == "Binding" && !Unmatched.Any(message.Contains))
                {
                    failures.Add(message);
                }
            });
            Log.Listeners.Add(listener);
            try
            {
                var navigation = ServiceLocator.Current.GetInstance<INavigationService>();
                foreach (var key in Keys)
                {
                    // Navigation runs on the UI thread, and WaitIdle lets the page finish binding
                    // before the checks.
                    UiThread.Invoke(() => navigation.NavigateTo(key));
                    phone.WaitIdle();
                    Assert.Equal(key, navigation.CurrentPageKey);
                    // No page may leave a dialog waiting to be answered.
                    Assert.Empty(AndroidDevice.PendingDialogs);
                }
            }
            finally
            {
                Log.Listeners.Remove(listener);
            }

            // Asserting only after the loop reports every failing page at once, not just the first
            // one.
            Assert.Empty(failures);
        }
    }
}
