/*
 * Replaces the renderer for every Xamarin.Forms DatePicker, so that its native text is drawn
 * white.
 */
using Xamarin.Forms.Platform.Android;
using Xamarin.Forms;

[assembly: ExportRenderer(typeof(DatePicker), typeof(SyraLix.Cross.Droid.Controls.ExtendedDatePickerRenderer))]

namespace SyraLix.Cross.Droid.Controls
{
    public class ExtendedDatePickerRenderer : DatePickerRenderer
    {
        public ExtendedDatePickerRenderer()
        {
        }

        protected override void OnElementChanged(ElementChangedEventArgs<DatePicker> e)
        {
            base.OnElementChanged(e);

            // The color is set only when a native control has been created.
            if (Control != null)
            {
                Control.SetTextColor(Color.White.ToAndroid());
            }
        }
    }
}
