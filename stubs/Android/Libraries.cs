// Stand-ins for the Android-only libraries the head uses: Google Play maps (Android.Gms.Maps),
// the GCM client (Gcm.Client), the Azure notification hub (WindowsAzure.Messaging), the Azure
// mobile services client and Xamarin.Auth (sign-in through the backend's identity stand-in,
// shared/API.md), the refractored image loader, Plugin.CurrentActivity and SQLite.Net's Android
// platform.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Newtonsoft.Json;
using SyraLix.Stubs.Droid;

namespace Android.Gms.Maps.Model
{
    public class LatLng
    {
        public LatLng(double latitude, double longitude) { Latitude = latitude; Longitude = longitude; }
        public readonly double Latitude;
        public readonly double Longitude;
        public override string ToString() => $"({Latitude}, {Longitude})";
    }
}

namespace Android.Gms.Maps
{
    using Android.Gms.Maps.Model;

    public interface IOnMapReadyCallback
    {
        void OnMapReady(GoogleMap googleMap);
    }

    /// <summary>Holds one GoogleMap, handed to OnMapReady on the UI thread.</summary>
    public class MapView : Android.Views.View
    {
        public MapView(Context context) : base(context) { Map = new GoogleMap(); }
        public GoogleMap Map { get; }
        public void GetMapAsync(IOnMapReadyCallback callback) => UiThread.Post(() => callback.OnMapReady(Map));
    }

    public class GoogleMap
    {
        public event EventHandler<MapClickEventArgs> MapClick;
        /// <summary>A tap on the map (the device's).</summary>
        public void RaiseMapClick(LatLng point) => MapClick?.Invoke(this, new MapClickEventArgs(point));

        public class MapClickEventArgs : EventArgs
        {
            public MapClickEventArgs(LatLng point) { Point = point; }
            public LatLng Point { get; }
        }
    }
}

namespace Gcm.Client
{
    public static class Constants
    {
        public const string PERMISSION_GCM_INTENTS = "com.google.android.c2dm.permission.RECEIVE";
        public const string INTENT_FROM_GCM_MESSAGE = "com.google.android.c2dm.intent.RECEIVE";
        public const string INTENT_FROM_GCM_REGISTRATION_CALLBACK = "com.google.android.c2dm.intent.REGISTRATION";
        public const string INTENT_FROM_GCM_LIBRARY_RETRY = "com.google.android.gcm.intent.RETRY";
    }

    /// <summary>Names the app's GCM service (TService).</summary>
    public abstract class GcmBroadcastReceiverBase<TService> where TService : GcmServiceBase { }

    public abstract class GcmServiceBase : Service
    {
        protected GcmServiceBase(params string[] senderIds) { SenderIds = senderIds; }
        public string[] SenderIds { get; }
        protected internal abstract void OnRegistered(Context context, string registrationId);
        protected internal abstract void OnUnRegistered(Context context, string registrationId);
        protected internal abstract void OnMessage(Context context, Intent intent);
        protected internal abstract void OnError(Context context, string errorId);
        protected internal virtual bool OnRecoverableError(Context context, string errorId) => true;
    }

    /// <summary>Registration answers at once, on the caller's thread, with a registration id
    /// stable for the process.</summary>
    public static class GcmClient
    {
        static GcmServiceBase service;
        static readonly string registrationId = "gcm-" + Guid.NewGuid().ToString("N");

        public static bool IsRegistered { get; private set; }

        /// <summary>
        /// Does nothing, whereas the GCM client throws when the device cannot use GCM.
        /// </summary>
        public static void CheckDevice(Context context) { }

        /// <summary>Throws when the app declares no GcmBroadcastReceiverBase.</summary>
        public static void CheckManifest(Context context) => ServiceType(context);

        public static void Register(Context context, params string[] senderIds)
        {
            // The sender ids are ignored. Each call hands the service the same process-wide id,
            // with the service itself passed as the context. The GCM client instead sends the ids
            // to Google, and the id arrives later through the broadcast receiver.
            var s = GetService(context);
            IsRegistered = true;
            s.OnRegistered(s, registrationId);
        }

        public static void UnRegister(Context context)
        {
            var s = GetService(context);
            IsRegistered = false;
            s.OnUnRegistered(s, registrationId);
        }

        /// <summary>The app's service (made once with its own constructor).</summary>
        internal static GcmServiceBase GetService(Context context) =>
            service ??= (GcmServiceBase)Activator.CreateInstance(ServiceType(context));

