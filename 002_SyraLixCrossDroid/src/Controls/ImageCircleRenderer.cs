/*
 * Draws a CircleImage as a circle. Each time the child image is drawn, the canvas is clipped to
 * the largest circle centered in the view, and a circle stroked in BorderColor at BorderThickness
 * is painted over it. Changing either border property invalidates the view so that it is redrawn.
 * On devices older than Lollipop the view uses a software layer.
 */
using System;
using System.ComponentModel;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using SyraLix.Cross;
using SyraLix.Cross.Droid;
using SyraLix.Cross.Droid.Controls;
using SyraLix.Cross.Controls;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: ExportRenderer(typeof(CircleImage), typeof(ImageCircleRenderer))]

namespace SyraLix.Cross.Droid.Controls
{
    /// <summary>
    /// Image circle renderer.
    /// </summary>
    [Preserve]
    public class ImageCircleRenderer : ImageRenderer
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ImageCircleRenderer"/> class.
        /// </summary>
		public ImageCircleRenderer()
		{ 
		}

        public static void Init()
        {
        }

        protected override void OnElementChanged(ElementChangedEventArgs<Xamarin.Forms.Image> e)
        {
            base.OnElementChanged(e);

            // A null OldElement marks the first attachment, so the layer type is set only once per
            // renderer.
            if (e.OldElement == null)
            {
                if (Build.VERSION.SdkInt < BuildVersionCodes.Lollipop)
                {
                    SetLayerType(LayerType.Software, null);
                }
            }
        }

        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);

            if (e.PropertyName == CircleImage.BorderColorProperty.PropertyName ||
               e.PropertyName == CircleImage.BorderThicknessProperty.PropertyName)
            {
                this.Invalidate();
            }
        }

        /// <summary>
        /// Overridable rendering
        /// </summary>
        /// <param name="canvas">Canvas.</param>
        /// <param name="child">Child.</param>
        /// <param name="drawingTime">Drawing time.</param>
        protected override bool DrawChild(Canvas canvas, Android.Views.View child, long drawingTime)
        {

            try
            {
                // The radius is half the smaller side, using integer division; e.g. a 101x80 view
                // gives a radius of 40 centered at (50, 40).
                var radius = Math.Min(this.Width, this.Height) / 2;
                // strokeWidth is 0, so the radius stays unchanged, and the border stroke is
                // centered on the clip circle.
                var strokeWidth = 0;
                radius -= strokeWidth / 2;

                //Create path to clip
                var path = new Path();
                path.AddCircle(Width / 2, Height / 2, radius, Path.Direction.Ccw);
                // Save and Restore limit the clip to the child's drawing, so the border painted
                // afterward can extend past the circle.
                canvas.Save();
                canvas.ClipPath(path);

                var result = base.DrawChild(canvas, child, drawingTime);

                canvas.Restore();
                path.Dispose();

                //Create path for circle border
                path = new Path();
                path.AddCircle(Width / 2, Height / 2, radius, Path.Direction.Ccw);

                var paint = new Paint();
                paint.AntiAlias = true;
                // BorderThickness is used directly as pixels, with no density scaling.
                paint.StrokeWidth = ((CircleImage)Element).BorderThickness;
                paint.SetStyle(Paint.Style.Stroke);
                paint.Color = ((CircleImage)Element).BorderColor.ToAndroid();

                canvas.DrawPath(path, paint);
                paint.Dispose();
                path.Dispose();

                return result;
            }
            catch (Exception)
            {
            }

            // Any exception from the clipped drawing falls through to a plain draw of the child,
            // with no clip and no border.
            return base.DrawChild(canvas, child, drawingTime);
        }
    }
}
