/*
 * Converts a bound number to decimal for display and back to double or text; null and NaN become
 * zero, and parsing uses the current culture's number format.
 */
using System;
using System.Windows.Data;

namespace Zendeza.Controls.Printing.View {
	public class ToDecimalConverter : IValueConverter {
		public object Convert ( object value, Type targetType, object parameter, System.Globalization.CultureInfo culture ) {
			if ( value == null || value.GetType().BaseType == typeof( Nullable ) ) {
				return decimal.Zero;
			}
			// NaN is detected by comparing text forms, since NaN never equals itself.
			if ( value.ToString() == double.NaN.ToString() ) {
				return decimal.Zero;
			}
			return decimal.Parse( value.ToString() );
		}

		public object ConvertBack ( object value, Type targetType, object parameter, System.Globalization.CultureInfo culture ) {
			Type sourceType = value.GetType();

			if ( targetType == typeof( double ) && sourceType == typeof( decimal ) )
				return double.Parse( value.ToString() );

			return value.ToString();
		}
	}
}
