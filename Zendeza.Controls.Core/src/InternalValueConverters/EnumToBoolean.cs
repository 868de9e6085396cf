using System;
using System.Windows.Data;

namespace Zendeza.Controls.Core.InternalValueConverters
{
    /// <summary>
    /// Binds an option button to one value of an enum: checked when the value is the one named by the parameter;
    /// checking it sets that value.
    /// </summary>
    class EnumToBoolean : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return value != null && value.ToString() == parameter as string;
        }

        public object ConvertBack(object value, Type targetType, Object parameter, System.Globalization.CultureInfo culture)
        {
            return value is bool isChecked && isChecked ? Enum.Parse(targetType, (string)parameter) : Binding.DoNothing;
        }
    }
}
