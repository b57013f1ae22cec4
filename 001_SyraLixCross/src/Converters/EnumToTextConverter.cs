/*
 * Turns a DeliveryStatus into the uppercase Spanish label shown to the user, one each for
 * cancelled, delivered, pending and in-progress, for one-way bindings only.
 */
using System;
using Xamarin.Forms;
using System.Globalization;
using SyraLix.Logic.Enumerations;

namespace SyraLix.Cross.Converters
{
    public class EnumToTextConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Starts empty so a status outside the four cases yields an empty label rather than
            // null or an exception.
            string item = string.Empty;

            switch ((DeliveryStatus)value)
            {
                case DeliveryStatus.Cancelled:
                    item = "CANCELADO";
                    break;

                case DeliveryStatus.Delivered:
                    item = "ENTREGADO";
                    break;

                case DeliveryStatus.Pending:
                    item = "PENDIENTE";
                    break;

                case DeliveryStatus.InProgress:
                    item = "EN PROGRESO";
                    break;
            }

            return item;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
