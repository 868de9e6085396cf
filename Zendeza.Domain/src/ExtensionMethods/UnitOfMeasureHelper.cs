/*
 * Maps a UnitOfMeasure value to its text label. Adimensional gives an empty string and
 * CelsiusDegree a bare degree sign.
 */
using System;
using Zendeza.Domain.Types;

namespace Zendeza.Domain.ExtensionMethods
{
    public static class UnitOfMeasureHelper
    {
        public static string GetString(this UnitOfMeasure unit)
        {
            switch (unit)
            {
                case UnitOfMeasure.Adimensional:
                    return string.Empty;
                case UnitOfMeasure.MicroVolt:
                    return "µV";
                case UnitOfMeasure.Percent:
                    return "%";
                case UnitOfMeasure.BeatPerMinute:
                    return "bpm";
                case UnitOfMeasure.CmH2O:
                    return "cmH2O";
                case UnitOfMeasure.MmHg:
                    return "mmHg";
                case UnitOfMeasure.CelsiusDegree:
                    return "°";
                // Any value without a case here, including a number outside the enum, throws
                // ArgumentException, so a new unit needs a case added before GetString is used on
                // it.
                default:
                    throw new ArgumentException("undefined unit");
            }
        }
    }
}
