/*
 * Gives each of four DeliveryStatus values its own fixed colour from a hex string, for one-way
 * bindings that tint status views. Any other status value falls through to a transparent colour.
 */
using System;
using Xamarin.Forms;
using System.Globalization;
using SyraLix.Logic.Enumerations;

namespace SyraLix.Cross.Converters
{
    public class EnumToColorConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            switch ((DeliveryStatus)value)
            {
                case DeliveryStatus.Cancelled:
                    return Color.FromHex("#b3b3b3");

                case DeliveryStatus.Delivered:
                    return Color.FromHex("#024959");

                case DeliveryStatus.Pending:
                    return Color.FromHex("#f24c27");

                case DeliveryStatus.InProgress:
                    return Color.FromHex("#037e8c");
            }

            // Reached only for values outside the four cases, so such a status draws nothing
            // instead of failing.
            return Color.Transparent;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
