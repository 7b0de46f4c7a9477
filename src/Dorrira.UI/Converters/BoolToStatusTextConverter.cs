/*
 * Turns a bool binding value into a status word for display; the conversion only works one way.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace Dorrira.UI.Converters
{
    public class BoolToStatusTextConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is bool b)
                return b ? "OK" : "Fehler";

            // Any value that is not a bool, null included, shows a question mark instead of a
            // status.
            return "❓";
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
            => throw new NotSupportedException();
    }
}
