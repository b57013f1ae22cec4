/*
 * Opens Android share and email screens by starting intents from the Xamarin.Forms context, and
 * registers itself as the Xamarin.Forms dependency for ISocialService.
 */
using Android.Content;
using SyraLix.Logic.Contracts;
using Xamarin.Forms;

[assembly: Xamarin.Forms.Dependency(typeof(SyraLix.Cross.Droid.Services.SocialService))]

namespace SyraLix.Cross.Droid.Services
{
    public class SocialService : ISocialService
    {
        public SocialService()
        {
        }

        public void Share(string message)
        {
            Intent intent = new Intent();
            intent.SetAction(Intent.ActionSend);
            intent.SetType("text/plain");
            intent.PutExtra(Intent.ExtraText, message);
            // Wrapping the intent in a chooser makes Android ask the user which app should receive
            // the plain text.
            Forms.Context.StartActivity(Intent.CreateChooser(intent, "Share"));
        }
        public void SendEmail(string[] to, string subject, string message)
        {
            var email = new Intent(Intent.ActionSend);
            email.PutExtra(Intent.ExtraEmail, to);
            email.PutExtra(Intent.ExtraSubject, subject);
            email.PutExtra(Intent.ExtraText, message);
            // The message/rfc822 type limits receivers to apps that handle email; if none exists,
            // StartActivity throws and the call does nothing.
            email.SetType("message/rfc822");

            try
            {
                Forms.Context.StartActivity(email);

            }
            catch (System.Exception)
            {
                // No email apps
            }


        }
    }
}
