namespace Zendeza.Controls.EventManagement.ValueConverters
{
    using System;
    using System.Globalization;
    using System.Reflection;
    using System.Resources;
    using System.Windows;
    using System.Windows.Data;

    using Zendeza.Framework.Utility;

    /// <summary>Provides converting a number of seconds into display text.</summary>
    internal class TimeSpanSecondsConverter : IValueConverter
    {
        /// <summary>Seconds text (there is just one second).</summary>
        private string strSecond;

        /// <summary>Seconds text (there are more seconds).</summary>
        private string strSeconds;

        /// <summary>Converts double value into complex string consisted of number of seconds.</summary>
        /// <param name="value">Double value of number of seconds.</param>
        /// <param name="targetType">Conversion type.</param>
        /// <param name="parameter">Conversion parameter.</param>
        /// <param name="culture">Culture instance.</param>
        /// <returns>Converted string.</returns>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (this.strSecond == null)
            {
                ResourceManager resMgr = ResourceHelper.GetResourceManagerFromAssembly(Assembly.GetExecutingAssembly());
                this.strSecond = resMgr.GetString("StrSecond");
                this.strSeconds = resMgr.GetString("StrSeconds");
            }

            if (value is double d)
            {
                return string.Format("{0} {1}", d, d == 1 ? this.strSecond : this.strSeconds);
            }

            return DependencyProperty.UnsetValue;
        }

        /// <summary>Back conversion is not supported.</summary>
        /// <param name="value">Converted value.</param>
        /// <param name="targetType">Conversion type.</param>
        /// <param name="parameter">Conversion parameter.</param>
        /// <param name="culture">Culture instance.</param>
        /// <returns>Never returns.</returns>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
