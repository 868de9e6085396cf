/*
 * Passes values through unchanged toward the target; on the way back it returns the value only
 * when it is a Tuple<Guid, string>, and null for anything else.
 */
using System;
using System.Windows.Data;

namespace Zendeza.Controls.Core.InternalValueConverters
{
    class ObjectToMarkerTuple : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return value;
        }
        public object ConvertBack(object value, Type targetType, Object parameter, System.Globalization.CultureInfo culture)
        {
            return value as Tuple<Guid, string>;

        }
    }
}
