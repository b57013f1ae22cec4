/*
 * Replaces the renderer for every Xamarin.Forms Label. The label's FontFamily is treated as the
 * path of a font file in the app's assets, and that font is applied to the native text view.
 */
using System;

using Xamarin.Forms.Platform.Android;
using Xamarin.Forms;
using Android.Graphics;
using Android.Content;
using Android.Widget;

[assembly: ExportRenderer(typeof(Label), typeof(SyraLix.Cross.Droid.Controls.ExtendedLabelRenderer))]

namespace SyraLix.Cross.Droid.Controls
{
    public class ExtendedLabelRenderer : LabelRenderer
    {
        public ExtendedLabelRenderer()
        {
        }

        protected override void OnElementChanged(ElementChangedEventArgs<Label> e)
        {
            base.OnElementChanged(e);

            if (Control != null && Element != null)
            {
                var textViewNative = Control;

                var typefacePath = Element.FontFamily;

                // If creating the typeface throws, the exception is swallowed and the text view
                // keeps its current typeface.
                try
                {
                    Android.Graphics.Typeface font = Android.Graphics.Typeface.CreateFromAsset(Forms.Context.Assets, typefacePath);
                    textViewNative.Typeface = font;
                }
                catch (Exception)
                {
                }
            }
        }
    }
}
