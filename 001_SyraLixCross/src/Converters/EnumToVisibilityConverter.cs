/*
 * Maps a DeliveryStatus to a bool that is true only for Delivered, the same rule
 * DeliveredToVisibility applies, so a bound view shows only for delivered items; ConvertBack
 * throws.
 */
using System;
using Xamarin.Forms;
using System.Globalization;
using SyraLix.Logic.Enumerations;

namespace SyraLix.Cross.Converters
{
    public class EnumToVisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            bool visible = false;

            // A null value makes this cast throw rather than returning false.
            DeliveryStatus type = (DeliveryStatus)value;

            switch (type)
            {
                case DeliveryStatus.Delivered:
                    visible = true;
                    break;

                default:
                    visible = false;
                    break;
            }

            return visible;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
