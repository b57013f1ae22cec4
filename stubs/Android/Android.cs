// Stand-in for Android and Xamarin.Android (Android.App, Android.Content, Android.OS,
// Android.Runtime, Android.Util, Android.Media, Android.Net, Android.Webkit, Android.Support.V4):
// only the members the head calls. Activities live on the single app UI thread (UiThread);
// what leaves the app (intents to other apps, notifications, logs) is recorded in AndroidDevice.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using SyraLix.Stubs.Droid;

namespace Android.Runtime
{
    public enum JniHandleOwnership { DoNotTransfer = 0, TransferLocalRef = 1, TransferGlobalRef = 2 }

    [AttributeUsage(AttributeTargets.All)]
    public sealed class PreserveAttribute : Attribute
    {
        public bool AllMembers;
        public bool Conditional;
    }
}

namespace Android.OS
{
    /// <summary>A key/value bag (intent extras, saved state).</summary>
    public class Bundle
    {
        readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public ICollection<string> KeySet() => values.Keys.ToList();
        public object Get(string key) => values.TryGetValue(key, out var v) ? v : null;
        public string GetString(string key) => Get(key) as string;
        public void PutString(string key, string value) => values[key] = value;
        internal void Put(string key, object value) => values[key] = value;
        public override string ToString() => string.Join(", ", values.Select(kv => kv.Key + "=" + Show(kv.Value)));
        static string Show(object v) => v is string[] a ? "[" + string.Join(", ", a) + "]" : v is Intent i ? "{" + i + "}" : v?.ToString();
    }

    public enum BuildVersionCodes { Lollipop = 21, Tiramisu = 33 }

    public static class Build
    {
        public static class VERSION
        {
            /// <summary>A fixed recent level.</summary>
            public static BuildVersionCodes SdkInt => BuildVersionCodes.Tiramisu;
        }
    }
}

namespace Android.Content.PM
{
    public enum ScreenOrientation { Unspecified = -1, Portrait = 1, SensorPortrait = 7 }
}

namespace Android.Content
{
    public enum FileCreationMode { Private = 0 }

    [Flags]
    public enum ActivityFlags { ClearTop = 0x04000000, NewTask = 0x10000000 }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class BroadcastReceiverAttribute : Attribute
    {
        public string Permission { get; set; }
    }

    public class Resources
    {
        public Android.Util.DisplayMetrics DisplayMetrics { get; } = new Android.Util.DisplayMetrics();
    }

    public interface ISharedPreferences
    {
        ISharedPreferencesEditor Edit();
        string GetString(string key, string defValue);
    }

    public interface ISharedPreferencesEditor
    {
        ISharedPreferencesEditor PutString(string key, string value);
        bool Commit();
    }

    /// <summary>Shared preferences kept in memory for the life of the process.</summary>
    internal sealed class SharedPreferences : ISharedPreferences, ISharedPreferencesEditor
    {
        internal readonly Dictionary<string, string> Values = new Dictionary<string, string>();
        /// <summary>
        /// Edit returns this same object, so PutString changes values at once and Commit only
        /// returns true; on Android editor changes take effect only on Commit or Apply, and Commit
        /// returns false when the write fails.
        /// </summary>
        public ISharedPreferencesEditor Edit() => this;
        public string GetString(string key, string defValue) { lock (Values) return Values.TryGetValue(key, out var v) ? v : defValue; }
        public ISharedPreferencesEditor PutString(string key, string value) { lock (Values) Values[key] = value; return this; }
        public bool Commit() => true;
    }

    public class Context
    {
        public const string NotificationService = "notification";
        static readonly Dictionary<string, SharedPreferences> preferences = new Dictionary<string, SharedPreferences>();

        public virtual string PackageName => AndroidDevice.PackageName;
        public virtual Resources Resources { get; } = new Resources();
        public virtual Android.Content.Res.AssetManager Assets { get; } = new Android.Content.Res.AssetManager();

        /// <summary>An intent naming an activity type starts it (on the UI thread, after the current
        /// work); one that names none goes to another app and is recorded for the device.</summary>
        public virtual void StartActivity(Intent intent) => AndroidDevice.StartActivity(this, intent);

