/*
 * Maps a DeliveryStatus to a visibility flag that is true only for Delivered and false for every
 * other status, for one-way bindings; ConvertBack throws.
 */
using System;
using Xamarin.Forms;
using System.Globalization;
using SyraLix.Logic.Enumerations;

namespace SyraLix.Cross.Converters
{
    public class DeliveredToVisibility : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            bool visible = false;

            // The bound value must be a boxed DeliveryStatus; null makes this cast throw.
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
