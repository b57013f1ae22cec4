/*
 * Applies an ExtendedButton's Padding to the native Android button once both the element and the
 * control exist, converting each side from density-independent units to pixels.
 */
using System;

using Xamarin.Forms.Platform.Android;
using Xamarin.Forms;
using SyraLix.Cross.Controls;

[assembly: ExportRenderer(typeof(ExtendedButton), typeof(SyraLix.Cross.Droid.Controls.ExtendedButtonRenderer))]

namespace SyraLix.Cross.Droid.Controls
{
    public class ExtendedButtonRenderer : ButtonRenderer
    {
        public ExtendedButtonRenderer()
        {
        }

        protected override void OnElementChanged(ElementChangedEventArgs<Button> e)
        {
            base.OnElementChanged(e);

            if (this.Element != null && this.Control != null)
            {
                var extendedButton = (ExtendedButton)this.Element;

                float logicalDensity = Forms.Context.Resources.DisplayMetrics.Density;

                // Each side is first rounded to a whole number by Convert.ToInt32, then scaled by
                // the density, and then 0.5 is added before the cast truncates; e.g. 10.7 becomes
                // 11, and 11*1.5+0.5=17 gives 17 pixels.
                int left = (int)(logicalDensity * Convert.ToInt32(extendedButton.Padding.Left) + 0.5f);
                int top = (int)(logicalDensity * Convert.ToInt32(extendedButton.Padding.Top) + 0.5f);
                int right = (int)(logicalDensity * Convert.ToInt32(extendedButton.Padding.Right) + 0.5f);
                int bottom = (int)(logicalDensity * Convert.ToInt32(extendedButton.Padding.Bottom) + 0.5f);

                this.Control.SetPadding(left, top, right, bottom);
            }
        }
    }
}
