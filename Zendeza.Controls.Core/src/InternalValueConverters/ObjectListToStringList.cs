/*
 * Passes values through unchanged toward the target and, on the way back, turns a List<object>
 * into a List<string> by casting each element; null stays null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Data;

namespace Zendeza.Controls.Core.InternalValueConverters
{
    class ObjectListToStringList : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return value;
        }
        public object ConvertBack(object value, Type targetType, Object parameter, System.Globalization.CultureInfo culture)
        {
            if (value != null)
            {
                // Cast throws InvalidCastException if any element is not a string.
                return (value as List<object>).Cast<string>().ToList();
            }

            return null;
        }
    }
}
