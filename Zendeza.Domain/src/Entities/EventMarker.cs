/*
 * An event marked on the recording: its definition, a time span, and text and value fields, tied
 * to one derivation by an inverting/not-inverting electrode ID pair or to all lines through the
 * definition's reference type. Connect turns the ID pair into a display label from a recording
 * setup's electrodes and marks the event connected. The copy constructor carries every stored
 * field except that flag. The overlap and same-line tests compare time spans and ID pairs, while
 * equality comes from Entity by Guid.
 */
using System;
using Zendeza.Domain.Core.Entities;
using Zendeza.Domain.Types;

namespace Zendeza.Domain.Entities
{
    /// <summary>One event in time, on one derivation (InvNotInvElectrodeIDs) or on all lines.</summary>
    public class EventMarker : AuditableEntity<Guid>
    {
        public EventMarkerDefinition EventDefinition { get; set; }
        public DateTime Begin { get; set; }
        public DateTime End { get; set; }
        public string Text { get; set; }
        public long Value { get; set; }
        public double ExtraValue { get; set; }
        public string ExtraText { get; set; }
        public bool IsExternal { get; set; }
        /// <summary>
        /// Compared by value in IsOnTheSameLine, so two separately built pairs with the same IDs
        /// count as the same line.
        /// </summary>
        public Tuple<long, long> InvNotInvElectrodeIDs { get; set; }
        public string DerivationLabel { get; set; }
        public bool IsConnected { get; private set; }

        public EventMarker()
        {
            Text = string.Empty;
            ExtraText = string.Empty;
            DerivationLabel = string.Empty;
            // A (0, 0) pair gives an empty DerivationLabel in Connect unless the setup holds an
            // electrode with ID 0.
            InvNotInvElectrodeIDs = Tuple.Create(0L, 0L);
        }

        /// <summary>
        /// Keeps the ID, so a copy with a non-default ID equals its source. The definition and ID
        /// pair are shared references, and IsConnected starts false.
        /// </summary>
        public EventMarker(EventMarker toCopy)
            : this(toCopy.ID, toCopy.EventDefinition, toCopy.Begin, toCopy.End, toCopy.Text, toCopy.Value, toCopy.ExtraValue, toCopy.ExtraText,
                  toCopy.IsExternal, toCopy.InvNotInvElectrodeIDs, toCopy.CreatedDate, toCopy.CreatedBy, toCopy.UpdatedDate, toCopy.UpdatedBy)
        {
            // Set after the chained constructor because that constructor takes neither value.
            DerivationLabel = toCopy.DerivationLabel;
            EntityStatus = toCopy.EntityStatus;
        }

        public EventMarker(EventMarkerDefinition definition, DateTime begin, DateTime end) : this()
        {
            EventDefinition = definition;
            Begin = begin;
            End = end;
        }

        /// <summary>An instant event (Begin = End) carrying a text.</summary>
        public EventMarker(EventMarkerDefinition definition, DateTime time, string text) : this(definition, time, time)
        {
            // Null text becomes empty, as in the full constructor, so ToString and callers never
            // meet a null Text.
            Text = text ?? string.Empty;
        }

        public EventMarker(Guid id, EventMarkerDefinition definition, DateTime begin, DateTime end, string text, long value, double extraValue,
            string extraText, bool isExternal, Tuple<long, long> invNotInvElectrodeIDs, DateTime createdDate, string createdBy,
            DateTime updatedDate, string updatedBy) : this(definition, begin, end)
        {
            ID = id;
            Text = text ?? string.Empty;
            Value = value;
            ExtraValue = extraValue;
            ExtraText = extraText ?? string.Empty;
            IsExternal = isExternal;
            InvNotInvElectrodeIDs = invNotInvElectrodeIDs;
            CreatedDate = createdDate;
            CreatedBy = createdBy;
            UpdatedDate = updatedDate;
            UpdatedBy = updatedBy;
        }

        /// <summary>Sets DerivationLabel from the electrodes of the recording setup ("Fp1-F3"); empty for an event on all lines.</summary>
        public void Connect(Connect connect)
        {
            // Example: pair (3, 7) with electrode 3 labelled Fp1 and electrode 7 labelled F3 gives
            // "Fp1-F3". A null setup or an ID that is not found leaves the label empty.
            Electrode inv = connect?.Electrodes?.Find(e => e.ID == InvNotInvElectrodeIDs.Item1);
            Electrode notInv = connect?.Electrodes?.Find(e => e.ID == InvNotInvElectrodeIDs.Item2);
            DerivationLabel = (EventDefinition?.ReferenceType == EventMarkerReferenceType.AllLines || inv == null || notInv == null)
                ? string.Empty
                : inv.NotInvertingInputLabel + "-" + notInv.NotInvertingInputLabel;
            // Set even when the label comes out empty, so the flag does not show whether a label
            // was found.
            IsConnected = true;
        }

        public void InjectEventMarkerDefinition(EventMarkerDefinition definition)
        {
            EventDefinition = definition;
        }

        /// <summary>True when the two events overlap in time (touching ends count).</summary>
        public bool Intersect(EventMarker other) => other != null && Begin <= other.End && other.Begin <= End;

        /// <summary>
        /// Object.Equals on the tuples compares their items, not references.
        /// </summary>
        public bool IsOnTheSameLine(MontageLine line) => line != null && Equals(InvNotInvElectrodeIDs, line.InvNotInvElectrodeIDs);

        public bool IsOnTheSameLine(EventMarker other) => other != null && Equals(InvNotInvElectrodeIDs, other.InvNotInvElectrodeIDs);

        public override string ToString() => $"{EventDefinition?.Name} {Begin:O} - {End:O} {Text}";
    }
}
