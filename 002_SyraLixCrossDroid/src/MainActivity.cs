/*
 * Hosts the Xamarin.Forms App on Android and acts as its IContext. OnCreate sets the thread
 * culture to en-US, chooses the tab and toolbar layouts, builds a spinner dialog that cannot be
 * canceled, initializes Forms, publishes this activity as App.Context and loads the App. OnResume
 * applies the culture again. The other members let shared code show or hide the wait dialog on the
 * UI thread, register or unregister for GCM push, and block the back key while navigation disables
 * back.
 */
using System;

using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using SyraLix.Logic.Contracts;
using SyraLix.Logic.ViewModels;
using Plugin.CurrentActivity;
using Xamarin.Forms.Platform.Android;

namespace SyraLix.Cross.Droid
{
	[Activity(Label = "SyraLix", Icon = "@drawable/icon", Theme = "@style/MainTheme", ScreenOrientation = ScreenOrientation.SensorPortrait)]
    public class MainActivity : FormsAppCompatActivity, IContext
    {
        /// <summary>
        /// Created in OnCreate, so the show and hide methods must not run before it exists.
        /// </summary>
        ProgressDialog progressDialog;

        bool notificationRegistrationCompleted = false;

        public bool NotificationRegistrationCompleted
        {
            get { return notificationRegistrationCompleted; }
            set { notificationRegistrationCompleted = value; }
        }

        public void HideProgressDialog()
        {
            RunOnUiThread(() =>
                {
                    progressDialog.Dismiss();
                });
        }

        public void RegisterToNotifications()
        {
            try
            {
                // Any exception from the device and manifest checks or from Register is swallowed,
                // so the app continues without push registration.
                Gcm.Client.GcmClient.CheckDevice(this);
                Gcm.Client.GcmClient.CheckManifest(this);
                Android.Util.Log.Info("MainActivity", "Registering...");

                Gcm.Client.GcmClient.Register(this, Forum.Cross.Droid.Services.PushHandlerBroadcastReceiver.SENDER_IDS);
            }
            catch (Exception)
            {
            }
        }

        public void ShowProgressDialog()
        {
            RunOnUiThread(() =>
               {
                   string message = "Por favor espere...";

                   progressDialog.SetMessage(message);
                   progressDialog.Show();
               });
        }

        public void UnregisterNotifications()
        {
            try
            {
                Gcm.Client.GcmClient.UnRegister(this);
            }
            catch (Exception)
            {
                System.Diagnostics.Debugger.Break();
            }
        }

        protected override void OnCreate(Bundle bundle)
        {
            var culture = new System.Globalization.CultureInfo("en-US");

            System.Threading.Thread.CurrentThread.CurrentCulture = culture;


            // These are set before LoadApplication builds the Forms UI, which uses them for the
            // tab bar and the toolbar.
            TabLayoutResource = Resource.Layout.Tabbar;
            ToolbarResource = Resource.Layout.Toolbar;

            base.OnCreate(bundle);

            progressDialog = new ProgressDialog(this);
            progressDialog.Indeterminate = true;
            progressDialog.SetProgressStyle(ProgressDialogStyle.Spinner);
            progressDialog.SetCancelable(false);

            Xamarin.Forms.Forms.Init(this, bundle);
            // App.Context is assigned before the App is constructed on the next line.
            App.Context = this;           
            LoadApplication(new App());
        }

        /// <summary>
        /// Disables physical back key if Toolbar back button is disablade.
        /// </summary>
        /// <param name="keyCode">Key code.</param>
        /// <param name="e">Event</param>
        public override bool OnKeyUp(Keycode keyCode, KeyEvent e)
        {
            if (keyCode == Keycode.Back)
            {
                // Returning true consumes the key-up, so the base handler never sees the back
                // press while DisableBack is set.
                if (App.Locator.NavigationService.DisableBack)
                {
                    return true;
                }
            }

            return base.OnKeyUp(keyCode, e);
        }

        protected override void OnResume()
        {
            base.OnResume();

            // en-US is set on the current thread again on every resume, not only at creation.
            var culture = new System.Globalization.CultureInfo("en-US");

            System.Threading.Thread.CurrentThread.CurrentCulture = culture;
        }
    }
}
