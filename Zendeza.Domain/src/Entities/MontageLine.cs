/*
 * Builds one display line of an EEG montage from two electrodes and works out everything that
 * follows from that pair. Connect is the single entry point: it stores both electrodes and their
 * IDs, chooses a derivation type, and from that type and the electrode types derives the filter
 * eligibility, sampling rate, channel type, labels, unit and master-link defaults. The private-set
 * properties keep their constructor defaults until Connect runs, and IsConnected tells whether it
 * has. Two lines are equal when they have the same ID and the same pair of electrode IDs.
 */
using Zendeza.Domain.ExtensionMethods;
using Zendeza.Domain.Core.Entities;
using Zendeza.Domain.Types;
using Zendeza.Framework.Filtering.Types;
using Zendeza.Framework.Utility;
using System;
using System.Collections.Generic;

namespace Zendeza.Domain.Entities
{
    public sealed class MontageLine : Entity<long>, ICloneable, IEquatable<MontageLine>
    {
        /// <summary>
        /// Holds (inverting ID, non-inverting ID); it starts as (0, 0) and is replaced by Connect,
        /// and it is part of both equality and the hash code.
        /// </summary>
        public Tuple<long, long> InvNotInvElectrodeIDs { get; set; }
        public string DerivationComment { get; set; }
        public FilterType FilterType { get; set; }
        public decimal HighPassCutoffFrequency { get; set; }
        public decimal LowPassCutoffFrequency { get; set; }
        public NotchType NotchType { get; set; }
        public decimal Gain { get; set; }
        public bool Visible { get; set; }
        public uint ArgbColor { get; set; }
        public GraphicLineType GraphicLineType { get; set; }
        public ClippingType ClippingType { get; set; }
        public SoundType SoundType { get; set; }
        public int GroupIndex { get; set; }
        public ReferenceType ReferenceType { get; set; }
        public int MontagePart { get; set; }
        public Guid LinkedEventGuid { get; set; }
        public Electrode ElectrodeInv { get; set; }
        public Electrode ElectrodeNotInv { get; set; }

        /// <summary>
        /// IsConnected and the private-set properties below are written only by Connect
        /// (UnitOfMeasure also by the constructor), so they hold defaults until it is called.
        /// </summary>
        public bool IsConnected { get; private set; }
        public string LabelInverting { get; private set; }
        public string LabelNotInverting { get; private set; }

        /// <summary>
        /// Before Connect both labels are null, so this returns a single space.
        /// </summary>
        public string LabelDerivation { get { return LabelInverting + " " + LabelNotInverting; } }
        public bool IsNotPresent { get { return DerivationType == DerivationType.NotPresent; } }

        public UnitOfMeasure UnitOfMeasure { get; private set; }
        public DerivationType DerivationType { get; private set; }
        public ChannelType ChannelType { get; private set; }
        public int SamplingFrequency { get; private set; }
        public bool CanApplyFilter { get; private set; }
        public bool CanEditFilter
        {
            get
            {
                // Depends on ChannelType, which Connect sets, so it is meaningful only on a
                // connected line.
                return ChannelType.In(ChannelType.Eeg, ChannelType.Polygraphic);
            }
        }
        public bool CanLinkToMasterGain
        {
            get; set;
        }
        public bool IsLinkedToMasterGain { get; set; }
        public bool IsLinkedToMasterHighPass { get; set; }
        public bool IsLinkedToMasterLowPass { get; set; }
        public bool IsLinkedToMasterNotch { get; set; }
        public EventMarkerDefinition LinkedEvent { get; set; }

        public MontageLine()
        {
            InvNotInvElectrodeIDs = Tuple.Create<long, long>(0, 0);
            DerivationComment = string.Empty;
            Gain = 100;
            UnitOfMeasure = UnitOfMeasure.MicroVolt;
            Visible = true;
            ArgbColor = 0xFF000000 /*Black*/;
            SoundType = SoundType.None;
            GraphicLineType = GraphicLineType.Lines;
            ClippingType = ClippingType.None;
            GroupIndex = 0;
            ReferenceType = ReferenceType.G2;
            MontagePart = 0;

            // Only the gain link starts on; the high-pass, low-pass and notch links start off, and
            // SetCanLinkToMasterValues may turn the gain link off again.
            IsLinkedToMasterGain = true;
        }

