/*
 * Reads and writes fixed-size note records in the area the descriptor points to, converting each
 * record's sample position to or from an EventMarker's absolute time through the section list. The
 * constructor works out how many records fit in the area and caps the slot count by it.
 * Deserialize reads slots in order until one holds sample 0. Serialize either sends changes to a
 * remote session, when Session is set, or rewrites the whole area with the current notes and pads
 * the remaining slots with the empty record. Exceptions are logged and not rethrown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using Common.Logging;
using Zendeza.Data.Common4.Structures;
using Zendeza.Data.Eeg4.ExtensionMethods;
using Zendeza.Data.Eeg4.Structures;
using Zendeza.Domain.Entities;
using Zendeza.Framework.Utility;
using Zendeza.Infrastructure.EegCommon.Events;
using Zendeza.Services.EvolutionClient;
using Zendeza.Domain.Core.Common.Types;
using Zendeza.Domain.Core.Entities;

namespace Zendeza.Data.Eeg4.Serializers
{
    internal class NotesSerializer : EventMarkerSerializerBase
    {
        /// <summary>
        /// When set, Serialize sends note changes to it as a RemoteReviewSession and does not write
        /// the stream.
        /// </summary>
        public ISession Session { get; set; }
        private readonly SerializationHelper<Note4> serializationHelper;
        /// <summary>
        /// Record written into slots that hold no note.
        /// </summary>
        private readonly Note4 emptyNote4;
        /// <summary>
        /// Number of record slots read or written: the smaller of the caller's limit and what fits
        /// in the area.
        /// </summary>
        private readonly int maxEvents;
        private static readonly ILog log = LogManager.GetLogger("filelogger");
        private static readonly string className = "NotesSerializer";

        public NotesSerializer(SafeStream stream, List<Section> sections, long samplingFrequency, Descriptor4 descriptor4, long totalSamplesInFile, int maxEvents, EventMarkerDefinition definition) : base(stream, sections, samplingFrequency, descriptor4, totalSamplesInFile, definition)
        {
            Zendeza.Data.Common4.Helpers.DescriptorHelper.Validate(descriptor4, "NOTE", true, true);

            serializationHelper = new SerializationHelper<Note4>(stream);

            // Integer division, so leftover bytes are ignored; for example, a 1000-byte area with
            // 100-byte records gives 10 slots.
            int maxEventsInFile = (int)(descriptor4.LengthOfArea / (uint)serializationHelper.ObjectSize);
            // Only logged: construction continues, and a count of zero or less makes maxEvents
            // zero or less, so no slot is read or written.
            if (maxEventsInFile <= 0)
            {
                log.Error(className + "->" + className + " header corrupted: maxEventsInFile <= 0");
            }
            // An area larger than the caller's limit is logged and then clipped by the Math.Min
            // below.
            if (maxEventsInFile > maxEvents)
            {
                log.Error($"{className}->{className} header corrupted: {maxEventsInFile} > {maxEvents}");
            }

            this.maxEvents = Math.Min(maxEvents, maxEventsInFile);
        }

        public override List<EventMarker> Deserialize()
        {
            var deserializedEvents = new List<EventMarker>();
            try
            {
                for (int i = 0; i < maxEvents; ++i)
                {
                    // Slot i lies at Offset + i × record size.
                    var deserializedNote = serializationHelper.SafeRead(descriptor4.Offset + Marshal.SizeOf<Note4>() * i);
                    // Sample 0 marks the first unused slot, which is why Serialize stores sample 0
                    // as 1.
                    if (deserializedNote.Sample == 0) break;
                    // A record whose sample maps to no section is logged and skipped, and reading
                    // goes on with the next slot.
                    if (sections.TryGetAbsoluteTimeFromSample(deserializedNote.Sample, samplingFrequency, out DateTime absoluteTime))
                    {
                        var e = new EventMarker(EventMarkerDefinitionPredefined.DefinitionNote, absoluteTime, deserializedNote.Text.Trim());
                        deserializedEvents.Add(e);
                    }
                    else
                    {
                        log.Error($"{className}->{nameof(Deserialize)} failed on item #{i}, sample position {deserializedNote.Sample}");
                    }
                }
                // Skipped if a read throws; the catch then returns the events read so far.
                PrepareEntitiesAfterSerialization(deserializedEvents);
            }
            catch (Exception e)
            {
                log.Error(className + "->Deserialize failed: " + e.Message);
            }
            return deserializedEvents;
        }

        public override void Serialize(List<EventMarker> events, bool keepEntityStatus = false, bool forceSaveChanges = false)
        {
            if (Session != null)
            {
                var toRemove = new List<EventMarker>();
                events.ForEach(e =>
                {
                    // Events of other definitions are ignored.
                    if (e.EventDefinition.ID != definition.ID) return;
                    // An event whose time maps to no sample keeps its status and is retried on a
                    // later call.
                    if (sections.TryGetSampleFromAbsoluteTime(e.Begin, samplingFrequency, out long sample))
                    {
                        switch (e.EntityStatus)
                        {
                            case EntityStatus.New:
                            case EntityStatus.Modified:
                                // The status becomes Unchanged only when the insert succeeds, so a
                                // failed insert stays pending.
                                if ((Session as RemoteReviewSession).InsertNote((uint)sample, e.Text))
                                    e.EntityStatus = EntityStatus.Unchanged;
                                break;
                            case EntityStatus.Deleted:
                                // A deleted note leaves the list only after the session confirms
                                // the delete.
                                if ((Session as RemoteReviewSession).DeleteNote((uint)sample))
                                    toRemove.Add(e);
                                break;
                        }
                    }
                });
                // Removal is deferred because List.ForEach throws if the list is changed while it
                // runs.
                toRemove.ForEach(e => { events.Remove(e); });
                // With keepEntityStatus the statuses set above are left as they are.
                if (!keepEntityStatus) PrepareEntitiesAfterSerialization(events);
                return;
            }

            try
            {
                // Nothing is written when preparation returns false, unless forceSaveChanges is
                // set.
                if (!this.PrepareEntitiesToSerialize(events) && !forceSaveChanges) return;

                // All note events are written, in list order, not only the changed ones; those
                // past maxEvents are dropped.
                var noteEvents = events.FindAll(e => e.EventDefinition.ID == definition.ID);
                // slot counts the records actually written, so a note that can't be converted
                // leaves no gap and the next note takes its slot.
                int i, slot = 0;
                var serializedNote = new Note4();
                for (i = 0; i < maxEvents; ++i)
                {
                    if (i < noteEvents.Count)
                    {
                        if (sections.TryGetSampleFromAbsoluteTime(noteEvents[i].Begin, samplingFrequency, out long sample))
                        {
                            serializedNote.Text = noteEvents[i].Text;
                            // Sample 0 would read back as the end marker, so it becomes 1.
                            if (sample == 0) sample = 1;
                            serializedNote.Sample = (uint)sample;
                            serializationHelper.SafeWrite(serializedNote, descriptor4.Offset + slot++ * Marshal.SizeOf<Note4>());
                        }
                        else
                        {
                            log.Error($"{className}->{nameof(Serialize)} failed on item #{i}, time {noteEvents[i].Begin}");
                        }
                    }
                    else
                    {
                        // Indices past the last note get the empty record at position i.
                        serializationHelper.SafeWrite(emptyNote4, descriptor4.Offset + i * Marshal.SizeOf<Note4>());
                    }
                }
                // Pads every slot after the last written note. For example, with maxEvents 5 and 3
                // notes of which one fails, slot ends at 2, so slots 2 to 4 are emptied.
                while (slot < maxEvents)
                    serializationHelper.SafeWrite(emptyNote4, descriptor4.Offset + slot++ * Marshal.SizeOf<Note4>());
                this.PrepareEntitiesAfterSerialization(events);
            }
            catch (Exception e)
            {
                // Only logged, so the area may be left partly rewritten.
                log.Error(className + "->Serialize failed: " + e.Message);
            }
        }

        public override void SerializeEmptyValue()
        {
            try
            {
                // Leaves the same layout that Serialize leaves for an empty note list.
                for (int i = 0; i < maxEvents; ++i)
                    serializationHelper.SafeWrite(emptyNote4, descriptor4.Offset + i * Marshal.SizeOf<Note4>());
            }
            catch (Exception e)
            {
                log.Error(className + "->SerializeEmptyValue failed: " + e.Message);
            }
        }
    }
}
