/*
 * Labels a boxed DateTime for display: "Hoy" when its date is the device's today, "Mañana" when it
 * is tomorrow, and otherwise dd/MM/yyyy. The time of day is ignored in both comparisons.
 */
using System;
using Xamarin.Forms;
using System.Globalization;

namespace SyraLix.Cross.Converters
{
    public class DateToStringConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            DateTime date = (DateTime)value;
            CultureInfo info = new CultureInfo("es-CO");

            if (date.Date == DateTime.Today)
            {
                return "Hoy";
            }

            if (date.Date == DateTime.Today.AddDays(1))
            {
                return "Mañana";
            }

           // Past dates, including yesterday, also land here.
           return string.Format(info, "{0:dd}/{0:MM}/{0:yyyy}", date); 
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