        public void Connect(Electrode electrodeInv, Electrode electrodeNotInv, ReferenceType referenceType)
        {
            // Both checks run before the IDs are read, so a null electrode throws
            // ArgumentNullException rather than a NullReferenceException.
            ElectrodeInv = electrodeInv ?? throw new ArgumentNullException("electrodeInv");
            ElectrodeNotInv = electrodeNotInv ?? throw new ArgumentNullException("electrodeNotInv");
            InvNotInvElectrodeIDs = Tuple.Create(electrodeInv.ID, electrodeNotInv.ID);
            // The derivation type is computed first because the filter, sampling-rate and
            // channel-type helpers all take it as input.
            DerivationType = GetChannelDerivationType(electrodeInv, electrodeNotInv);
            CanApplyFilter = GetCanApplyFilter(DerivationType, electrodeInv, electrodeNotInv);
            SamplingFrequency = GetSamplingFrequency(DerivationType, electrodeInv, electrodeNotInv);
            ChannelType = GetChannelType(DerivationType, electrodeInv, electrodeNotInv);
            var labels = DerivationHelper.GetChannelLabels(electrodeInv, electrodeNotInv, referenceType);
            LabelInverting = labels.Item1;
            LabelNotInverting = labels.Item2;
            UnitOfMeasure = GetUnitOfMeasureType(electrodeInv, electrodeNotInv);
            IsConnected = true;
            // This must stay last because it reads ChannelType and UnitOfMeasure, which are set
            // just above.
            SetCanLinkToMasterValues();
        }

        /// <summary>
        /// Sets master-link defaults by channel type: Eeg and Polygraphic leave the existing link
        /// flags and cutoffs alone, while Marker, Oxymeter and other types turn off the filter
        /// links and zero both cutoff frequencies.
        /// </summary>
        private void SetCanLinkToMasterValues()
        {
            switch (ChannelType)
            {
                case ChannelType.Eeg:
                    CanLinkToMasterGain = true;
                    break;
                case ChannelType.Polygraphic:
                    // A polygraphic channel may follow the master gain only when its unit is
                    // microvolts, the same unit the constructor assumes.
                    CanLinkToMasterGain = this.UnitOfMeasure == UnitOfMeasure.MicroVolt;
                    break;
                case ChannelType.Marker:
                    // Marker channels keep whatever IsLinkedToMasterGain already was; only
                    // Oxymeter and the default branch force it off.
                    CanLinkToMasterGain = true;
                    IsLinkedToMasterHighPass = false;
                    IsLinkedToMasterLowPass = false;
                    IsLinkedToMasterNotch = false;
                    HighPassCutoffFrequency = 0;
                    LowPassCutoffFrequency = 0;
                    break;
                case ChannelType.Oxymeter:
                    CanLinkToMasterGain = false;
                    IsLinkedToMasterGain = false;
                    IsLinkedToMasterHighPass = false;
                    IsLinkedToMasterLowPass = false;
                    IsLinkedToMasterNotch = false;
                    HighPassCutoffFrequency = 0;
                    LowPassCutoffFrequency = 0;
                    break;
                default:
                    CanLinkToMasterGain = false;
                    IsLinkedToMasterGain = false;
                    IsLinkedToMasterHighPass = false;
                    IsLinkedToMasterLowPass = false;
                    IsLinkedToMasterNotch = false;
                    HighPassCutoffFrequency = 0;
                    LowPassCutoffFrequency = 0;
                    break;
            }
        }

        /// <summary>
        /// Returns 0 when no real signal is derived (NotPresent or ReferenceReference); otherwise
        /// it takes the rate of the present side.
        /// </summary>
        private int GetSamplingFrequency(DerivationType channelDerivationType,
            Electrode electrodeInv,
            Electrode electrodeNotInv)
        {
            switch (channelDerivationType)
            {
                case DerivationType.NotPresent: return 0;
                case DerivationType.ReferenceReference: return 0;
                case DerivationType.ReferenceNotInv: return electrodeNotInv.SampleFrequency;
                case DerivationType.InvReference: return electrodeInv.SampleFrequency;
                // InvNotInv is reached only when both rates match, so the inverting rate stands
                // for both.
                case DerivationType.InvNotInv: return electrodeInv.SampleFrequency;
                // Example: an inactive marker sampled at 128 paired with an electrode at 512 gives
                // 512.
                case DerivationType.GeneratedMarker: return Math.Max(electrodeInv.SampleFrequency, electrodeNotInv.SampleFrequency);
                default: return 0;
            }
        }

