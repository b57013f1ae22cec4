/*
 * Creates a single image loader on the first request and returns that same instance on every later
 * call. It is built on the application context, so it is not tied to any one activity.
 */
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

namespace SyraLix.Cross.Droid.Controls
{
    public static class ImageLoaderCache
    {
        private static com.refractored.monodroidtoolkit.imageloader.ImageLoader _onlyLoader;

        public static com.refractored.monodroidtoolkit.imageloader.ImageLoader GetImageLoader(ExtendedImageRenderer imageRenderer)
        {
            if (_onlyLoader == null)
            {
                _onlyLoader = new com.refractored.monodroidtoolkit.imageloader.ImageLoader(Android.App.Application.Context, 64, 40);
            }

            return _onlyLoader;
        }
    }
}
