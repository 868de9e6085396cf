/*
 * Two one-way WPF binding converters for the docking views. One filters a collection of child
 * views by layout group name, and the other turns a closed flag into a visibility. Both throw on
 * ConvertBack, so they suit only one-way bindings.
 */
using System;
using System.Collections;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using DevExpress.Xpf.Docking;
using Zendeza.Controls.Core.ViewModelContracts;

namespace Zendeza.EegReviewX.View
{
    /// <summary>
    /// The child views whose TargetName names the layout group given as parameter.
    /// </summary>
    public sealed class TargetGroupConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A value that is not a collection gives null, and items that are not
            // IMVVMDockingProperties are dropped. The parameter must be a string or null, or the
            // cast throws.
            return (value as IEnumerable)?.OfType<IMVVMDockingProperties>().Where(v => v.TargetName == (string)parameter).ToList();
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }

    /// <summary>
    /// A closed panel is collapsed.
    /// </summary>
    public sealed class ClosedToVisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Only a boxed true collapses the panel; false, null or any non-bool value leaves it
            // visible.
            return value is bool closed && closed ? Visibility.Collapsed : Visibility.Visible;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
