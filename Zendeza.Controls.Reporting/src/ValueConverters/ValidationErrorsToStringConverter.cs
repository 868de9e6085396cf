/*
 * Markup extension and value converter that joins the ErrorContent text of a WPF validation error
 * collection into one string.
 */
using System;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Resources;
using System.Resources;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Markup;
using Zendeza.Framework.Utility;

namespace Zendeza.Controls.Reporting.ValueConverters
{
    public class ValidationErrorsToStringConverter : MarkupExtension, IValueConverter
    {
        /// <summary>
        /// Returns a new converter for each use in XAML, so it can be written inline without a
        /// resource entry.
        /// </summary>
        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            return new ValidationErrorsToStringConverter();
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var retVal = string.Empty;

            // Any other value, including null, gives an empty string.
            var errors = value as ReadOnlyObservableCollection<ValidationError>;
            if (errors == null)
            {
                return string.Empty;
            }

            foreach (var error in errors)
            {
                // Messages are concatenated with no separator, so "Required" and "Too long" give
                // "RequiredToo long". A null ErrorContent adds nothing.
                retVal += error.ErrorContent?.ToString();
            }

            return retVal;
        }


        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
