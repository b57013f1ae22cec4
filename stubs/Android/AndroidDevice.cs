// Not a stand-in of a published API: the device's side of the Android stand-in. The app runs on
// one dedicated UI thread (UiThread, with a SynchronizationContext, like Android's main looper);
// AndroidDevice launches the head, keeps the activity stack and records what leaves the app, and
// lets the device (stubs/Device) and tests act as the user: keys, dialogs, map taps, pushes.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Views;
using Xamarin.Forms.Platform.Android;

namespace SyraLix.Stubs.Droid
{
    /// <summary>The app's single UI thread. Everything the app does runs here: activities,
    /// Device.BeginInvokeOnMainThread, timers, and the continuations of awaits started here.</summary>
    public static class UiThread
    {
        static readonly BlockingCollection<Action> queue = new BlockingCollection<Action>();
        static readonly Thread thread;
        static int pending;

        static UiThread()
        {
            thread = new Thread(Loop) { IsBackground = true, Name = "android-ui" };
            thread.Start();
        }

        sealed class Context : SynchronizationContext
        {
            public override void Post(SendOrPostCallback d, object state) => UiThread.Post(() => d(state));
            public override void Send(SendOrPostCallback d, object state) => Invoke(() => d(state));
            public override SynchronizationContext CreateCopy() => this;
        }

        public static SynchronizationContext SynchronizationContext { get; } = new Context();
        public static bool IsCurrent => Thread.CurrentThread == thread;
        /// <summary>True when no work is queued or running on the UI thread.</summary>
        public static bool IsIdle => Volatile.Read(ref pending) == 0;

        static void Loop()
        {
            SynchronizationContext.SetSynchronizationContext(SynchronizationContext);
            foreach (var action in queue.GetConsumingEnumerable())
            {
                try { action(); }
                catch (Exception e) { AndroidDevice.ReportError(e); }
                finally { Interlocked.Decrement(ref pending); }
            }
        }

        public static void Post(Action action)
        {
            Interlocked.Increment(ref pending);
            queue.Add(action);
        }

        /// <summary>Runs the action on the UI thread and waits; exceptions reach the caller.</summary>
        public static void Invoke(Action action) => Invoke<object>(() => { action(); return null; });

        /// <summary>Runs the function on the UI thread and waits for its result; with a timeout, a
        /// UI thread blocked for all of it throws TimeoutException instead of hanging the caller.</summary>
        public static T Invoke<T>(Func<T> func, TimeSpan? timeout = null)
        {
            if (IsCurrent) return func();
            var tcs = new TaskCompletionSource<T>(TaskCreationOptions.RunContinuationsAsynchronously);
            Post(() => { try { tcs.SetResult(func()); } catch (Exception e) { tcs.SetException(e); } });
            if (timeout != null && !tcs.Task.Wait(timeout.Value)) throw new TimeoutException("the app's UI thread is blocked");
            return tcs.Task.GetAwaiter().GetResult();
        }

        /// <summary>Waits until the UI thread and the stand-ins' background work (sign-in, image
        /// fetches) have been idle for <paramref name="quiet"/>; false on timeout.</summary>
        public static bool WaitIdle(TimeSpan timeout, TimeSpan? quiet = null)
        {
            var q = quiet ?? TimeSpan.FromMilliseconds(50);
            var end = DateTime.UtcNow + timeout;
            var idleSince = DateTime.MaxValue;
            while (DateTime.UtcNow < end)
            {
                if (AndroidDevice.IsIdle)
                {
                    if (idleSince == DateTime.MaxValue) idleSince = DateTime.UtcNow;
                    if (DateTime.UtcNow - idleSince >= q) return true;
                }
                else idleSince = DateTime.MaxValue;
                Thread.Sleep(5);
            }
            return false;
        }
    }

    /// <summary>A dialog waiting for the user: an alert, an action sheet, or a text prompt (the
    /// sign-in e-mail). Buttons in display order.</summary>
    public sealed class PendingDialog
    {
        readonly Action<string> answer;

        internal PendingDialog(string kind, string title, string message, IEnumerable<string> buttons, string cancel, Action<string> answer)
        {
            Kind = kind; Title = title; Message = message; CancelButton = cancel;
            Buttons = buttons.Where(b => b != null).ToList();
            this.answer = answer;
        }

        /// <summary>"alert", "actionsheet" or "prompt".</summary>
        public string Kind { get; }
        public string Title { get; }
        public string Message { get; }
        public IReadOnlyList<string> Buttons { get; }
        public string CancelButton { get; }

