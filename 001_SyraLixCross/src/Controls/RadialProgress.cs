/*
 * Describes a radial progress view by three bindable values, a current value, a maximum and a
 * stroke colour, that XAML or bindings can set; the class only stores them and draws nothing
 * itself.
 */
namespace SyraLix.Cross.Controls
{
    using Xamarin.Forms;

    public class RadialProgress : View
    {
        public static readonly BindableProperty ValueProperty = BindableProperty.Create("Value", typeof(int), typeof(RadialProgress), 0);

        /// <summary>
        /// MaxValue starts at 100 and Value at 0; neither setter clamps, so a Value above MaxValue
        /// or below zero is stored as given.
        /// </summary>
        public static readonly BindableProperty MaxValueProperty = BindableProperty.Create("MaxValue", typeof(int), typeof(RadialProgress), 100);

        public static readonly BindableProperty StrokeColorProperty = BindableProperty.Create("StrokeColor", typeof(Color), typeof(RadialProgress), default(Color));

        public RadialProgress()
        {
        }

        public int Value
        {
            get { return (int)GetValue(ValueProperty); }
            set
            {
                SetValue(ValueProperty, value);
            }
        }

        public int MaxValue
        {
            get { return (int)GetValue(MaxValueProperty); }
            set
            {
                SetValue(MaxValueProperty, value);
            }
        }

        public Color StrokeColor
        {
            get { return (Color)GetValue(StrokeColorProperty); }
            set
            {
                SetValue(StrokeColorProperty, value);
            }
        }
    }
}
