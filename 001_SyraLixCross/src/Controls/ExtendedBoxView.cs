/*
 * Declares three bindable properties for the rounded, stroked box; the class only stores them and
 * does no drawing itself.
 */
using Xamarin.Forms;

namespace SyraLix.Cross.Controls
{
    /// <summary>
    /// A box drawn with rounded corners (CornerRadius, a plain number here) and a Stroke of
    /// StrokeThickness around it.
    /// </summary>
    public class ExtendedBoxView : BoxView
    {
        /// <summary>
        /// The new keyword hides BoxView's own CornerRadiusProperty, which holds a CornerRadius
        /// struct, behind a plain double. Code that reaches the property through a BoxView
        /// reference gets the base property and not this one.
        /// </summary>
        public static new readonly BindableProperty CornerRadiusProperty =
            BindableProperty.Create(nameof(CornerRadius), typeof(double), typeof(ExtendedBoxView), 0.0);

        /// <summary>
        /// Transparent by default, so no stroke shows even when StrokeThickness is set.
        /// </summary>
        public static readonly BindableProperty StrokeProperty =
            BindableProperty.Create(nameof(Stroke), typeof(Color), typeof(ExtendedBoxView), Color.Transparent);

        /// <summary>
        /// A thickness of 0.0 by default: no stroke until one is set.
        /// </summary>
        public static readonly BindableProperty StrokeThicknessProperty =
            BindableProperty.Create(nameof(StrokeThickness), typeof(double), typeof(ExtendedBoxView), 0.0);

        public new double CornerRadius
        {
            get { return (double)this.GetValue(CornerRadiusProperty); }
            set { this.SetValue(CornerRadiusProperty, value); }
        }

        public Color Stroke
        {
            get { return (Color)this.GetValue(StrokeProperty); }
            set { this.SetValue(StrokeProperty, value); }
        }

        public double StrokeThickness
        {
            get { return (double)this.GetValue(StrokeThicknessProperty); }
            set { this.SetValue(StrokeThicknessProperty, value); }
        }
    }
}