        /// <summary>Alert and action sheet: the text of the button pressed. Prompt: the text typed
        /// (null cancels).</summary>
        public void Answer(string buttonOrText)
        {
            if (!AndroidDevice.RemoveDialog(this)) return;
            UiThread.Post(() => answer(buttonOrText));
        }

        public void Cancel() => Answer(Kind == "prompt" ? null : CancelButton);

        public override string ToString() => $"[{Kind}] {Title}: {Message} ({string.Join(" | ", Buttons)})";
    }

    public static class AndroidDevice
    {
        static readonly List<Activity> activities = new List<Activity>();
        static readonly List<PendingDialog> dialogs = new List<PendingDialog>();
        static readonly List<Intent> intents = new List<Intent>();
        static readonly List<(int Id, Notification Notification)> notifications = new List<(int, Notification)>();
        static readonly List<string> log = new List<string>();
        static readonly List<Exception> errors = new List<Exception>();
        static int background;

        /// <summary>The package name that Context.PackageName answers.</summary>
        public static string PackageName { get; set; } = "co.syralix.ui.android.syralix";
        /// <summary>The head's assembly (set by Launch, or by Forms.Init from the activity).</summary>
        public static Assembly HeadAssembly { get; internal set; }
        public static Application Application { get; private set; }
        public static Xamarin.Forms.Application FormsApplication { get; internal set; }
        /// <summary>The activity on top of the stack (the one shown), or null.</summary>
        public static Activity CurrentActivity { get { lock (activities) return activities.LastOrDefault(); } }
        public static IReadOnlyList<Activity> Activities { get { lock (activities) return activities.ToList(); } }
        public static bool QuitRequested { get; internal set; }

        /// <summary>Answers the sign-in page's e-mail question (argument: the authorize address);
        /// null or empty cancels. When not set, the question waits in the dialog queue as a
        /// "prompt".</summary>
        public static Func<string, string> OAuthEmailPrompt { get; set; }

        public static bool IsIdle => UiThread.IsIdle && Volatile.Read(ref background) == 0;
        public static bool IsProgressShowing { get { lock (ProgressDialog.All) return ProgressDialog.All.Any(p => p.IsShowing); } }

        public static IReadOnlyList<PendingDialog> PendingDialogs { get { lock (dialogs) return dialogs.ToList(); } }
        public static PendingDialog CurrentDialog { get { lock (dialogs) return dialogs.FirstOrDefault(); } }
        /// <summary>Intents to other apps (share chooser, e-mail, Device.OpenUri's VIEW), in order.</summary>
        public static IReadOnlyList<Intent> ExternalIntents { get { lock (intents) return intents.ToList(); } }
        /// <summary>Every Notify, in order (a repeated id replaces the earlier one on a phone).</summary>
        public static IReadOnlyList<(int Id, Notification Notification)> Notifications { get { lock (notifications) return notifications.ToList(); } }
        public static IReadOnlyList<string> Log { get { lock (log) return log.ToList(); } }
        /// <summary>Exceptions that escaped work on the UI thread (a phone would crash).</summary>
        public static IReadOnlyList<Exception> Errors { get { lock (errors) return errors.ToList(); } }

        /// <summary>Starts the head as the launcher would: its [Application] class made with
        /// (IntPtr.Zero, DoNotTransfer) and OnCreate, then its MainLauncher activity. Returns at
        /// once; use UiThread.WaitIdle.</summary>
        public static void Launch(Assembly head)
        {
            HeadAssembly = head;
            UiThread.Post(() =>
            {
                var appType = head.GetTypes().FirstOrDefault(t => t.GetCustomAttribute<ApplicationAttribute>() != null && typeof(Application).IsAssignableFrom(t));
                if (appType != null)
                {
                    Application = (Application)Activator.CreateInstance(appType, IntPtr.Zero, Android.Runtime.JniHandleOwnership.DoNotTransfer);
                    Application.OnCreate();
                }
                var main = head.GetTypes().First(t => t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true);
                Launch(main, new Intent(Application, main));
            });
        }

        internal static void StartActivity(Context from, Intent intent)
        {
            if (intent.Launch != null) { intent.Launch(from); return; }
            if (intent.Component != null && typeof(Activity).IsAssignableFrom(intent.Component))
            {
                UiThread.Post(() => Launch(intent.Component, intent));
                return;
            }
            lock (intents) intents.Add(intent);
        }

