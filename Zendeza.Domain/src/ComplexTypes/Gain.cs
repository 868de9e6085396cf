/*
 * Holds a display gain as a decimal amount paired with a unit, defaulting to 100 microvolts. It
 * formats the gain as a per-centimetre label, and for microvolts it rescales the prefix to suit
 * the size of the value. Two gains are equal only when both amount and unit match, and the hash
 * mixes those same two fields so that equal gains hash alike.
 */
using Zendeza.Domain.Types;
using System;

namespace Zendeza.Domain.ComplexTypes
{
    public sealed class Gain : IEquatable<Gain>, ICloneable
    {
        /// <summary>
        /// Gain value
        /// </summary>
        public decimal Value { get; set; }

        /// <summary>
        /// Unit of measure
        /// </summary>
        public UnitOfMeasure UnitOfMeasure { get; set; }

        /// <summary>
        /// Constructor
        /// </summary>
        public Gain()
        {
            // Default
            this.Value = 100m;
            this.UnitOfMeasure = UnitOfMeasure.MicroVolt;
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="value">Gain value</param>
        public Gain(decimal value, UnitOfMeasure unitOfMeasure = UnitOfMeasure.MicroVolt)
        {
            // No range check is made, so zero or negative amounts are stored exactly as given.
            this.Value = value;
            this.UnitOfMeasure = unitOfMeasure;
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="unitOfMeasure">Unit of measure</param>
        public Gain(UnitOfMeasure unitOfMeasure)
        {
            this.UnitOfMeasure = unitOfMeasure;
            // Every branch, the default included, sets 100, so the result is always the same as
            // calling Gain(100, unitOfMeasure).
            switch (unitOfMeasure)
            {
                case UnitOfMeasure.Adimensional:
                    this.Value = 100;
                    break;

                case UnitOfMeasure.MicroVolt:
                    this.Value = 100;
                    break;

                case UnitOfMeasure.Percent:
                    this.Value = 100;
                    break;

                case UnitOfMeasure.BeatPerMinute:
                    this.Value = 100;
                    break;

                case UnitOfMeasure.CmH2O:
                    this.Value = 100;
                    break;

                case UnitOfMeasure.MmHg:
                    this.Value = 100;
                    break;

                case UnitOfMeasure.CelsiusDegree:
                    this.Value = 100;
                    break;

                default:
                    this.Value = 100;
                    break;
            }
        }

        /// <summary>
        /// To String
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            switch (this.UnitOfMeasure)
            {
                case UnitOfMeasure.MicroVolt:
                    // Microvolt gains pick a prefix by size. Below 1 the value is multiplied by
                    // 1000 and shown in nV, and zero lands here too. Below 1000 it is shown as µV,
                    // below 1,000,000 it is divided by 1000 and shown as mV, and otherwise it is
                    // shown as V; for example, 2500 becomes 2.5 mV/cm.
                    if (this.Value < 1m) { return $"{(this.Value * 1000)} nV/cm"; }
                    if (this.Value < 1000) { return $"{this.Value} µV/cm"; }
                    if (this.Value < 1000000) { return $"{(this.Value / 1000)} mV/cm"; }
                    return $"{(this.Value / 1000000)} V/cm";

                case UnitOfMeasure.Percent:
                    return $"{this.Value} %/cm";

                case UnitOfMeasure.BeatPerMinute:
                    return $"{this.Value} bpm/cm";

                case UnitOfMeasure.Adimensional:
                    return $"{this.Value} units/cm";

                case UnitOfMeasure.CmH2O:
                    return $"{this.Value} cmH2O/cm";

                case UnitOfMeasure.MmHg:
                    return $"{this.Value} mmHg/cm";

                case UnitOfMeasure.CelsiusDegree:
                    return $"{this.Value} °C/cm";

                default:
                    // Units not covered above print the bare number with no unit suffix.
                    return $"{this.Value}";
            }
        }

        #region Equality

        public override bool Equals(object obj)
        {
            return this.Equals(obj as Gain);
        }

        public bool Equals(Gain other)
        {
            // Gain has no == overload, so this is a plain reference check against null.
            if (other == null) { return false; }
            return (this.Value == other.Value && this.UnitOfMeasure == other.UnitOfMeasure);
        }

        public override int GetHashCode()
        {
            var hashCode = -422340176;
            hashCode = hashCode * -1521134295 + Value.GetHashCode();
            hashCode = hashCode * -1521134295 + UnitOfMeasure.GetHashCode();
            return hashCode;
        }

        #endregion

        #region Clonable

        public object Clone()
        {
            // Both fields are value types, so this shallow copy can be changed without affecting
            // the original.
            return this.MemberwiseClone();
        }

        #endregion
    }
}
