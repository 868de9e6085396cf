/*
 * Value converter that turns a RepOperation into a bool. The optional converter parameter names a
 * mode. Normal returns false for ManageModels, ChooseModels, OpenBlocks and SaveBlocks and true
 * for any other operation. Inverted returns the opposite, and OnlyBlocks is true only for
 * SaveBlocks. Conversion back is not supported.
 */
using System;
using System.Globalization;
using System.Resources;
using System.Resources;
using System.Windows.Data;
using Zendeza.Controls.Reporting.Types;
using Zendeza.Framework.Utility;

namespace Zendeza.Controls.Reporting.ValueConverters
{
    /// <summary>
    /// Queste classi permettono di verificare tutti i componenti delle varie operazioni che hanno dipendenza da valori di proprietà alle quali
    /// vengono assegnati dei valori numerici.
    /// </summary>
    public class EnumToBooleanConverter : IValueConverter
    {
        #region IValueConverter Members
        /// <summary>
        /// Member names must match the converter parameter text exactly, since the text is parsed
        /// with Enum.Parse, which is case-sensitive in this overload.
        /// </summary>
        private enum Parameters
        {
            Normal,
            Inverted,
            OnlyBlocks
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var retVal = Parameters.Normal;

            // With no parameter the Normal mode applies. Text that matches no member makes
            // Enum.Parse throw, and a non-string parameter makes the cast throw.
            if (parameter != null)
            {
                retVal = (Parameters) Enum.Parse(typeof(Parameters), (string) parameter);
            }

            // A null or non-enum value yields false whatever the mode.
            if (value == null || !( value is Enum ))
            {
                return false;
            }

            switch (retVal)
            {
                // For example, OpenModel gives true and ChooseModels gives false.
                case Parameters.Normal:
                    {
                        switch ((RepOperation) value)
                        {
                            case RepOperation.ManageModels:
                            case RepOperation.ChooseModels:
                            case RepOperation.OpenBlocks:
                            case RepOperation.SaveBlocks:
                                {
                                    return false;
                                }

                            default:
                                {
                                    return true;
                                }
                        }
                    }
                case Parameters.Inverted:
                    {
                        switch ((RepOperation) value)
                        {
                            case RepOperation.ManageModels:
                            case RepOperation.ChooseModels:
                            case RepOperation.OpenBlocks:
                            case RepOperation.SaveBlocks:
                                {
                                    return true;
                                }

                            default:
                                {
                                    return false;
                                }
                        }
                    }
                case Parameters.OnlyBlocks:
                    {
                        // For example, SaveBlocks gives true, while OpenBlocks, though also a
                        // block operation, gives false.
                        if ((RepOperation) value == RepOperation.SaveBlocks)
                        {
                            return true;
                        }

                        return false;
                    }

                // No parsed value reaches this branch, since every Parameters member has its own
                // case. It repeats the Normal mapping.
                default:
                    {
                        switch ((RepOperation) value)
                        {
                            case RepOperation.ManageModels:
                            case RepOperation.ChooseModels:
                            case RepOperation.OpenBlocks:
                            case RepOperation.SaveBlocks:
                                {
                                    return false;
                                }

                            default:
                                {
                                    return true;
                                }
                        }
                    }
            }
        }

        /// <summary>
        /// One-way only: a binding that writes back gets NotImplementedException.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        #endregion
    }
}
