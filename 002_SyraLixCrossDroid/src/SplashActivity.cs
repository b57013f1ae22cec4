/*
 * Launcher activity that shows the splash theme, then starts MainActivity and finishes itself so
 * back navigation does not return to the splash.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using System.Threading;
using Android.Content;
using System.Globalization;

namespace SyraLix.Cross.Droid
{
	[Activity (Label = "SyraLix", Icon = "@drawable/icon", Theme = "@style/Theme.Splash", MainLauncher=true, ScreenOrientation = ScreenOrientation.SensorPortrait)]
	public class SplashActivity : Activity
	{
	    protected override void OnCreate(Bundle bundle)
	    {
	        base.OnCreate(bundle);

            // Queuing the hand-off lets OnCreate return first; LoadActivity then posts back
            // through RunOnUiThread to start the next activity.
            ThreadPool.QueueUserWorkItem(o => LoadActivity());
	    }

	    private void LoadActivity()
	    {
	        RunOnUiThread(() =>
	                      {
	                          var intent = new Intent(this, typeof (MainActivity));
	                          StartActivity(intent);
	                          Finish();
	                      });
	    }

        protected override void OnResume()
        {
            base.OnResume();

            // Each resume sets the current thread's culture to en-US, which fixes number and date
            // formatting on that thread.
            CultureInfo ci = new CultureInfo("en-US");
            System.Threading.Thread.CurrentThread.CurrentCulture = ci;
        }

	}


}
