/*
 * Formats a boxed DateTime as a long Spanish date, with day, month name and year joined by "de".
 * It always uses the es-CO culture rather than the binding's culture, and any other value type
 * makes the cast throw.
 */
using System;
using Xamarin.Forms;
using System.Globalization;

namespace SyraLix.Cross.Converters
{
    public class DateToLocalizedDateConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            CultureInfo info = new CultureInfo("es-CO");
            DateTime date = (DateTime)value;
            return string.Format(info, "{0:dd} de {0:MMMM} de {0:yyyy}", date);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