        static void Launch(Type type, Intent intent)
        {
            var previous = CurrentActivity;
            var activity = (Activity)Activator.CreateInstance(type);
            activity.Intent = intent;
            lock (activities) activities.Add(activity);
            previous?.DoPause();
            activity.DoCreate(null);
            activity.DoStart();
            activity.DoResume();
            previous?.DoStop();
        }

        internal static void FinishActivity(Activity activity)
        {
            UiThread.Post(() =>
            {
                bool wasTop;
                lock (activities) { wasTop = activities.LastOrDefault() == activity; activities.Remove(activity); }
                if (wasTop) { activity.DoPause(); activity.DoStop(); }
                activity.DoDestroy();
                if (wasTop) { var next = CurrentActivity; next?.DoStart(); next?.DoResume(); }
            });
        }

        /// <summary>Presses and releases a key on the shown activity; the activity's answer.</summary>
        public static bool PressKey(Keycode key) =>
            UiThread.Invoke(() => CurrentActivity?.OnKeyUp(key, new KeyEvent(KeyEventActions.Up, key)) ?? false);

        /// <summary>Taps the map at a point: raises MapClick on the given map, else on the map of
        /// the page shown (the last map renderer made for a visible page).</summary>
        public static void TapMap(double latitude, double longitude, Android.Gms.Maps.GoogleMap map = null) => UiThread.Invoke(() =>
        {
            map ??= Maps.LastOrDefault();
            map?.RaiseMapClick(new Android.Gms.Maps.Model.LatLng(latitude, longitude));
        });

        /// <summary>The GoogleMaps of the map renderers on the pages shown.</summary>
        public static IReadOnlyList<Android.Gms.Maps.GoogleMap> Maps => UiThread.Invoke(() =>
            Platform.VisibleRenderers.OfType<Xamarin.Forms.Maps.Android.MapRenderer>()
                .Select(r => (r.Control as Android.Gms.Maps.MapView)?.Map).Where(m => m != null).ToList());

        /// <summary>Delivers a push message with extra "message" to the app's GCM service.</summary>
        public static void DeliverPush(string message) => DeliverPush(new Dictionary<string, string> { ["message"] = message });

        /// <summary>Delivers a push message with these extras to the app's GCM service (OnMessage).</summary>
        public static void DeliverPush(IDictionary<string, string> extras) => UiThread.Invoke(() =>
        {
            var intent = new Intent("com.google.android.c2dm.intent.RECEIVE");
            foreach (var kv in extras) intent.PutExtra(kv.Key, kv.Value);
            var service = Gcm.Client.GcmClient.GetService(CurrentActivity ?? (Context)Application);
            service.OnMessage(service, intent);
        });

        internal static void AddDialog(PendingDialog d) { lock (dialogs) dialogs.Add(d); }
        internal static bool RemoveDialog(PendingDialog d) { lock (dialogs) return dialogs.Remove(d); }
        internal static void AddIntent(Intent i) { lock (intents) intents.Add(i); }
        internal static void AddNotification(int id, Notification n) { lock (notifications) notifications.Add((id, n)); }
        internal static void AddLog(string line) { lock (log) { log.Add(line); if (log.Count > 2000) log.RemoveAt(0); } }

        internal static void ReportError(Exception e)
        {
            lock (errors) errors.Add(e);
            Console.Error.WriteLine("[android] unhandled on the UI thread: " + e);
        }

        /// <summary>Runs work off the UI thread, counted as busy for IsIdle.</summary>
        internal static void RunInBackground(Action work)
        {
            Interlocked.Increment(ref background);
            Task.Run(() =>
            {
                try { work(); }
                catch (Exception e) { ReportError(e); }
                finally { Interlocked.Decrement(ref background); }
            });
        }

        /// <summary>Asks the user a question from background work; not busy while waiting.</summary>
        internal static string Ask(string title, string message)
        {
            if (OAuthEmailPrompt != null) return OAuthEmailPrompt(message);
            var done = new TaskCompletionSource<string>(TaskCreationOptions.RunContinuationsAsynchronously);
            AddDialog(new PendingDialog("prompt", title, message, new[] { "OK", "Cancel" }, "Cancel", t => done.TrySetResult(t)));
            Interlocked.Decrement(ref background);
            try { return done.Task.GetAwaiter().GetResult(); }
            finally { Interlocked.Increment(ref background); }
        }
    }
}
