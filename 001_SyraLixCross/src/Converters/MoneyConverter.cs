using System;
using System.Globalization;
using Xamarin.Forms;

namespace SyraLix.Cross.Converters
{
    /// <summary>
    /// Shows an amount as whole pesos with thousands separators, whatever the device's culture.
    /// Example: 1234.4 becomes "$ 1,234"; null becomes an empty text.
    /// </summary>
    public class MoneyConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
            {
                return string.Empty;
            }

            var amount = System.Convert.ToDouble(value, CultureInfo.InvariantCulture);
            return string.Format(CultureInfo.GetCultureInfo("en-US"), "$ {0:N0}", amount);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