        /// <summary>
        /// The order of the checks decides the result: generated marker, then an inactive
        /// electrode, then the case where both electrodes are present and active, then a single
        /// present side; a side whose type is NotPresent becomes the Reference side of the name.
        /// </summary>
        private DerivationType GetChannelDerivationType(Electrode electrodeInv, Electrode electrodeNotInv)
        {
            // This is tested first so that an inactive marker yields GeneratedMarker instead of
            // falling into the inactive-electrode NotPresent rule below.
            if ((electrodeInv.Type == ElectrodeType.Marker && electrodeInv.Active == false)
                || (electrodeNotInv.Type == ElectrodeType.Marker && electrodeNotInv.Active == false))
            {
                return DerivationType.GeneratedMarker;
            }
            if (((electrodeInv.Type != ElectrodeType.NotPresent) && (electrodeInv.Active == false))
                || ((electrodeNotInv.Type != ElectrodeType.NotPresent) && (electrodeNotInv.Active == false)))
            {
                return DerivationType.NotPresent;
            }

            if (((electrodeInv.Type != ElectrodeType.NotPresent) && (electrodeInv.Active == true))
                && ((electrodeNotInv.Type != ElectrodeType.NotPresent) && (electrodeNotInv.Active == true)))
            {
                // Example: active electrodes at 256 and 512 give NotPresent, while 512 and 512
                // give InvNotInv.
                if (electrodeInv.SampleFrequency != electrodeNotInv.SampleFrequency)
                {
                    return DerivationType.NotPresent;
                }
                return DerivationType.InvNotInv;
            }


            // Past the checks above, every electrode that is present is also active and at most
            // one side is present, so the present side chooses the derivation.
            if (electrodeNotInv.Type != ElectrodeType.NotPresent)
            {
                return DerivationType.ReferenceNotInv;
            }
            if (electrodeInv.Type != ElectrodeType.NotPresent)
            {
                return DerivationType.InvReference;
            }

            return DerivationType.ReferenceReference;
        }

        /// <summary>
        /// Filtering is allowed only for derivations that carry a real signal and only when no
        /// contributing electrode is a Marker or Oxymeter.
        /// </summary>
        private bool GetCanApplyFilter(DerivationType channelDerivationType,
            Electrode electrodeInv,
            Electrode electrodeNotInv)
        {
            switch (channelDerivationType)
            {
                case DerivationType.NotPresent: return false;
                case DerivationType.ReferenceReference: return false;
                case DerivationType.ReferenceNotInv:
                    {
                        // ReferenceNotInv Derivation type is not filterable if
                        // NotInvertig electrode is of type Marker or Oxymeter
                        if (electrodeNotInv.Type.In(ElectrodeType.Marker, ElectrodeType.Oxymeter))
                        {
                            return false;
                        }
                        return true;
                    }
                case DerivationType.InvReference:
                    {
                        // InvReference Derivation type is not filterable if
                        // Invertig electrode is of type Marker or Oxymeter
                        if (electrodeInv.Type.In(ElectrodeType.Marker, ElectrodeType.Oxymeter))
                        {
                            return false;
                        }
                        return true;
                    }
                case DerivationType.InvNotInv:
                    {
                        // InvNotInv Derivation type is not filterable if
                        // any of Invertig/Not Invertig electrode is of type Marker or Oxymeter
                        if (electrodeInv.Type.In(ElectrodeType.Marker, ElectrodeType.Oxymeter))
                        {
                            return false;
                        }
                        if (electrodeNotInv.Type.In(ElectrodeType.Marker, ElectrodeType.Oxymeter))
                        {
                            return false;
                        }
                        return true;
                    }
                case DerivationType.GeneratedMarker: return false;
                default: return false;
            }
        }

