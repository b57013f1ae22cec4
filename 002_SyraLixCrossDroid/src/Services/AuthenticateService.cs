/*
 * Provides the Android side of IAuthenticateService as a Xamarin.Forms dependency. It has three
 * paths: an Azure Mobile Apps login for a named provider that returns the user id, an OAuth2 flow
 * through Xamarin.Auth that reports its result through callbacks, and a logout that clears web
 * view cookies.
 */
using System;
using System.Threading.Tasks;
using SyraLix.Logic.Contracts;
using SyraLix.Logic.Helpers;
using SyraLix.Logic.Models;
using CommonServiceLocator;
using Microsoft.WindowsAzure.MobileServices;
using Xamarin.Auth;
using Xamarin.Forms;
using System.Net.Http;
using Android.App;
using Android.Content;
using Android.Webkit;
using Android.OS;

[assembly: Xamarin.Forms.Dependency(typeof(SyraLix.Cross.Droid.Services.AuthenticateService))]

namespace SyraLix.Cross.Droid.Services
{
    public class AuthenticateService : IAuthenticateService
    {
        private ISettingsService settingsService;
        private IDialogService dialogService;

        public AuthenticateService()
        {
            
        }

        public async Task<string> LoginAsync(string url, string provider)
        {
            try
            {
                // The services are resolved on every login call, not in the constructor.
                this.settingsService = ServiceLocator.Current.GetInstance<ISettingsService>();
                this.dialogService = ServiceLocator.Current.GetInstance<IDialogService>();
                var client = new MobileServiceClient(url);
                MobileServiceUser user;
                // Provider names match case-sensitively, so "facebook" reaches the default branch
                // and yields null.
                switch(provider)
                {
                    case "Facebook":
                        user = await client.LoginAsync(Forms.Context, MobileServiceAuthenticationProvider.Facebook);
                        return user.UserId;
                    case "Microsoft":
                        user = await client.LoginAsync(Forms.Context, MobileServiceAuthenticationProvider.MicrosoftAccount);
                        return user.UserId;
                    case "Twitter":
                        user = await client.LoginAsync(Forms.Context, MobileServiceAuthenticationProvider.Twitter);
                        return user.UserId;
                    case "Google":
                        user =  await client.LoginAsync(Forms.Context, MobileServiceAuthenticationProvider.Google);
                        return user.UserId;
                    default:
                        return null;
                }
            }
            catch (Exception)
            {
                // Any exception from resolving services, creating the client or logging in returns
                // null, the same value as an unknown provider, so callers cannot tell the two
                // apart.
                return null;
            }
        }

        /// <summary>
        /// The result arrives through the callbacks rather than a return value, and the OAuth2
        /// endpoints and client id all come from the given authenticator.
        /// </summary>
        public void LoginFacebook(SyraLix.Logic.Models.Authenticator authenticator, Action<string> successAction, Action cancelAction = null) 
        {
            var currentContext = Forms.Context as Activity;
            var auth = new OAuth2Authenticator(authenticator.ClientId, authenticator.Scope, authenticator.AuthorizeUrl, authenticator.RedirectUrl);
            var authenticatorIntent = auth.GetUI(Xamarin.Forms.Forms.Context);
            // The completion handler is attached before the activity starts, so it is in place
            // when the flow finishes.
            auth.Completed += (sender, eventArgs) => 
            {
                if (eventArgs.IsAuthenticated)
                {
                    // On success the caller receives only the "access_token" property of the
                    // authenticated account.
                    successAction(eventArgs.Account.Properties["access_token"]);
                }
                else if (cancelAction != null)
                {
                    // A failed or cancelled login with no cancelAction supplied ends silently.
                    cancelAction();
                }
            };
            currentContext.StartActivity(authenticatorIntent);
        }

        public void Logout()
        {
            // Lollipop and later use RemoveAllCookies with no callback; earlier versions fall back
            // to the older RemoveAllCookie call.
            if (Build.VERSION.SdkInt >= BuildVersionCodes.Lollipop)
            {
                CookieManager.Instance.RemoveAllCookies(null);
            }
            else
            {
                CookieManager.Instance.RemoveAllCookie();
            }
        }
    }
}
