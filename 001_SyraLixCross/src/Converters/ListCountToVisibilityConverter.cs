/*
 * Turns an item count into a bool for visibility. It returns true when the count is positive, and
 * the result is inverted when the parameter converts to true.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace SyraLix.Cross.Converters
{
    public class ListCountToVisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            bool isInverse = System.Convert.ToBoolean(parameter);
            if (isInverse)
                return System.Convert.ToInt32(value) <= 0;

            return System.Convert.ToInt32(value) > 0;
        }
        
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
