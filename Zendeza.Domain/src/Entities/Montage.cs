using System;
using System.Collections.Generic;
using System.Linq;
using Zendeza.Domain.ComplexTypes;
using Zendeza.Domain.Core.Entities;
using Zendeza.Domain.Types;

namespace Zendeza.Domain.Entities
{
    /// <summary>
    /// A montage: named groups of display lines with master gain and filters. Connect binds every
    /// line to the electrodes of a recording setup by the line's electrode IDs; an ID that the
    /// setup does not hold gives a NotPresent electrode.
    /// </summary>
    public class Montage : AuditableEntity<Guid>, ICloneable
    {
        private Connect connect;

        public string Name { get; set; }
        public MontageType MontageType { get; set; }
        public ReferenceType ReferenceType { get; set; }
        public List<MontageLine> MontageLines { get; set; }
        public List<string> GroupNames { get; set; }
        public int OrderNumber { get; set; }
        public bool IsLocked { get; set; }
        public bool IsNotchEnabled { get; set; }
        public BaseTime BaseTime { get; set; }
        public decimal MasterGain { get; set; }
        public decimal MasterHighPass { get; set; }
        public decimal MasterLowPass { get; set; }
        public DateTime StartingTime { get; set; }
        public bool IsConnected { get; private set; }

        public Montage()
        {
            Name = string.Empty;
            MontageLines = new List<MontageLine>();
            GroupNames = new List<string>();
            BaseTime = new BaseTime();
            MasterGain = 100;
            ReferenceType = ReferenceType.G2;
        }

        public void Connect(Connect connect)
        {
            if (IsConnected) return;
            this.connect = connect;
            foreach (MontageLine line in MontageLines)
            {
                line.Connect(GetElectrode(line.InvNotInvElectrodeIDs.Item1), GetElectrode(line.InvNotInvElectrodeIDs.Item2), ReferenceType);
            }
            IsConnected = true;
        }

        public void Reconnect()
        {
            if (!IsConnected) return;
            IsConnected = false;
            Connect(connect);
        }

        public void Disconnect()
        {
            IsConnected = false;
        }

        private Electrode GetElectrode(long id)
        {
            return connect?.Electrodes?.Find(e => e.ID == id) ?? new Electrode { ID = id, Active = false, Type = ElectrodeType.NotPresent };
        }

        /// <summary>Deep copy: lines, group names and base time are copied; the connection is kept.</summary>
        public object Clone()
        {
            var clone = (Montage)MemberwiseClone();
            clone.MontageLines = MontageLines.Select(l => (MontageLine)l.Clone()).ToList();
            clone.GroupNames = new List<string>(GroupNames);
            clone.BaseTime = (BaseTime)BaseTime?.Clone();
            return clone;
        }

        public override string ToString() => $"{Name} [{MontageLines.Count} lines] IsConnected = {IsConnected}";
    }
}
