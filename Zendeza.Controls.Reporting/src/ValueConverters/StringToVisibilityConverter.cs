/*
 * Value converter that shows or collapses an element depending on whether the value's text equals
 * the string stored under StrNewModel or StrNewBlock. Both strings are loaded and cached on first
 * use. Normal mode makes those two entries Collapsed and everything else Visible; Inverted does
 * the reverse. A null value is Hidden in both modes.
 */
using System;
using System.Globalization;
using System.Reflection;
using System.Resources;
using System.Resources;
using System.Windows;
using System.Windows.Data;
using Zendeza.Framework.Utility;

namespace Zendeza.Controls.Reporting.ValueConverters
{
    public class StringToVisibilityConverter : IValueConverter
    {
        private string strNewModel;
        private string strNewBlock;

        private enum Parameters
        {
            Normal,

            Inverted
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var retVal = Parameters.Normal;

            if (strNewModel == null)
            {
                var manager = ResourceHelper.GetResourceManagerFromAssembly(Assembly.GetExecutingAssembly());
                strNewModel = manager.GetString("StrNewModel");
                strNewBlock = manager.GetString("StrNewBlock");
            }

            // The parameter must be the text Normal or Inverted. A null parameter or any other
            // text makes Enum.Parse throw.
            retVal = (Parameters) Enum.Parse(typeof(Parameters), (string) parameter);

            if (value == null)
            {
                return Visibility.Hidden;
            }

            // ToString lets any object be compared, such as an item whose ToString returns the
            // StrNewModel text.
            var id = value.ToString();

            switch (retVal)
            {
                case Parameters.Normal:
                    {
                        if (id != strNewModel && id != strNewBlock)
                        {
                            return Visibility.Visible;
                        }

                        return Visibility.Collapsed;
                    }

                // Only Inverted reaches this branch.
                default:
                    {
                        if (id != strNewModel && id != strNewBlock)
                        {
                            return Visibility.Collapsed;
                        }

                        return Visibility.Visible;
                    }
            }
        }

        /// <summary>
        /// One-way only: writing back throws NotImplementedException.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
