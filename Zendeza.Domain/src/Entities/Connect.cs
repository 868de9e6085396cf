/*
 * Holds a recording setup's description, its electrodes and audit fields, and derives the active
 * electrodes sorted by acquisition position. The constructor and Clone both rebuild that derived
 * list from the electrode list they hold. Equals and EqualsForMultiView compare description and
 * electrodes pairwise, in order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Zendeza.Domain.Core.Entities;

namespace Zendeza.Domain.Entities
{
    public class Connect : EntityBase, IAuditableEntity, IEquatable<Connect>, ICloneable
    {
        public DateTime CreatedDate { get; set; }

        public string CreatedBy { get; set; }

        public DateTime UpdatedDate { get; set; }

        public string UpdatedBy { get; set; }

        public string Description { get; private set; }

        public List<Electrode> Electrodes { get; private set; }

        public List<Electrode> ActiveElectrodes { get; private set; }

        public Connect() { }

        public Connect(string description, List<Electrode> electrodes)
        {
            Description     = description;
            Electrodes      = electrodes ?? throw new ArgumentNullException(nameof(electrodes));
            // ActiveElectrodes is a snapshot taken here, so later edits to Electrodes or to an
            // electrode's Active flag do not show up in it.
            ActiveElectrodes = GetActiveElectrodes(Electrodes);
        }

        public override bool Equals(object obj) => Equals(obj as Connect);

        public bool Equals(Connect other)
        {
            if (other is null) return false;

            if (Description != other.Description) return false;

            if (Electrodes.Count != other.Electrodes.Count) return false;

            // Order matters, so the same electrodes in a different order compare unequal;
            // ActiveElectrodes is skipped because it is derived from Electrodes.
            for (int e = 0; e < Electrodes.Count; e++)
                if (!Electrodes[e].Equals(other.Electrodes[e])) return false;

            return true;
        }

        public bool EqualsForMultiView(Connect other)
        {
            if (other is null) return false;

            if (Description != other.Description) return false;

            if (Electrodes.Count != other.Electrodes.Count) return false;

            for (int e = 0; e < Electrodes.Count; e++)
                if (!Electrodes[e].EqualsForMultiView(other.Electrodes[e])) return false;

            return true;
        }

        public override int GetHashCode()
        {
            var hashCode = -30435531;
            hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(Description);
            hashCode = hashCode * -1521134295 + (Electrodes?.Count ?? 0);
            return hashCode;
        }

        public object Clone()
        {
            var otherConnect = (Connect)this.MemberwiseClone();

            // Each electrode is cloned, so the copy shares no electrode objects with this
            // instance.
            otherConnect.Electrodes = Electrodes.Select(e => (Electrode)e.Clone()).ToList();

            // Recomputed from the cloned electrodes so the active list points at the copies, not
            // at this instance's electrodes.
            otherConnect.ActiveElectrodes = GetActiveElectrodes(otherConnect.Electrodes);

            return otherConnect;
        }

        /// <summary>
        /// OrderBy is stable: given A (active, position 2), B (inactive, position 1) and C (active,
        /// position 1), the result is [C, A].
        /// </summary>
        private List<Electrode> GetActiveElectrodes(List<Electrode> electrodes) => electrodes.FindAll(e => e.Active).OrderBy(e => e.AcquirePosition).ToList();
    }
}
