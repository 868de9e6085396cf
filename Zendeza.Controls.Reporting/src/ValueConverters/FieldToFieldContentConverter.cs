/*
 * Multi-value converter that resolves a field name, the first bound value, to display text using
 * the ReportField list in the second bound value. The strings stored under StrCurrentDate and
 * StrCurrentTime are read from the executing assembly's resources on first use and cached on the
 * instance. When the name equals either of them, the result is the current long date or time
 * instead of a field's content.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Resources;
using System.Resources;
using System.Windows;
using System.Windows.Data;
using Zendeza.Controls.Reporting.ComplexTypes;
using Zendeza.Framework.Utility;

namespace Zendeza.Controls.Reporting.ValueConverters
{
    public class FieldToFieldContentConverter : IMultiValueConverter
    {
        private string strCurrentDate;
        private string strCurrentTime;

        #region IMultiValueConverter Members

        object IMultiValueConverter.Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            if (strCurrentDate == null)
            {
                var manager = ResourceHelper.GetResourceManagerFromAssembly(Assembly.GetExecutingAssembly());
                strCurrentDate = manager.GetString("StrCurrentDate");
                strCurrentTime = manager.GetString("StrCurrentTime");
            }

            // The date and time checks sit inside the loop, so they only fire when the list holds
            // at least one field; with an empty list every name gives UnsetValue. A non-string
            // first value also gives UnsetValue. The second value must be a List<ReportField> or
            // the cast throws.
            if (values[0] is string)
            {
                foreach (var field in (List<ReportField>) values[1])
                {
                    if ((string) values[0] == strCurrentDate)
                    {
                        return DateTime.Now.ToLongDateString();
                    }

                    if ((string) values[0] == strCurrentTime)
                    {
                        return DateTime.Now.ToLongTimeString();
                    }

                    // The first field whose Name matches wins, and any later field with the same
                    // name is ignored.
                    if (field.Name == (string) values[0])
                    {
                        return field.Content;
                    }
                }
            }

            // UnsetValue makes the binding use its FallbackValue.
            return DependencyProperty.UnsetValue;
        }

        object[] IMultiValueConverter.ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            return new object[] { DependencyProperty.UnsetValue };
        }

        #endregion
    }
}
