/*
 * Turns a bool into one of two strings taken from the converter parameter, split on '|': true
 * picks the first part and false the second. A null or empty parameter gives null. It can be used
 * inline in XAML because ProvideValue returns the instance itself.
 */
namespace Zendeza.Controls.Video.ValueConverters
{
    using System;
    using System.Windows.Data;
    using System.Windows.Markup;

    public class BooleanToImageConverter : MarkupExtension, IValueConverter
    {
	    public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
	    {
		    string source = parameter as string;
		    if (!string.IsNullOrEmpty(source))
		    {
			    string[] values = source.Split('|');
			    if ((bool)value)
			    {
				    return values[0];
			    }
			    return values[1];
		    }
		    return null;
	    }


	    public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
	    {
		    throw new InvalidOperationException("The method or operation is not implemented.");
	    }
	    
	    public override object ProvideValue(IServiceProvider serviceProvider)
	    {
		    return this;
	    }
    }
}