        static Type ServiceType(Context context)
        {
            var assemblies = new[] { AndroidDevice.HeadAssembly, context?.GetType().Assembly }.Where(a => a != null).Distinct();
            var receiver = assemblies.SelectMany(a => a.GetTypes()).FirstOrDefault(t => !t.IsAbstract && t.BaseType != null
                && t.BaseType.IsGenericType && t.BaseType.GetGenericTypeDefinition() == typeof(GcmBroadcastReceiverBase<>));
            return receiver?.BaseType.GetGenericArguments()[0] ?? throw new InvalidOperationException("No GcmBroadcastReceiverBase in the manifest");
        }
    }
}

namespace WindowsAzure.Messaging
{
    public class Registration
    {
        public string RegistrationId { get; internal set; }
        public string[] Tags { get; internal set; }
    }

    /// <summary>Talks to the backend's push stand-in: Endpoint from the connection string
    /// ("Endpoint=http://localhost:5080/push/;..."), POST registrations, DELETE
    /// registrations/{id}. The last registration id is kept for the process, as the hub keeps it
    /// on a phone.</summary>
    public class NotificationHub
    {
        static readonly HttpClient http = new HttpClient();
        static string lastRegistrationId;
        readonly string endpoint;

        public NotificationHub(string notificationHubPath, string connectionString, Context context)
        {
            HubPath = notificationHubPath;
            endpoint = (connectionString ?? "").Split(';').Select(p => p.Split(new[] { '=' }, 2))
                .Where(p => p.Length == 2 && p[0].Trim().Equals("Endpoint", StringComparison.OrdinalIgnoreCase))
                .Select(p => p[1].Trim()).FirstOrDefault() ?? throw new ArgumentException("No Endpoint in the connection string");
            if (!endpoint.EndsWith("/")) endpoint += "/";
        }

        /// <summary>
        /// The hub path is kept but never becomes part of a request address. Every hub path reaches
        /// the same endpoint, whereas the Azure hub addresses its requests to the named hub.
        /// </summary>
        public string HubPath { get; }

        public Registration Register(string registrationId, params string[] tags)
        {
            var body = JsonConvert.SerializeObject(new { registrationId, tags });
            var request = new HttpRequestMessage(HttpMethod.Post, endpoint + "registrations") { Content = new StringContent(body, Encoding.UTF8, "application/json") };
            using (var response = http.Send(request)) response.EnsureSuccessStatusCode();
            lastRegistrationId = registrationId;
            return new Registration { RegistrationId = registrationId, Tags = tags };
        }

        /// <summary>Removes the last registration, if any; failures are ignored.</summary>
        public void Unregister()
        {
            var id = lastRegistrationId;
            if (id == null) return;
            // A failed or refused delete is swallowed here and the id is still forgotten, unlike
            // the Azure SDK's unregister, which throws on failure.
            try { using (http.Send(new HttpRequestMessage(HttpMethod.Delete, endpoint + "registrations/" + Uri.EscapeDataString(id)))) { } }
            catch (Exception) { }
            lastRegistrationId = null;
        }
    }
}

namespace SyraLix.Stubs.Droid
{
    /// <summary>The authorize flow of the backend's identity stand-in (shared/API.md): asks the
    /// user for an e-mail, GETs the authorize address without following the redirect and reads
    /// the access token from the Location header's fragment. Null when cancelled.</summary>
    internal static class IdentityFlow
    {
        public static string Authorize(Uri authorizeUrl, string clientId, Uri redirectUrl, string scope)
        {
            var email = AndroidDevice.Ask("Sign in", authorizeUrl.ToString());
            if (string.IsNullOrWhiteSpace(email)) return null;
            string E(string v) => Uri.EscapeDataString(v ?? "");
            var url = authorizeUrl + (authorizeUrl.Query.Length > 0 ? "&" : "?")
                + $"client_id={E(clientId)}&redirect_uri={E(redirectUrl?.ToString())}&response_type=token&scope={E(scope)}&email={E(email.Trim())}";
            using (var http = new HttpClient(new HttpClientHandler { AllowAutoRedirect = false }))
            using (var response = http.GetAsync(url).GetAwaiter().GetResult())
            {
                var fragment = response.Headers.Location?.OriginalString ?? "";
                var hash = fragment.IndexOf('#');
                if (hash < 0) return null;
                return fragment.Substring(hash + 1).Split('&').Select(p => p.Split(new[] { '=' }, 2))
                    .Where(p => p[0] == "access_token" && p.Length == 2).Select(p => Uri.UnescapeDataString(p[1])).FirstOrDefault();
            }
        }
    }
}

namespace Xamarin.Auth
{
    public class Account
    {
        public Account(string username, IDictionary<string, string> properties) { Username = username; Properties = new Dictionary<string, string>(properties); }
        public string Username { get; }
        public Dictionary<string, string> Properties { get; }
    }

    public class AuthenticatorCompletedEventArgs : EventArgs
    {
        public AuthenticatorCompletedEventArgs(Account account) { Account = account; }
        public Account Account { get; }
        public bool IsAuthenticated => Account != null;
    }

