/*
 * Joins two bound numbers and a unit string into one range label, and returns UnsetValue unless
 * the bindings supply exactly two doubles and a string in that order.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace Zendeza.Controls.EegAnalyser.ValueConverters
{
    internal class SignalRangeMultiValueConverter : IMultiValueConverter
    {
		#region IMultiValueConverter Members

		public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
		{
			if ((values != null) && (values.Length == 3) && (values[0] is double) && (values[1] is double) && (values[2] is string))
			{
				double baselineValue = (double)values[0];
				double uBLnValue = (double)values[1];

				// Values of 10 or more are rounded to one decimal, and smaller ones keep up to two
				// decimals through the "0.##" format; e.g. 12.345 shows as 12.3 and 3.456 as 3.46.
				if (baselineValue >= 10)
				{
					baselineValue = Math.Round(baselineValue, 1, MidpointRounding.AwayFromZero);
				}
				if (uBLnValue >= 10)
				{
					uBLnValue = Math.Round(uBLnValue, 1, MidpointRounding.AwayFromZero);
				}

				return baselineValue.ToString("0.##") + " ÷ " + uBLnValue.ToString("0.##") + " " + (string)values[2];
			}
			return DependencyProperty.UnsetValue;
		}

		public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
		{
			throw new NotImplementedException();
		}

		#endregion
	}
}
