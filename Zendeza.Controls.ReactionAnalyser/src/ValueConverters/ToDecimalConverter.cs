using System;
using System.Globalization;
using System.Windows.Data;

namespace Zendeza.Controls.ReactionAnalyser.ValueConverters
{
    /// <summary>
    /// Shows a band threshold (int) in a SpinEdit, whose value the view reads back as decimal.
    /// </summary>
    public class ToDecimalConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value == null ? decimal.Zero : System.Convert.ToDecimal(value, culture);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
