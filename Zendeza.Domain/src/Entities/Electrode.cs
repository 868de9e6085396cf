/*
 * Models one recording channel as a mutable entity keyed by an Int64 ID, with two read-only flags
 * that sort its Type into bipolar or common-reference groups. Copies come from a shallow
 * MemberwiseClone, and one shared static G2 instance stands for the ground reference. There are
 * two equality checks: Equals compares every field including ID, and EqualsForMultiView drops the
 * map and averaging fields. GetHashCode mixes every field except ID, so changing any property of
 * an electrode held in a hashed collection changes its hash.
 */
using Zendeza.Domain.Core.Entities;
using Zendeza.Domain.Types;
using Zendeza.Framework.Utility;
using System;
using System.Collections.Generic;

namespace Zendeza.Domain.Entities
{
    public sealed class Electrode : Entity<Int64>, ICloneable, IEquatable<Electrode>
    {
        public bool Active { get; set; }

        public ElectrodeType Type { get; set; }

        public string NotInvertingInputLabel { get; set; }

        public string InvertingInputLabel { get; set; }

        public Int32 LogicMin { get; set; }

        public Int32 LogicMax { get; set; }

        public Int32 LogicGnd { get; set; }

        public Decimal PhysicMin { get; set; }

        public Decimal PhysicMax { get; set; }

        /// <summary>
        /// A public field, not a property, so a new Electrode is in microvolts unless the caller
        /// sets it.
        /// </summary>
        public UnitOfMeasure UnitOfMeasure = UnitOfMeasure.MicroVolt;

        public Int32 SampleFrequency { get; set; }

        /// <summary>
        /// A public field that starts at 0. Both equality checks and the hash include it, so two
        /// electrodes that differ only in this field are never equal.
        /// </summary>
        public Int32 AcquirePosition = 0;

        public Double MapLatitude { get; set; }

        public Double MapLongitude { get; set; }

        public Boolean IsInMap { get; set; }

        public Boolean IsInAvg { get; set; }

        public Boolean IsA1 { get; set; }

        public Boolean IsA2 { get; set; }

        public String Description { get; set; }

        public ElectrodePropertyType Property { get; set; }

        /// <summary>
        /// True only when Type is one of the four listed kinds.
        /// </summary>
        /// <summary>
        /// Bits of the ADC that recorded this electrode: log2 of its logic range, as
        /// ElectrodeAdcConverter computes it.
        /// </summary>
        public int GetResolutionBits() => (int)Base2.Log((Int64)LogicMax - LogicMin + 1);

        public Boolean IsBipolar
        {
            get
            {
                return Type.In(ElectrodeType.Bipolar, ElectrodeType.DC, ElectrodeType.Marker, ElectrodeType.Oxymeter);
            }
        }

        /// <summary>
        /// True only for G2 and Monopolar. Neither kind is in the IsBipolar list, and a Type
        /// missing from both lists makes both flags false.
        /// </summary>
        public Boolean IsCommonReference
        {
            get
            {
                return Type.In(ElectrodeType.G2, ElectrodeType.Monopolar);
            }
        }

        /// <summary>
        /// Every field declared here is a value type or a string, so the shallow copy can be
        /// changed without touching the source.
        /// </summary>
        public Object Clone()
        {
            return MemberwiseClone();
        }

        /// <summary>
        /// One instance is shared by every caller and all its setters are public. Clone it before
        /// changing anything, or every holder of Electrode.G2 sees the change. Members not set
        /// here, such as the logic and physic ranges and AcquirePosition, stay at zero.
        /// </summary>
        public static Electrode G2 { get; } = new Electrode
        {
            ID = 0,
            Active = false,
            Type = ElectrodeType.G2,
            InvertingInputLabel = "G2",
            NotInvertingInputLabel = "G2",
            MapLatitude = 0.0,
            MapLongitude = 0.0,
            IsInMap = false,
            IsInAvg = false,
            IsA1 = false,
            IsA2 = false,
            Description = String.Empty,
            Property = ElectrodePropertyType.Eeg,
            SampleFrequency = 0,
            UnitOfMeasure = UnitOfMeasure.MicroVolt,
        };

        /// <summary>
        /// Any object that is not an Electrode becomes null here, so the comparison returns false.
        /// </summary>
        public override Boolean Equals(Object obj)
        {
            return Equals(obj as Electrode);
        }