    public class OAuth2Authenticator
    {
        readonly string clientId, scope;
        readonly Uri authorizeUrl, redirectUrl;

        public OAuth2Authenticator(string clientId, string scope, Uri authorizeUrl, Uri redirectUrl)
        {
            this.clientId = clientId; this.scope = scope; this.authorizeUrl = authorizeUrl; this.redirectUrl = redirectUrl;
        }

        public event EventHandler<AuthenticatorCompletedEventArgs> Completed;

        /// <summary>Started, the intent runs the sign-in in the background and raises Completed on
        /// the UI thread.</summary>
        public Intent GetUI(Context context) => new Intent(context, typeof(OAuth2Authenticator))
        {
            Launch = from => AndroidDevice.RunInBackground(() =>
            {
                string token = null;
                try { token = IdentityFlow.Authorize(authorizeUrl, clientId, redirectUrl, scope); }
                catch (Exception e) { Android.Util.Log.Error("Xamarin.Auth", e.Message); }
                var account = token == null ? null : new Account("", new Dictionary<string, string> { ["access_token"] = token });
                UiThread.Post(() => Completed?.Invoke(this, new AuthenticatorCompletedEventArgs(account)));
            })
        };
    }
}

namespace Microsoft.WindowsAzure.MobileServices
{
    public enum MobileServiceAuthenticationProvider { MicrosoftAccount, Google, Twitter, Facebook }

    public class MobileServiceUser
    {
        public MobileServiceUser(string userId) { UserId = userId; }
        public string UserId { get; }
        public string MobileServiceAuthenticationToken { get; set; }
    }

    /// <summary>Signs in through the same identity stand-in: the client's address is the authorize
    /// address, the redirect is "done" beside it; the user id answered is the access token, which
    /// the app hands to the backend's /me.</summary>
    public class MobileServiceClient
    {
        public MobileServiceClient(string applicationUrl) { ApplicationUri = new Uri(applicationUrl); }
        public Uri ApplicationUri { get; }

        public Task<MobileServiceUser> LoginAsync(Context context, MobileServiceAuthenticationProvider provider)
        {
            var done = new TaskCompletionSource<MobileServiceUser>();
            AndroidDevice.RunInBackground(() =>
            {
                try
                {
                    var token = IdentityFlow.Authorize(ApplicationUri, "self", new Uri(ApplicationUri, "done"), provider.ToString());
                    if (token == null) done.SetException(new InvalidOperationException("Authentication was cancelled by the user."));
                    else done.SetResult(new MobileServiceUser(token) { MobileServiceAuthenticationToken = token });
                }
                catch (Exception e) { done.SetException(e); }
            });
            return done.Task;
        }
    }
}

namespace com.refractored.monodroidtoolkit.imageloader
{
    using Android.Graphics;
    using Android.Widget;

    /// <summary>Fetches the address in the background (errors swallowed) and sets the bitmap on the
    /// UI thread; fetched images are kept in memory.</summary>
    public class ImageLoader
    {
        static readonly HttpClient http = new HttpClient();
        readonly Dictionary<string, Bitmap> cache = new Dictionary<string, Bitmap>();

        /// <summary>
        /// The cache sizes are ignored. No disk cache is kept, and the memory cache grows with
        /// every distinct address until the loader is dropped.
        /// </summary>
        public ImageLoader(Context context, int memoryCacheSizeMb, int diskCacheSizeMb) { }

        /// <summary>
        /// The default resource id is never used, so the view keeps whatever it showed until the
        /// fetch ends, and keeps it for good when the fetch fails. The refractored loader shows
        /// that resource while loading.
        /// </summary>
        public void DisplayImage(string url, ImageView imageView, int defaultResourceId)
        {
            lock (cache)
                if (cache.TryGetValue(url, out var cached)) { imageView.SetImageBitmap(cached); return; }
            AndroidDevice.RunInBackground(() =>
            {
                try
                {
                    var bitmap = new Bitmap(http.GetByteArrayAsync(url).GetAwaiter().GetResult());
                    lock (cache) cache[url] = bitmap;
                    UiThread.Post(() => imageView.SetImageBitmap(bitmap));
                }
                catch (Exception) { }
            });
        }
    }
}

namespace Plugin.CurrentActivity
{
    public interface ICurrentActivity
    {
        Activity Activity { get; set; }
    }

    public static class CrossCurrentActivity
    {
        sealed class Implementation : ICurrentActivity { public Activity Activity { get; set; } }
        public static ICurrentActivity Current { get; } = new Implementation();
    }
}

namespace SQLite.Net.Platform.XamarinAndroid
{
    public class SQLitePlatformAndroid : SQLite.Net.Interop.ISQLitePlatform { }
}
