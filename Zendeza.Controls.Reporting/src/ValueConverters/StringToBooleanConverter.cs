/*
 * Multi-value converter that returns true only when the first bound value's text differs from the
 * strings stored under StrNewModel and StrNewBlock, and the second value, a RepOperation, is
 * ManageModels or SaveBlocks.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Reflection;
using System.Resources;
using System.Resources;
using System.Windows;
using System.Windows.Data;
using Zendeza.Controls.Reporting.Types;
using Zendeza.Framework.Utility;

namespace Zendeza.Controls.Reporting.ValueConverters
{
    public class StringToBooleanConverter : IMultiValueConverter
    {
        private string strNewModel;
        private string strNewBlock;


        #region IMultiValueConverter Members

        object IMultiValueConverter.Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // Returns true in the designer, before any resource lookup takes place.
            if (DesignerProperties.GetIsInDesignMode(new DependencyObject()))
            {
                return true;
            }

            // Both strings are loaded together on first use and cached on the instance.
            if (strNewModel == null)
            {
                var manager = ResourceHelper.GetResourceManagerFromAssembly(Assembly.GetExecutingAssembly());
                strNewModel = manager.GetString("StrNewModel");
                strNewBlock = manager.GetString("StrNewBlock");
            }

            if (values == null)
            {
                return false;
            }

            // A second value that is not a RepOperation, or a null first value, gives false.
            if (!(values[1] is RepOperation) || values[0] == null)
            {
                return false;
            }

            var stato = (RepOperation) values[1];
            var idx = values[0].ToString();
            // For example, an item whose text matches neither resource string gives true under
            // SaveBlocks and false under OpenBlocks.
            if (idx != strNewModel && idx != strNewBlock)
            {
                if (stato == RepOperation.ManageModels || stato == RepOperation.SaveBlocks)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// One-way only: writing back throws NotImplementedException.
        /// </summary>
        object[] IMultiValueConverter.ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        #endregion
    }
}
