/*
 * Value converter that maps a RepOperation to Visibility. In Normal mode ManageModels,
 * ChooseModels, OpenBlocks and SaveBlocks are Hidden and all other operations are Visible;
 * Inverted mode does the reverse. Hidden is used rather than Collapsed, so hidden elements still
 * keep their layout space. Conversion back is not supported.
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
    /// Queste classi permettono di verificare tutti i componenti delle varie operazioni che hanno dipendenza da valori di proprietà alle quali
    /// vengono assegnati dei valori numerici.
    /// </summary>
    public class EnumToVisibilityConverter : IValueConverter
    {
        #region IValueConverter Members

        private enum Parameters
        {
            Normal,
            Inverted
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var retVal = Parameters.Normal;

            // Unlike the boolean converter, this one requires a parameter. A null parameter makes
            // Enum.Parse throw, and so does text other than Normal or Inverted.
            retVal = (Parameters) Enum.Parse(typeof(Parameters), (string) parameter);

            // A null or non-enum value is Hidden in both modes, Inverted included.
            if (value == null || !( value is Enum ))
            {
                return Visibility.Hidden;
            }

            switch (retVal)
            {
                case Parameters.Normal:
                    {
                        switch ((RepOperation) value)
                        {
                            case RepOperation.ManageModels:
                            case RepOperation.ChooseModels:
                            case RepOperation.OpenBlocks:
                            case RepOperation.SaveBlocks:
                                {
                                    return Visibility.Hidden;
                                }

                            default:
                                {
                                    return Visibility.Visible;
                                }
                        }
                    }

                // Only Inverted reaches this branch. For example, ChooseModels becomes Visible and
                // OpenModel becomes Hidden.
                default:
                    {
                        switch ((RepOperation) value)
                        {
                            case RepOperation.ManageModels:
                            case RepOperation.ChooseModels:
                            case RepOperation.OpenBlocks:
                            case RepOperation.SaveBlocks:
                                {
                                    return Visibility.Visible;
                                }

                            default:
                                {
                                    return Visibility.Hidden;
                                }
                        }
                    }
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        #endregion
    }
}
