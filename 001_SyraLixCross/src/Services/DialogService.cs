/*
 * Serves IDialogService with Xamarin.Forms dialogs. Each call looks up
 * Application.Current.MainPage when it runs and uses the Spanish default when a button text is
 * null. It awaits the dialog and only then runs the callback. Plain alerts share the private Alert
 * helper, while the confirm and list dialogs call the page directly.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using SyraLix.Logic.Contracts;
using Xamarin.Forms;

namespace SyraLix.Cross.Services
{
    /// <summary>
    /// Shows alerts and action sheets on the application's main page; each task finishes once the
    /// user has answered. Without a main page nothing is shown and the answer is "no".
    /// </summary>
    public class DialogService : IDialogService
    {
        private const string AcceptText = "Aceptar";

        private const string CancelText = "Cancelar";

        public async Task ShowError(string message, string title, string buttonText, Action afterHideCallback)
        {
            await this.Alert(title, message, buttonText ?? AcceptText);
            // Runs after the alert closes, or at once when there is no page to show it on.
            afterHideCallback?.Invoke();
        }

        public async Task ShowError(Exception error, string title, string buttonText, Action afterHideCallback)
        {
            // A null exception passes a null message on instead of throwing.
            await this.ShowError(error?.Message, title, buttonText, afterHideCallback);
        }

        public async Task ShowMessage(string message, string title)
        {
            await this.Alert(title, message, AcceptText);
        }

        public async Task ShowMessage(string message, string title, string buttonText, Action afterHideCallback)
        {
            await this.Alert(title, message, buttonText ?? AcceptText);
            afterHideCallback?.Invoke();
        }

        public async Task<bool> ShowMessage(
            string message,
            string title,
            string buttonConfirmText,
            string buttonCancelText,
            Action<bool> afterHideCallback)
        {
            var page = Application.Current?.MainPage;
            // The && skips the dialog when there is no page, so the result is false and the
            // callback still runs, with false.
            var result = page != null && await page.DisplayAlert(title, message, buttonConfirmText ?? AcceptText, buttonCancelText ?? CancelText);
            afterHideCallback?.Invoke(result);
            return result;
        }

        /// <summary>
        /// Returns the chosen name, or null when the user cancels.
        /// </summary>
        public async Task<string> ShowList(string title, List<string> names)
        {
            var page = Application.Current?.MainPage;
            if (page == null)
            {
                return null;
            }

            // A null list becomes an empty sheet that offers only the cancel button.
            var choice = await page.DisplayActionSheet(title, CancelText, null, (names ?? new List<string>()).ToArray());
            // A cancel comes back as null, so callers test for null and not for the text.
            return choice == CancelText ? null : choice;
        }

        private async Task Alert(string title, string message, string buttonText)
        {
            var page = Application.Current?.MainPage;
            if (page != null)
            {
                await page.DisplayAlert(title, message, buttonText);
            }
        }
    }
}
