/*
 * Multi-value converter that picks a page name, "pageFile" or "pageHome", from a RepOperation. The
 * first bound value decides the page. The second must be set, otherwise the result is "pageHome"
 * without the first value being looked at. ManageModels, ChooseModels, SaveBlocks and OpenBlocks
 * map to "pageFile", and any other operation maps to "pageHome".
 */
using System;
using System.Globalization;
using System.Resources;
using System.Resources;
using System.Windows;
using System.Windows.Data;
using Zendeza.Controls.Reporting.Types;
using Zendeza.Framework.Utility;

namespace Zendeza.Controls.Reporting.ValueConverters
{
    /// <summary>
    /// Questa classe viene mantenuta per l'utilizzo su multibinding
    /// </summary>
    public class EnumToPageNameConverter : IMultiValueConverter
    {
        #region IMultiValueConverter Members

        public object Convert(object[] value, Type targetType, object parameter, CultureInfo culture)
        {
            var RetVal = "pageHome";

            // Returns the home page while the second binding has not produced a value. The array
            // must hold at least two items, or indexing throws.
            if (value[1] == DependencyProperty.UnsetValue)
            {
                return RetVal;
            }

            // Once it is set, the second value must be a RepOperation, or the unboxing cast
            // throws.
            var stato = (RepOperation) value[1];

            // A null or non-enum first value falls back to "pageHome".
            if (value[0] == null || !( value[0] is Enum ))
            {
                return RetVal;
            }

            switch ((RepOperation) value[0])
            {
                case RepOperation.OpenModel:
                    {
                        RetVal = "pageHome";
                        break;
                    }
                case RepOperation.OpenReport:
                    {
                        RetVal = "pageHome";
                        break;
                    }
                case RepOperation.ManageModels:
                    {
                        RetVal = "pageFile";
                        break;
                    }
                case RepOperation.ChooseModels:
                    {
                        RetVal = "pageFile";
                        break;
                    }
                case RepOperation.SaveBlocks:
                    {
                        RetVal = "pageFile";
                        break;
                    }
                case RepOperation.OpenBlocks:
                    {
                        RetVal = "pageFile";
                        break;
                    }

                default:
                    {
                        RetVal = "pageHome";
                        break;
                    }
            }

            return RetVal;
        }

        /// <summary>
        /// Tells the binding engine to leave both sources unchanged. Two entries are returned,
        /// matching a two-source binding.
        /// </summary>
        public object[] ConvertBack(object value, Type[] targetType, object parameter, CultureInfo culture)
        {
            return new object[] { Binding.DoNothing, Binding.DoNothing, };
        }

        #endregion
    }
}
