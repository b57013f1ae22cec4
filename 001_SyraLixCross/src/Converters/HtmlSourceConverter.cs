/*
 * Wraps a bound HTML fragment in a page with fixed padding, font and colours and returns it as a
 * WebView source. A null value gives a source with no Html set.
 */
using System;
using Xamarin.Forms;

namespace SyraLix.Cross.Converters
{
    public class HtmlSourceConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var htmlSource = new HtmlWebViewSource();

            if (value != null)
            {
                // The value is inserted as-is, so any markup in it is rendered as HTML.
                value = String.Format("<html><body style='margin:0px;padding:10px;font-family: sans-serif;background-color:#ffffff;color:#000000'>{0}</body></html>", value);

                htmlSource.Html = value.ToString();
            }

            return htmlSource;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
