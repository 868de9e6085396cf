using System;
using System.Collections;
using System.Windows.Data;

namespace Zendeza.Controls.Core.InternalValueConverters
{
    /// <summary>
    /// Hands the items ticked in a checked combo (a list of objects) back as the typed list the bound property
    /// holds, e.g. List&lt;Tuple&lt;long, string&gt;&gt;.
    /// </summary>
    class ObjectListToTypedList : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return value;
        }

        public object ConvertBack(object value, Type targetType, Object parameter, System.Globalization.CultureInfo culture)
        {
            if (!(value is IList items))
                return null;
            var list = (IList)Activator.CreateInstance(targetType);
            foreach (var item in items)
                list.Add(item);
            return list;
        }
    }
}
