/*
 * Turns a value into a bool for visibility bindings, inverting it when the parameter converts to
 * true. A null parameter means no inversion, and true with parameter "true" gives false. Binding
 * back is unsupported.
 */
using System;
using Xamarin.Forms;
using System.Globalization;

namespace SyraLix.Cross.Converters
{
    public class BoolToVisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (System.Convert.ToBoolean(parameter))
            {
                return !System.Convert.ToBoolean(value);
            }

            return System.Convert.ToBoolean(value);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
