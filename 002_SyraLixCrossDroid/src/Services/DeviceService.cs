/*
 * Reports the running device's Android API level as an integer through IDeviceService, for example
 * 21 on Lollipop.
 */
using Android.OS;
using SyraLix.Logic.Contracts;

[assembly: Xamarin.Forms.Dependency(typeof(SyraLix.Cross.Droid.Services.DeviceService))]

namespace SyraLix.Cross.Droid.Services
{
    public class DeviceService : IDeviceService
    {
        public DeviceService()
        {
            
        }

        public int CurrentVersion()
        {
            return (int)Build.VERSION.SdkInt;
        }
    }
}