        /// <summary>
        /// Any name other than "notification" gives null here, whereas Android returns the matching
        /// system service for its other service names.
        /// </summary>
        public virtual object GetSystemService(string name) => name == NotificationService ? Android.App.NotificationManager.Instance : null;

        public virtual ISharedPreferences GetSharedPreferences(string name, FileCreationMode mode)
        {
            lock (preferences)
            {
                if (!preferences.TryGetValue(name ?? "", out var p)) preferences[name ?? ""] = p = new SharedPreferences();
                return p;
            }
        }
    }

    public class Intent
    {
        public const string ActionSend = "android.intent.action.SEND";
        public const string ActionView = "android.intent.action.VIEW";
        public const string ActionChooser = "android.intent.action.CHOOSER";
        public const string ExtraText = "android.intent.extra.TEXT";
        public const string ExtraEmail = "android.intent.extra.EMAIL";
        public const string ExtraSubject = "android.intent.extra.SUBJECT";
        public const string ExtraIntent = "android.intent.extra.INTENT";
        public const string ExtraTitle = "android.intent.extra.TITLE";

        public Intent() { }
        public Intent(string action) { Action = action; }
        public Intent(string action, Android.Net.Uri uri) { Action = action; Data = uri; }
        public Intent(Context packageContext, Type type) { Component = type; }

        public string Action { get; private set; }
        public string Type { get; private set; }
        public Android.Net.Uri Data { get; private set; }
        public ActivityFlags Flags { get; private set; }
        /// <summary>The activity class the intent names, or null for an intent to another app.</summary>
        public Type Component { get; }
        public Bundle Extras { get; private set; }
        /// <summary>Set by library stand-ins whose UI is not an activity (the sign-in page).</summary>
        internal Action<Context> Launch { get; set; }

        public Intent SetAction(string action) { Action = action; return this; }
        public Intent SetType(string type) { Type = type; return this; }
        public Intent AddFlags(ActivityFlags flags) { Flags |= flags; return this; }
        public Intent PutExtra(string name, string value) => Put(name, value);
        public Intent PutExtra(string name, string[] value) => Put(name, value);
        Intent Put(string name, object value) { (Extras ??= new Bundle()).Put(name, value); return this; }

        public static Intent CreateChooser(Intent target, string title) =>
            new Intent(ActionChooser).Put(ExtraIntent, target).Put(ExtraTitle, title);

        public override string ToString() =>
            string.Join("; ", new[] { Component != null ? "component=" + Component.Name : null, Action != null ? "action=" + Action : null,
                Type != null ? "type=" + Type : null, Data != null ? "data=" + Data : null, Extras != null ? "extras: " + Extras : null }.Where(s => s != null));
    }
}

namespace Android.Content.Res
{
    /// <summary>The app's assets: files under "Assets" beside the running app.</summary>
    public class AssetManager
    {
        public string Root => System.IO.Path.Combine(AppContext.BaseDirectory, "Assets");
    }
}

namespace Android.Util
{
    public class DisplayMetrics
    {
        /// <summary>
        /// Stays 1 unless set, whereas on a device it reports the screen's actual density.
        /// </summary>
        public float Density { get; set; } = 1f;
    }

    /// <summary>Log lines are kept in AndroidDevice.Log (not printed).</summary>
    public static class Log
    {
        public static int Info(string tag, string msg) => Write("I", tag, msg);
        public static int Verbose(string tag, string msg) => Write("V", tag, msg);
        public static int Warn(string tag, string msg) => Write("W", tag, msg);
        public static int Error(string tag, string msg) => Write("E", tag, msg);
        /// <summary>
        /// Always returns 0; Android's Log methods return the number of bytes written.
        /// </summary>
        static int Write(string level, string tag, string msg) { AndroidDevice.AddLog(level + "/" + tag + ": " + msg); return 0; }
    }
}

namespace Android.Net
{
    public class Uri
    {
        readonly string text;
        Uri(string text) { this.text = text; }
        public static Uri Parse(string uriString) => new Uri(uriString);
        public override string ToString() => text;
    }
}

namespace Android.Media
{
    public enum RingtoneType { Notification = 2 }

    public static class RingtoneManager
    {
        public static Android.Net.Uri GetDefaultUri(RingtoneType type) => Android.Net.Uri.Parse("content://settings/system/notification_sound");
    }
}

