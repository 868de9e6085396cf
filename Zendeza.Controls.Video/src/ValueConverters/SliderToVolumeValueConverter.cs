/*
 * Both Convert and ConvertBack throw NotSupportedException, so no value passes through this
 * converter in either direction.
 */
namespace Zendeza.Controls.Video.ValueConverters
{
    using System;
    using System.Windows.Data;

    public class SliderToVolumeValueConverter : IValueConverter
    {
	    public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
	    {
		    throw new NotSupportedException();
	    }

	    public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
	    {
		    throw new NotSupportedException();
	    }
    }
}
