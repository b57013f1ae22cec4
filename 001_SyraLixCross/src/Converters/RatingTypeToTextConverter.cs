/*
 * Maps a rating type to the Spanish label shown next to it. Any value without a case returns an
 * empty string.
 */
using SyraLix.Logic.Enumerations;
using System;
using System.Globalization;
using Xamarin.Forms;

namespace SyraLix.Cross.Converters
{
    public class RatingTypeToTextConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // This unboxing cast throws if the bound value is null or is not a RatingType.
            RatingType type = (RatingType)value;
            switch (type)
            {
                case RatingType.Products:
                    return "Productos";
                case RatingType.Service:
                    return "Servicio";
                case RatingType.Time:
                    return "Tiempo de entrega";
            }

            return string.Empty;
        }
        
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
