/*
 * Copies an ExtendedSwitch's TextOff and TextOn labels onto the native Android switch when the
 * element is attached. A null or empty value leaves the native default label in place.
 */
using Xamarin.Forms.Platform.Android;
using Xamarin.Forms;
using SyraLix.Cross.Controls;

[assembly: ExportRenderer(typeof(ExtendedSwitch), typeof(SyraLix.Cross.Droid.Controls.ExtendedSwitchRenderer))]

namespace SyraLix.Cross.Droid.Controls
{
    public class ExtendedSwitchRenderer : SwitchRenderer
    {
        public ExtendedSwitchRenderer()
        {
        }

        protected override void OnElementChanged(ElementChangedEventArgs<Switch> e)
        {
            base.OnElementChanged(e);

            // Only OnElementChanged copies the texts, so changes made after attachment are not
            // applied.
            var extendedSwitch = (ExtendedSwitch)Element;

            if (extendedSwitch != null && Control != null)
            {
                if (!string.IsNullOrEmpty(extendedSwitch.TextOff))
                {
                    this.Control.TextOff = extendedSwitch.TextOff;

                }
                if (!string.IsNullOrEmpty(extendedSwitch.TextOn))
                {
                    this.Control.TextOn = extendedSwitch.TextOn;
                }
            }
        }
    }
}
