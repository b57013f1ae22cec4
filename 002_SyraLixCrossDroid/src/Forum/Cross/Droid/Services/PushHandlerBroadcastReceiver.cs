/*
 * Receives push messages on Android and registers the device with an Azure Notification Hub. The
 * broadcast receiver's attributes route message, registration and retry intents to
 * NotificationService through the Gcm.Client base class. On registration, the service clears the
 * previous hub registration and registers again with the stored tags plus the application tag. It
 * records the outcome in App.Context.NotificationRegistrationCompleted, and the error callbacks
 * reset that flag. Each incoming message is saved to shared preferences and, if it carries text,
 * shown as a system notification.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Util;
using Gcm.Client;
using WindowsAzure.Messaging;
using Android.Media;
using Xamarin.Forms.Platform.Android;
using Android.Graphics;
using SyraLix.Cross;
using SyraLix.Cross.Droid;
using SyraLix.Logic.Contracts;
using SyraLix.Logic.Resources;
using CommonServiceLocator;
using Newtonsoft.Json;

[assembly: Xamarin.Forms.Dependency(typeof(Forum.Cross.Droid.Services.NotificationService))]

namespace Forum.Cross.Droid.Services
{
    [BroadcastReceiver(Permission = Constants.PERMISSION_GCM_INTENTS)]
    [IntentFilter(new string[] { Constants.INTENT_FROM_GCM_MESSAGE },
            Categories = new string[] { "co.syralix.ui.android.syralix" })]
    [IntentFilter(new string[] { Constants.INTENT_FROM_GCM_REGISTRATION_CALLBACK },
        Categories = new string[] { "co.syralix.ui.android.syralix" })]
    [IntentFilter(new string[] { Constants.INTENT_FROM_GCM_LIBRARY_RETRY },
        Categories = new string[] { "co.syralix.ui.android.syralix" })]
    public class PushHandlerBroadcastReceiver : GcmBroadcastReceiverBase<NotificationService>{
        public const string TAG = NotificationConstants.ApplicationTag;
        public const string Title = NotificationConstants.NotificationsTitle;

        // Static initializers run in textual order, so ProjectId is assigned before SENDER_IDS
        // reads it.
        private static string ProjectId = "YOUR_GCM_SENDER_ID";
        public static string[] SENDER_IDS = new string[] { ProjectId };
    }

    [Service] //Must use the service tag
    public class NotificationService: GcmServiceBase, INotificationService
    {
        public static string myRegistrationID { get; private set; }
         
        /// <summary>
        /// The sender id list from the receiver is handed to GcmServiceBase, so both classes share
        /// one source of sender ids.
        /// </summary>
        public NotificationService()
            : base(PushHandlerBroadcastReceiver.SENDER_IDS)
        {
            Log.Info(PushHandlerBroadcastReceiver.TAG, "NotificationService() constructor");
        }

        public void RegisterNotifications()
        {
            App.Context.RegisterToNotifications();
        }

        public void UnregisterNotifications()
        {
            App.Context.UnregisterNotifications();
        }

        /// <summary>
        /// Holds the hub built by the latest OnRegistered or OnUnRegistered call; each of those
        /// calls replaces it.
        /// </summary>
        private NotificationHub myHub { get; set; }

        protected override void OnRegistered(Context context, string registrationId)
        {
            // The flag is cleared first, so it stays false while registration runs and also when
            // an empty registration id skips the whole block.
            App.Context.NotificationRegistrationCompleted = false;
            if(!string.IsNullOrEmpty(registrationId)){
                Log.Verbose(PushHandlerBroadcastReceiver.TAG, "GCM Registered: " + registrationId);
                var connectionString = App.Locator.SettingsService.GetSetting("NotificationsConnectionString");
                var notificationHubName = App.Locator.SettingsService.GetSetting("NotificationsHubName");
                myHub = new NotificationHub(notificationHubName, connectionString, context);

                try
                {
                    // Drops any registration this hub already has for the device before
                    // registering again with the current tag set.
                    myHub.Unregister();

                    // Tags are stored as a JSON array string; when none is stored, the list starts
                    // empty, while a stored value of ["a","b"] yields a and b.
                    var jsonTags = App.Locator.SettingsService.GetStorageValue<string>("Tags", null);
                    var tags = string.IsNullOrEmpty(jsonTags) ? new List<string>() : JsonConvert.DeserializeObject<List<string>>(jsonTags);
                    // The application tag is always appended, so the hub registration never has an
                    // empty tag list; the ["a","b"] example ends with three tags.
                    tags.Add(PushHandlerBroadcastReceiver.TAG);
                    //now register with the notification hub using the tags
                    myHub.Register(registrationId, tags.ToArray());
                    App.Context.NotificationRegistrationCompleted = true;
                }
                catch (Exception)
                {
                    // A failure to unregister, read tags or register leaves the flag false, so the
                    // app can tell that registration did not complete.
                    App.Context.NotificationRegistrationCompleted = false;
                }
            }
        }

        protected override void OnUnRegistered(Context context, string registrationId)
        {
            // Only an exactly empty id skips this step, and the hub is rebuilt from settings
            // instead of reusing myHub.
            if (registrationId != string.Empty)
            {
                myHub = new NotificationHub(App.Locator.SettingsService.GetSetting("NotificationsHubName"),
                                App.Locator.SettingsService.GetSetting("NotificationsConnectionString"), context);
                try
                {
                    // Any unregister failure is swallowed, so this callback does not throw from
                    // the hub call.
                    myHub.Unregister();
                }
                catch { }
            }
        }

        protected override void OnMessage(Context context, Intent intent)
        {
            Log.Info(PushHandlerBroadcastReceiver.TAG, PushHandlerBroadcastReceiver.TAG);

            //Retrieve the message
            var sb = new System.Text.StringBuilder();
            // Every extra is flattened to one key=value line, giving a plain-text record of the
            // whole payload.
            if (intent != null && intent.Extras != null)
            {
                foreach (var key in intent.Extras.KeySet())
                    sb.AppendLine(key + "=" + intent.Extras.Get(key));
            }

            //Store the last message data
            var prefs = GetSharedPreferences(context.PackageName, FileCreationMode.Private);
            var edit = prefs.Edit();
            edit.PutString("last_msg", sb.ToString());
            edit.Commit();

            // The "message" extra wins over "msg"; when both are empty or absent, the data is
            // stored but no notification appears.
            string message = intent.Extras.GetString("message");
            if (!string.IsNullOrEmpty(message))
            {
                CreateNotification(PushHandlerBroadcastReceiver.Title, message);
                return;
            }

            string msg = intent.Extras.GetString("msg");
            if (!string.IsNullOrEmpty(msg))
            {
                CreateNotification(PushHandlerBroadcastReceiver.Title, msg);
                return;
            }
        }

        /// <summary>
        /// The flag is cleared, and the retry decision is left to the base class.
        /// </summary>
        protected override bool OnRecoverableError(Context context, string errorId)
        {
            Log.Warn(PushHandlerBroadcastReceiver.TAG, "Recoverable Error: " + errorId);
            App.Context.NotificationRegistrationCompleted = false;
            return base.OnRecoverableError(context, errorId);
        }

        /// <summary>
        /// Unrecoverable errors also mark registration as incomplete.
        /// </summary>
        protected override void OnError(Context context, string errorId)
        {
            App.Context.NotificationRegistrationCompleted = false;
            Log.Error(PushHandlerBroadcastReceiver.TAG, "GCM Error: " + errorId);
        }

        /// <summary>
        /// Tapping the notification opens MainActivity, and ClearTop removes the activities above
        /// an existing instance rather than stacking another one.
        /// </summary>
        private void CreateNotification(string title, string desc)
        {
            //Create notification
            var notificationIntent = new Intent(this, typeof(MainActivity));
            notificationIntent.AddFlags(ActivityFlags.ClearTop);

            //Create a new pending intent that uses the back stack
            var pendingIntent = PendingIntent.GetActivity(this, 0, notificationIntent, PendingIntentFlags.OneShot);

            //Build the notification
            var builder = new Android.Support.V4.App.NotificationCompat.Builder(this)
                .SetSmallIcon(Resource.Drawable.ic_add_alert_white_24dp)
                .SetContentTitle(title)
                .SetContentText(desc)
                .SetAutoCancel(true) //Dismiss from the notif. area when clicked
                .SetContentIntent(pendingIntent)
                .SetStyle(new Android.Support.V4.App.NotificationCompat.BigTextStyle().BigText(desc))
                .SetLights(Xamarin.Forms.Color.White.ToAndroid().ToArgb(), 2000, 1000);

            builder.SetSound(RingtoneManager.GetDefaultUri(RingtoneType.Notification));

            //Get the notification manager
            var notificationManager = (NotificationManager)GetSystemService(Context.NotificationService);

            //Publish the notification
            const int notificationId = 1;
            // A fixed id of 1 makes each new notification replace the previous one instead of
            // adding another.
            notificationManager.Notify(notificationId, builder.Build());
        }
    }
}
