/*
 * Draws an ExtendedBoxView on Android as a rounded rectangle. The view's drawing rectangle is
 * shrunk by the stroke thickness, filled with Color and then outlined with Stroke at that
 * thickness, using twice CornerRadius for both corner radii.
 */
using Xamarin.Forms.Platform.Android;
using Xamarin.Forms;
using SyraLix.Cross.Controls;
using Android.Graphics;
using Android.Views;

[assembly: ExportRenderer(typeof(ExtendedBoxView), typeof(SyraLix.Cross.Droid.Controls.ExtendedBoxViewRenderer))]

namespace SyraLix.Cross.Droid.Controls
{
    public class ExtendedBoxViewRenderer : BoxRenderer
    {
        public ExtendedBoxViewRenderer()
        {
            // Clearing the will-not-draw flag makes Android call Draw on this renderer, so the
            // custom painting below runs.
            SetWillNotDraw(false);
        }

        public override void Draw(Android.Graphics.Canvas canvas)
        {
            ExtendedBoxView view = (ExtendedBoxView)Element;

            Android.Graphics.Rect rect = new Android.Graphics.Rect();
            GetDrawingRect(rect);

            // The cast truncates the thickness, and each side moves inward by it; e.g. thickness 2
            // turns a 100x50 rectangle into 96x46.
            rect.Inset((int)view.StrokeThickness, (int)view.StrokeThickness);

            Android.Graphics.Paint paint = new Android.Graphics.Paint()
            {
                Color = view.Color.ToAndroid(),
                AntiAlias = true
            };

            canvas.DrawRoundRect(new RectF(rect), (float)view.CornerRadius * 2, (float)view.CornerRadius * 2, paint);

            paint.Color = view.Stroke.ToAndroid();
            paint.StrokeWidth = (float)view.StrokeThickness;
            paint.SetStyle(Android.Graphics.Paint.Style.Stroke);
            canvas.DrawRoundRect(new RectF(rect), (float)view.CornerRadius * 2, (float)view.CornerRadius * 2, paint);
        }
    }
}