namespace Android.Webkit
{
    public interface IValueCallback { void OnReceiveValue(object value); }

    /// <summary>The web views' cookie store; nothing here sets cookies, removing counts.</summary>
    public class CookieManager
    {
        public static CookieManager Instance { get; } = new CookieManager();
        public int RemoveAllCount { get; private set; }
        /// <summary>
        /// The callback runs at once with true; Android runs it later with whether any cookies were
        /// removed.
        /// </summary>
        public void RemoveAllCookies(IValueCallback callback) { RemoveAllCount++; callback?.OnReceiveValue(true); }
        public void RemoveAllCookie() => RemoveAllCount++;
    }
}

namespace Android
{
    public static class Resource
    {
        public static class Layout
        {
            public const int SimpleSpinnerItem = 17367048;
            public const int SimpleSpinnerDropDownItem = 17367049;
        }
    }
}

namespace Android.App
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActivityAttribute : Attribute
    {
        public string Label { get; set; }
        public string Icon { get; set; }
        public string Theme { get; set; }
        public bool MainLauncher { get; set; }
        public ScreenOrientation ScreenOrientation { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ApplicationAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ServiceAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class IntentFilterAttribute : Attribute
    {
        public IntentFilterAttribute(string[] actions) { Actions = actions; }
        public string[] Actions { get; }
        public string[] Categories { get; set; }
    }

    public class Application : Context
    {
        readonly List<IActivityLifecycleCallbacks> callbacks = new List<IActivityLifecycleCallbacks>();

        protected Application() { }
        public Application(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) { }

        /// <summary>The running application (after the device created it), else Forms' context.</summary>
        public static global::Android.Content.Context Context => (global::Android.Content.Context)AndroidDevice.Application ?? Xamarin.Forms.Forms.Context;

        public virtual void OnCreate() { }
        public virtual void OnTerminate() { }
        public void RegisterActivityLifecycleCallbacks(IActivityLifecycleCallbacks callback) { lock (callbacks) callbacks.Add(callback); }
        public void UnregisterActivityLifecycleCallbacks(IActivityLifecycleCallbacks callback) { lock (callbacks) callbacks.Remove(callback); }

        internal void Raise(Action<IActivityLifecycleCallbacks> call)
        {
            IActivityLifecycleCallbacks[] list;
            lock (callbacks) list = callbacks.ToArray();
            foreach (var c in list) call(c);
        }

        public interface IActivityLifecycleCallbacks
        {
            void OnActivityCreated(Activity activity, Bundle savedInstanceState);
            void OnActivityDestroyed(Activity activity);
            void OnActivityPaused(Activity activity);
            void OnActivityResumed(Activity activity);
            void OnActivitySaveInstanceState(Activity activity, Bundle outState);
            void OnActivityStarted(Activity activity);
            void OnActivityStopped(Activity activity);
        }
    }

    /// <summary>An activity; AndroidDevice keeps the stack and drives the lifecycle.</summary>
    public class Activity : Context
    {
        public bool IsFinishing { get; private set; }
        public Intent Intent { get; internal set; }

        protected virtual void OnCreate(Bundle savedInstanceState) => AndroidDevice.Application?.Raise(c => c.OnActivityCreated(this, savedInstanceState));
        protected virtual void OnStart() => AndroidDevice.Application?.Raise(c => c.OnActivityStarted(this));
        protected virtual void OnResume() => AndroidDevice.Application?.Raise(c => c.OnActivityResumed(this));
        protected virtual void OnPause() => AndroidDevice.Application?.Raise(c => c.OnActivityPaused(this));
        protected virtual void OnStop() => AndroidDevice.Application?.Raise(c => c.OnActivityStopped(this));
        protected virtual void OnDestroy() => AndroidDevice.Application?.Raise(c => c.OnActivityDestroyed(this));

        internal void DoCreate(Bundle b) => OnCreate(b);
        internal void DoStart() => OnStart();
        internal void DoResume() => OnResume();
        internal void DoPause() => OnPause();
        internal void DoStop() => OnStop();
        internal void DoDestroy() => OnDestroy();

        /// <summary>Back goes to OnBackPressed on key-up, as on Android.</summary>
        public virtual bool OnKeyUp(Keycode keyCode, KeyEvent e)
        {
            if (keyCode != Keycode.Back) return false;
            OnBackPressed();
            return true;
        }

        public virtual void OnBackPressed() => Finish();

        /// <summary>Runs the action at once on the UI thread, else queues it there.</summary>
        public void RunOnUiThread(Action action)
        {
            if (UiThread.IsCurrent) action(); else UiThread.Post(action);
        }

        public virtual void Finish()
        {
            if (IsFinishing) return;
            IsFinishing = true;
            AndroidDevice.FinishActivity(this);
        }
    }

    public class Service : Context { }

    public enum ProgressDialogStyle { Spinner = 0, Horizontal = 1 }

    /// <summary>Keeps what is set; the device reads IsShowing (AndroidDevice.IsProgressShowing).</summary>
    public class ProgressDialog
    {
        internal static readonly List<ProgressDialog> All = new List<ProgressDialog>();

        public ProgressDialog(Context context) { lock (All) All.Add(this); }
        public bool Indeterminate { get; set; }
        public bool IsShowing { get; private set; }
        public bool Cancelable { get; private set; } = true;
        public string Message { get; private set; }
        public ProgressDialogStyle Style { get; private set; }
        public void SetProgressStyle(ProgressDialogStyle style) => Style = style;
        public void SetCancelable(bool flag) => Cancelable = flag;
        public void SetMessage(string message) => Message = message;
        public void Show() => IsShowing = true;
        public void Dismiss() => IsShowing = false;
    }

    [Flags]
    public enum PendingIntentFlags { OneShot = 0x40000000 }

    public class PendingIntent
    {
        PendingIntent(Intent intent) { Intent = intent; }
        public Intent Intent { get; }
        /// <summary>
        /// Context, requestCode and flags are ignored and each call makes a new object; Android
        /// uses the request code and flags to decide whether a matching existing PendingIntent is
        /// reused, updated or one-shot.
        /// </summary>
        public static PendingIntent GetActivity(Context context, int requestCode, Intent intent, PendingIntentFlags flags) => new PendingIntent(intent);
    }

    public class Notification
    {
        public int SmallIcon { get; internal set; }
        public string ContentTitle { get; internal set; }
        public string ContentText { get; internal set; }
        public string BigText { get; internal set; }
        public bool AutoCancel { get; internal set; }
        public PendingIntent ContentIntent { get; internal set; }
        public int LightsArgb { get; internal set; }
        public Android.Net.Uri Sound { get; internal set; }
        public override string ToString() => ContentTitle + ": " + (BigText ?? ContentText);
    }

    /// <summary>Notifications are recorded (AndroidDevice.Notifications); the same id replaces.</summary>
    public class NotificationManager
    {
        internal static readonly NotificationManager Instance = new NotificationManager();
        public void Notify(int id, Notification notification) => AndroidDevice.AddNotification(id, notification);
    }
}

namespace Android.Support.V4.App
{
    using Android.App;

    public static class NotificationCompat
    {
        public class Style { internal string Text; }

        public class BigTextStyle : Style
        {
            public BigTextStyle BigText(string text) { Text = text; return this; }
        }

        public class Builder
        {
            readonly Notification n = new Notification();
            public Builder(Context context) { }
            public Builder SetSmallIcon(int icon) { n.SmallIcon = icon; return this; }
            public Builder SetContentTitle(string title) { n.ContentTitle = title; return this; }
            public Builder SetContentText(string text) { n.ContentText = text; return this; }
            public Builder SetAutoCancel(bool autoCancel) { n.AutoCancel = autoCancel; return this; }
            public Builder SetContentIntent(PendingIntent intent) { n.ContentIntent = intent; return this; }
            public Builder SetStyle(Style style) { n.BigText = style?.Text; return this; }
            /// <summary>
            /// The on and off times are dropped, and Build hands back the same Notification each
            /// time, whereas Android builds a new one per call.
            /// </summary>
            public Builder SetLights(int argb, int onMs, int offMs) { n.LightsArgb = argb; return this; }
            public Builder SetSound(Android.Net.Uri sound) { n.Sound = sound; return this; }
            public Notification Build() => n;
        }
    }
}
