/*
 * Gives shared logic access to platform features through Xamarin.Forms Device: a platform check,
 * dialling, opening links and running code on the main thread.
 */
using SyraLix.Logic.Contracts;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace SyraLix.Cross.Services
{
    public class CrossService : ICrossService
    {       
        public CrossService()
        {
        }

        bool ICrossService.IsiOS
        {
            get
            {
                return (Device.OS == TargetPlatform.iOS);
            }
        }
        public void Call(string phoneNumber)
        {             
            // The number is appended to the tel scheme exactly as given.
            Device.OpenUri(new Uri("tel:" + phoneNumber));
        }

        public void OpenUrl(string url)
        {

            Uri uri;
            // Only absolute URLs are opened. A relative or malformed one throws an exception whose
            // Spanish message names the input.
            if (Uri.TryCreate(url, UriKind.Absolute, out uri))
            {
                Device.OpenUri(uri);
            }
            else
            {
                throw new Exception(string.Format("'{0}' no es una url válida.", url));
            }
        }
        public Task RunOnUIThread(Action action)
        {
            var tcs = new TaskCompletionSource<object>();
            // The returned task completes after the action has run on the main thread, or faults
            // with the action's exception, so callers can await UI work.
            Device.BeginInvokeOnMainThread(() =>
            {
                try
                {
                    action();
                    tcs.SetResult(null);
                }
                catch (Exception ex)
                {
                    tcs.SetException(ex);
                }
            });
            return tcs.Task;
        }
    }
}