        /// <summary>
        /// First match wins: a marker on either side or a generated marker gives Marker, then
        /// Monopolar gives Eeg, then Oxymeter; for example Monopolar with Oxymeter gives Eeg.
        /// </summary>
        private ChannelType GetChannelType(DerivationType derivationType,
            Electrode electrodeInv,
            Electrode electrodeNotInv)
        {
            if ((electrodeInv.Type == ElectrodeType.Marker)
                || (electrodeNotInv.Type == ElectrodeType.Marker)
                || (derivationType == DerivationType.GeneratedMarker))
            {
                return ChannelType.Marker;
            }
            if ((electrodeInv.Type == ElectrodeType.Monopolar) || (electrodeNotInv.Type == ElectrodeType.Monopolar))
            {
                return ChannelType.Eeg;
            }
            if ((electrodeInv.Type == ElectrodeType.Oxymeter) || (electrodeNotInv.Type == ElectrodeType.Oxymeter))
            {
                return ChannelType.Oxymeter;
            }
            // Two NotPresent sides count as Eeg; any other mix of types not caught above is
            // Polygraphic.
            if ((electrodeInv.Type == ElectrodeType.NotPresent) && (electrodeNotInv.Type == ElectrodeType.NotPresent))
            {
                return ChannelType.Eeg;
            }
            return ChannelType.Polygraphic;
        }

        /// <summary>
        /// Prefers an active, present electrode (inverting first), then any present electrode, and
        /// falls back to microvolts when both sides are NotPresent.
        /// </summary>
        private static UnitOfMeasure GetUnitOfMeasureType(Electrode electrodeInv, Electrode electrodeNotInv)
        {
            if (electrodeNotInv == null) throw new ArgumentNullException("electrodeNotInv");
            if (electrodeInv == null) throw new ArgumentNullException("electrodeInv");

            // prefer Active electrodes unit of measure
            if (electrodeInv.Active && electrodeInv.Type != ElectrodeType.NotPresent)
            {
                return electrodeInv.UnitOfMeasure;
            }
            if (electrodeNotInv.Active && electrodeNotInv.Type != ElectrodeType.NotPresent)
            {
                return electrodeNotInv.UnitOfMeasure;
            }

            if (electrodeInv.Type != ElectrodeType.NotPresent)
            {
                return electrodeInv.UnitOfMeasure;
            }
            if (electrodeNotInv.Type != ElectrodeType.NotPresent)
            {
                return electrodeNotInv.UnitOfMeasure;
            }
            return UnitOfMeasure.MicroVolt;
        }

        /// <summary>
        /// MemberwiseClone gives a shallow copy: the clone shares the same Electrode, Tuple and
        /// EventMarkerDefinition instances.
        /// </summary>
        public object Clone()
        {
            return this.MemberwiseClone();
        }

        public override string ToString()
        {
            return $"line ID: {this.ID} - inverting electrode ID: {InvNotInvElectrodeIDs.Item1} - not inverting electrode ID: {InvNotInvElectrodeIDs.Item2} - derivation: {this.LabelDerivation}";
        }

        public override bool Equals(object obj)
        {
            return this.Equals(obj as MontageLine);
        }

        /// <summary>
        /// Identity rests only on ID and the electrode-ID pair; Tuple equality compares the two IDs
        /// by value, so settings such as gain or color do not take part.
        /// </summary>
        public bool Equals(MontageLine other)
        {
            return other != null &&
                   (this.ID == other.ID) &&
                   object.Equals(this.InvNotInvElectrodeIDs, other.InvNotInvElectrodeIDs);
        }

        /// <summary>
        /// Uses the same two fields as Equals, so reconnecting to different electrodes changes the
        /// hash code.
        /// </summary>
        public override int GetHashCode()
        {
            var hashCode = 313486855;
            hashCode = hashCode * -1521134295 + this.ID.GetHashCode();
            hashCode = hashCode * -1521134295 + EqualityComparer<Tuple<long, long>>.Default.GetHashCode(InvNotInvElectrodeIDs);
            return hashCode;
        }
    }
}
