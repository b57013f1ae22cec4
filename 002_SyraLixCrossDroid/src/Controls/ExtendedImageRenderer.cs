/*
 * Shows an ExtendedImage by loading ImageUrl into the native image view through a loader taken
 * from ImageLoaderCache, and tints the image with ImageColor. Both steps run when an element is
 * attached and again whenever the matching bindable property changes. The loader is kept in a
 * field, so later URL changes reuse it instead of asking the cache again.
 */
using System.ComponentModel;
using Android.Graphics;
using SyraLix.Cross.Controls;
using Xamarin.Forms.Platform.Android;
using Xamarin.Forms;

[assembly: ExportRenderer(typeof(ExtendedImage), typeof(SyraLix.Cross.Droid.Controls.ExtendedImageRenderer))]

namespace SyraLix.Cross.Droid.Controls
{
    public class ExtendedImageRenderer : ImageRenderer
    {
        /// <summary>
        /// Shared loader from ImageLoaderCache; it stays null until a non-empty URL is first shown.
        /// </summary>
        private com.refractored.monodroidtoolkit.imageloader.ImageLoader _imageLoader;

        public ExtendedImageRenderer()
        {
        }

        protected override void OnElementChanged(ElementChangedEventArgs<Image> e)
        {
            base.OnElementChanged(e);

            if (e.NewElement != null)
            {
                // The shared loader is fetched here, or at the first URL set later; later URL
                // changes reuse it.
                SetImageUrl(true);
            }

            SetImageColor();
        }

        private void SetImageUrl(bool start)
        {
            var extendedImage = (ExtendedImage)Element;

            // A null or empty URL does nothing, and the image view is left as it is.
            if (extendedImage != null && Control != null && !string.IsNullOrEmpty(extendedImage.ImageUrl))
            {
                if (start || _imageLoader == null)
                {
                    _imageLoader = ImageLoaderCache.GetImageLoader(this);
                }
                if (_imageLoader != null)
                {
                    _imageLoader.DisplayImage(extendedImage.ImageUrl, Control, -1);
                }
            }
        }

        private void SetImageColor()
        {
            if (this.Element != null && this.Control != null)
            {
                var extendedImage = (ExtendedImage)this.Element;

                if (extendedImage.ImageColor != Xamarin.Forms.Color.Default)
                {
                    // SrcAtop paints the color only over the image's opaque pixels, so the image
                    // keeps its shape but takes on a single tint.
                    this.Control.SetColorFilter(extendedImage.ImageColor.ToAndroid(), PorterDuff.Mode.SrcAtop);
                }
            }
        }

        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);

            if (e.PropertyName == ExtendedImage.ImageColorProperty.PropertyName)
            {
                SetImageColor();
            }

            if (e.PropertyName == ExtendedImage.ImageUrlProperty.PropertyName)
            {
                // Passing false reuses the loader, fetching one only if none was obtained yet.
                SetImageUrl(false);
            }
        }
    }
}
