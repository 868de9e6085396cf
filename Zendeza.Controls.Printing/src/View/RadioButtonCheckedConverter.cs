/*
 * Ties a radio button to one value: it is checked when the bound value equals the
 * ConverterParameter, writes that parameter back when checked, and writes nothing when unchecked.
 */
using System;
using System.Windows.Data;

namespace Zendeza.Controls.Printing.View {
	public class RadioButtonCheckedConverter : IValueConverter {
		public object Convert ( object value, Type targetType, object parameter, System.Globalization.CultureInfo culture ) {
			return value.Equals( parameter );
		}
		public object ConvertBack ( object value, Type targetType, object parameter, System.Globalization.CultureInfo culture ) {
			return value.Equals( true ) ? parameter : Binding.DoNothing;
		}
	}
}
