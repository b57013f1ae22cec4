/*
 * Keeps the CurrentActivity plugin pointed at the latest activity. The application registers
 * itself for activity lifecycle callbacks when it is created. It then sets
 * CrossCurrentActivity.Current.Activity whenever an activity is created, started or resumed.
 * Pause, stop, destroy and save-state events are ignored, so the last activity recorded stays in
 * place.
 */
using System;

using Android.App;
using Android.Runtime;
using Plugin.CurrentActivity;

namespace SyraLix.Cross.Droid
{
    [Application]
    public class MainApplication : Application, Application.IActivityLifecycleCallbacks
    {
        /// <summary>
        /// The Android runtime uses this handle constructor to create the managed wrapper for the
        /// Java application object.
        /// </summary>
        public MainApplication(IntPtr handle, JniHandleOwnership transfer)
          :base(handle, transfer)
        {
        }

        public override void OnCreate()
        {
            base.OnCreate();

            this.RegisterActivityLifecycleCallbacks(this);

        }

        public override void OnTerminate()
        {
            base.OnTerminate();

            this.UnregisterActivityLifecycleCallbacks(this);
        }

        public void OnActivityCreated(Activity activity, Android.OS.Bundle savedInstanceState)
        {
            CrossCurrentActivity.Current.Activity = activity;
        }

        public void OnActivityDestroyed(Activity activity)
        {
        }

        public void OnActivityPaused(Activity activity)
        {
        }

        public void OnActivityResumed(Activity activity)
        {
            CrossCurrentActivity.Current.Activity = activity;
        }

        public void OnActivitySaveInstanceState(Activity activity, Android.OS.Bundle outState)
        {
        }

        public void OnActivityStarted(Activity activity)
        {
            CrossCurrentActivity.Current.Activity = activity;
        }

        public void OnActivityStopped(Activity activity)
        {
        }
    }
}
