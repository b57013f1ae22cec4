/*
 * Only stores the two border settings as bindable properties, so XAML, styles and bindings can set
 * them; the class holds no drawing code.
 */
using Xamarin.Forms;

namespace SyraLix.Cross.Controls
{
    /// <summary>
    /// An image clipped to a circle with a border of BorderThickness in BorderColor.
    /// </summary>
    public class CircleImage : Image
    {
        /// <summary>
        /// Defaults to white, so setting only BorderThickness already gives a white border.
        /// </summary>
        public static readonly BindableProperty BorderColorProperty =
            BindableProperty.Create(nameof(BorderColor), typeof(Color), typeof(CircleImage), Color.White);

        /// <summary>
        /// An int that defaults to 0: no border until a thickness is set.
        /// </summary>
        public static readonly BindableProperty BorderThicknessProperty =
            BindableProperty.Create(nameof(BorderThickness), typeof(int), typeof(CircleImage), 0);

        public Color BorderColor
        {
            get { return (Color)this.GetValue(BorderColorProperty); }
            set { this.SetValue(BorderColorProperty, value); }
        }

        public int BorderThickness
        {
            get { return (int)this.GetValue(BorderThicknessProperty); }
            set { this.SetValue(BorderThicknessProperty, value); }
        }
    }
}
