/*
 * Radio-button mapping for enum values: Convert tests equality with the ConverterParameter, and
 * ConvertBack returns the parameter only when checked, leaving the source untouched on uncheck.
 */
using System;
using System.Windows.Data;

namespace Zendeza.Controls.Printing.View {
	public class EnumToBooleanConverter : IValueConverter {
		public object Convert ( object value, Type targetType, object parameter, System.Globalization.CultureInfo culture ) {
			return value.Equals( parameter );
		}
		public object ConvertBack ( object value, Type targetType, object parameter, System.Globalization.CultureInfo culture ) {
			return value.Equals( true ) ? parameter : Binding.DoNothing;
		}
	}
}