        /// <summary>
        /// Compares ID and every other field in turn and stops at the first one that differs.
        /// Strings are compared with ==, which is ordinal and case-sensitive, and two null labels
        /// count as equal.
        /// </summary>
        public Boolean Equals(Electrode other)
        {
            if (ReferenceEquals(other, null))
            {
                return false;
            }

            if (ID != other.ID)
            {
                return false;
            }

            if (AcquirePosition != other.AcquirePosition)
            {
                return false;
            }

            if (Active != other.Active)
            {
                return false;
            }

            if (Description != other.Description)
            {
                return false;
            }

            if (InvertingInputLabel != other.InvertingInputLabel)
            {
                return false;
            }

            if (IsA1 != other.IsA1)
            {
                return false;
            }

            if (IsA2 != other.IsA2)
            {
                return false;
            }

            if (IsInAvg != other.IsInAvg)
            {
                return false;
            }

            if (IsInMap != other.IsInMap)
            {
                return false;
            }

            if (LogicGnd != other.LogicGnd)
            {
                return false;
            }

            if (LogicMax != other.LogicMax)
            {
                return false;
            }

            if (LogicMin != other.LogicMin)
            {
                return false;
            }

            if (MapLatitude != other.MapLatitude)
            {
                return false;
            }

            if (MapLongitude != other.MapLongitude)
            {
                return false;
            }

            if (NotInvertingInputLabel != other.NotInvertingInputLabel)
            {
                return false;
            }

            if (PhysicMax != other.PhysicMax)
            {
                return false;
            }

            if (PhysicMin != other.PhysicMin)
            {
                return false;
            }

            if (Property != other.Property)
            {
                return false;
            }

            if (SampleFrequency != other.SampleFrequency)
            {
                return false;
            }

            if (Type != other.Type)
            {
                return false;
            }

            if (UnitOfMeasure != other.UnitOfMeasure)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Same null and type handling as Equals(Object), but it calls the narrower comparison.
        /// </summary>
        public Boolean EqualsForMultiView(Object obj)
        {
            return EqualsForMultiView(obj as Electrode);
        }

        /// <summary>
        /// Matches Equals except that it skips IsInMap, IsInAvg, MapLatitude and MapLongitude. Two
        /// channels that differ only in map placement or in averaging membership therefore count as
        /// the same here.
        /// </summary>
        public Boolean EqualsForMultiView(Electrode other)
        {
            if (ReferenceEquals(other, null))
            {
                return false;
            }

            if (ID != other.ID)
            {
                return false;
            }

            if (AcquirePosition != other.AcquirePosition)
            {
                return false;
            }

            if (Active != other.Active)
            {
                return false;
            }

            if (Description != other.Description)
            {
                return false;
            }

            if (InvertingInputLabel != other.InvertingInputLabel)
            {
                return false;
            }

            if (IsA1 != other.IsA1)
            {
                return false;
            }

            if (IsA2 != other.IsA2)
            {
                return false;
            }

            if (LogicGnd != other.LogicGnd)
            {
                return false;
            }

            if (LogicMax != other.LogicMax)
            {
                return false;
            }

            if (LogicMin != other.LogicMin)
            {
                return false;
            }

            if (NotInvertingInputLabel != other.NotInvertingInputLabel)
            {
                return false;
            }

            if (PhysicMax != other.PhysicMax)
            {
                return false;
            }

            if (PhysicMin != other.PhysicMin)
            {
                return false;
            }

            if (Property != other.Property)
            {
                return false;
            }

            if (SampleFrequency != other.SampleFrequency)
            {
                return false;
            }

            if (Type != other.Type)
            {
                return false;
            }

            if (UnitOfMeasure != other.UnitOfMeasure)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Leaves out ID. Equals checks every field hashed here, so equal electrodes always get
        /// equal hashes.
        /// </summary>
        public override Int32 GetHashCode()
        {
            // The repeated multiplications overflow Int32 by design. Unchecked makes them wrap
            // instead of throwing, even if the project enables checked arithmetic.
            unchecked
            {
                const Int32 prime = -1521134295;

                Int32 hash = -1583085739;

                hash = hash * prime + Active.GetHashCode();
                hash = hash * prime + Type.GetHashCode();
                // The default string comparer hashes a null label without throwing, so unset
                // labels are safe here.
                hash = hash * prime + EqualityComparer<String>.Default.GetHashCode(NotInvertingInputLabel);
                hash = hash * prime + EqualityComparer<String>.Default.GetHashCode(InvertingInputLabel);
                hash = hash * prime + LogicMin.GetHashCode();
                hash = hash * prime + LogicMax.GetHashCode();
                hash = hash * prime + LogicGnd.GetHashCode();
                hash = hash * prime + PhysicMin.GetHashCode();
                hash = hash * prime + PhysicMax.GetHashCode();
                hash = hash * prime + UnitOfMeasure.GetHashCode();
                hash = hash * prime + SampleFrequency.GetHashCode();
                hash = hash * prime + AcquirePosition.GetHashCode();
                hash = hash * prime + MapLatitude.GetHashCode();
                hash = hash * prime + MapLongitude.GetHashCode();
                hash = hash * prime + IsInMap.GetHashCode();
                hash = hash * prime + IsInAvg.GetHashCode();
                hash = hash * prime + IsA1.GetHashCode();
                hash = hash * prime + IsA2.GetHashCode();
                hash = hash * prime + EqualityComparer<String>.Default.GetHashCode(Description);
                hash = hash * prime + Property.GetHashCode();

                return hash;
            }
        }

        /// <summary>
        /// For Electrode.G2 this yields "(G2-G2) - G2 [0 Hz]". The inverting label comes first,
        /// then the non-inverting label, then the type name and the sample frequency.
        /// </summary>
        public override String ToString()
        {
            return String.Format("({0}-{1}) - {2} [{3} Hz]", InvertingInputLabel, NotInvertingInputLabel, Type.ToString(), SampleFrequency);
        }
    }
}
