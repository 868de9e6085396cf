/*
 * Shows an element only for interval-type event definitions: Interval gives Visible, any other
 * duration type gives Collapsed, and a value that is not an EventMarkerDefinition, null included,
 * gives null. ConvertBack throws, so it suits one-way bindings only.
 */
using Zendeza.Domain.Entities;
using Zendeza.Domain.Types;
using System;
using System.Windows;
using System.Windows.Data;

namespace Zendeza.Controls.Printing.ValueConverters {
	class EventDurationToVisibilityConverter : IValueConverter {
		public object Convert ( object value, Type targetType, object parameter, System.Globalization.CultureInfo culture ) {
			return value is EventMarkerDefinition
				? ( value as EventMarkerDefinition ).DurationType == EventMarkerDurationType.Interval
					? Visibility.Visible
					: Visibility.Collapsed
				: null;
		}
		public object ConvertBack ( object value, Type targetType, object parameter, System.Globalization.CultureInfo culture ) {
			throw new NotSupportedException();
		}
	}
}
