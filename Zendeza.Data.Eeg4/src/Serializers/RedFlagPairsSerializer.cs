/*
 * Reads and writes the FLAG area of an EEG file as fixed-size Flag4 records, each a begin and end
 * sample pair that maps to one EventMarker of the given definition. The constructor validates the
 * descriptor and sets the number of usable slots. Deserialize and Serialize convert between
 * samples and absolute times through the sections. When Session is set, Serialize sends the
 * changes to a RemoteReviewSession instead of writing the file.
 */
using Zendeza.Data.Common4.Helpers;
using Zendeza.Data.Common4.Structures;
using Zendeza.Data.Eeg4.ExtensionMethods;
using Zendeza.Data.Eeg4.Structures;
using Zendeza.Domain;
using Zendeza.Domain.Core.Common.Types;
using Zendeza.Domain.Entities;
using Zendeza.Framework.Utility;
using Zendeza.Services.EvolutionClient;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using Common.Logging;

namespace Zendeza.Data.Eeg4.Serializers
{
    internal class RedFlagPairsSerializer : EventMarkerSerializerBase
    {
        private readonly SerializationHelper<Flag4> serializationHelper;
        private readonly Flag4 emptyFlag4;
        private readonly int maxEvents;

        private static readonly ILog log = LogManager.GetLogger("filelogger");
        private static readonly string className = "RedFlagPairsSerializer";

        /// <summary>
        /// Null means the file is written locally. Otherwise it is cast to RemoteReviewSession for
        /// the remote path.
        /// </summary>
        public ISession Session { get; set; }

        public RedFlagPairsSerializer(SafeStream stream, List<Section> sections, long samplingFrequency,
            Descriptor4 descriptor4, long totalSamplesInFile, int maxEvents, EventMarkerDefinition definition)
            : base(stream, sections, samplingFrequency, descriptor4, totalSamplesInFile, definition)
        {
            // With throwIfInvalid set, a descriptor not named FLAG or with a zero offset throws
            // InvalidDataException.
            DescriptorHelper.Validate(descriptor4, "FLAG", true, true);
            serializationHelper = new SerializationHelper<Flag4>(stream);
            // Integer division gives the number of whole records in the area. For example, an
            // 800-byte area with 8-byte records gives 100 slots.
            int maxEventsInFile = (int)(descriptor4.LengthOfArea / serializationHelper.ObjectSize);
            if (maxEventsInFile <= 0)
            {
                log.Error(className + "->" + className + " header corrupted: maxEventsInFile <= 0");
            }
            if (maxEventsInFile > maxEvents)
            {
                log.Error(string.Format("{0}->{1} header corrupted: {2} > {3}", className, className,
                    maxEventsInFile, maxEvents));
            }
            // Slots are limited to the smaller of the caller's limit and the area's capacity. If
            // the capacity is 0 or less, every loop below runs zero times.
            this.maxEvents = Math.Min(maxEvents, maxEventsInFile);
        }

        public override List<EventMarker> Deserialize()
        {
            List<EventMarker> eventMarkers = new List<EventMarker>();

            try
            {
                for (int i = 0; i < maxEvents; ++i)
                {
                    // Record i lies at Offset + i × record size.
                    Flag4 flag4 = serializationHelper.SafeRead(descriptor4.Offset + Marshal.SizeOf<Flag4>() * i);

                    // A pair with both samples 0 ends the list, so later records are never read.
                    if ((flag4.BeginSample == 0) && (flag4.EndSample == 0))
                    {
                        break;
                    }

                    // case 21868 and 25199
                    // we must add this check because we could have END_SAMPLE = total samples in file
                    if (flag4.EndSample == totalSamplesInFile)
                    {
                        // For example, with 5000 samples an end of 5000 becomes 4999.
                        flag4.EndSample = (uint)totalSamplesInFile - 1;
                    }

                    // Records with begin 0 or with end not after begin are skipped without
                    // logging.
                    if (flag4.BeginSample > 0 && flag4.EndSample > flag4.BeginSample)
                    {
                        // Both samples must convert to times. Otherwise the record is logged and
                        // skipped.
                        if (sections.TryGetAbsoluteTimeFromSample(flag4.BeginSample, samplingFrequency, out DateTime beginAbsoluteTime)
                            && sections.TryGetAbsoluteTimeFromSample(flag4.EndSample, samplingFrequency, out DateTime endAbsoluteTime))
                        {
                            eventMarkers.Add(new EventMarker(definition, beginAbsoluteTime, endAbsoluteTime));
                        }
                        else
                        {
                            log.Error(string.Format("{0}->{1} failed on item #{2}, begin sample {3}, end sample {4}",
                                className, nameof(Deserialize), i, flag4.BeginSample, flag4.EndSample));
                        }
                    }
                }

                PrepareEntitiesAfterSerialization(eventMarkers);
            }
            catch (Exception exception)
            {
                // After a failure, the markers read so far are returned without
                // PrepareEntitiesAfterSerialization.
                log.Error(className + "->Deserialize failed: " + exception.Message);
            }

            return eventMarkers;
        }

        public override void Serialize(List<EventMarker> events, bool keepEntityStatus = false, bool forceSaveChanges = false)
        {
            if (Session != null)
            {
                // Remote review
                List<EventMarker> toRemove = new List<EventMarker>();
                events.ForEach(e =>
                {
                    // Only markers of this serializer's definition are sent. Others are left
                    // untouched.
                    if (e.EventDefinition.ID != definition.ID)
                    {
                        return;
                    }

                    if (sections.TryGetSampleFromAbsoluteTime(e.Begin, samplingFrequency, out long beginSample)
                        && sections.TryGetSampleFromAbsoluteTime(e.End, samplingFrequency, out long endSample))
                    {
                        switch (e.EntityStatus)
                        {
                            case EntityStatus.New:
                            case EntityStatus.Modified:
                                // A flag is inserted at the begin sample and then at the end
                                // sample. The marker becomes Unchanged only if both succeed, and
                                // && skips the end insert if the begin insert fails.
                                if ((Session as RemoteReviewSession).InsertFlag((uint)beginSample) && (Session as RemoteReviewSession).InsertFlag((uint)endSample))
                                {
                                    e.EntityStatus = EntityStatus.Unchanged;
                                }
                                break;

                            case EntityStatus.Deleted:
                                // A delete is sent by the begin sample only. The marker is queued
                                // for removal if it succeeds.
                                if ((Session as RemoteReviewSession).DeleteFlag((uint)beginSample, true))
                                {
                                    toRemove.Add(e);
                                }
                                break;
                        }
                    }
                });

                // Removal waits until after ForEach, because changing the list inside List.ForEach
                // throws.
                toRemove.ForEach(e => events.
                Remove(e));

                if (!keepEntityStatus)
                {
                    PrepareEntitiesAfterSerialization(events);
                }
            }
            else
            {
                try
                {
                    // Unless forceSaveChanges is set, nothing is written when
                    // PrepareEntitiesToSerialize returns false.
                    if (!PrepareEntitiesToSerialize(events) && !forceSaveChanges)
                    {
                        return;
                    }

                    // Slot i receives markers[i], so only the first maxEvents markers of this
                    // definition are written.
                    List<EventMarker> markers = events.FindAll(e => e.EventDefinition.ID == definition.ID);

                    Flag4 flag4 = new Flag4();

                    for (int i = 0; i < maxEvents; ++i)
                    {
                        if (i < markers.Count)
                        {
                            if (sections.TryGetSampleFromAbsoluteTime(markers[i].Begin, samplingFrequency, out long beginSample)
                                && sections.TryGetSampleFromAbsoluteTime(markers[i].End, samplingFrequency, out long endSample))
                            {
                                // Begin is raised to at least 1, because Deserialize ignores
                                // records whose begin sample is 0.
                                flag4.BeginSample = (uint)(beginSample > 0 ? beginSample : 1);
                                // End is capped at the last sample. For example, with 5000 samples
                                // an end of 5000 is written as 4999.
                                flag4.EndSample = (uint)(endSample < totalSamplesInFile ? endSample : totalSamplesInFile - 1);
                                serializationHelper.SafeWrite(flag4, descriptor4.Offset + i * Marshal.SizeOf<Flag4>());
                            }
                            else
                            {
                                log.Error(string.Format("{0}->{1} failed on item #{2}, begin {3}, end {4}",
                                    className, nameof(Serialize), i, markers[i].Begin, markers[i].End));
                                // Removing the marker and stepping i back lets the next marker
                                // fill the same slot, so slots stay contiguous.
                                markers.RemoveAt(i--);
                            }
                        }
                        else
                        {
                            // Slots after the last marker are overwritten with emptyFlag4, which
                            // clears records left from an earlier save.
                            serializationHelper.SafeWrite(emptyFlag4, descriptor4.Offset + i * Marshal.SizeOf<Flag4>());
                        }
                    }

                    PrepareEntitiesAfterSerialization(events);
                }
                catch (Exception exception)
                {
                    log.Error(className + "->Serialize failed: " + exception.Message);
                }
            }
        }

        /// <summary>
        /// Every usable slot is overwritten with emptyFlag4.
        /// </summary>
        public override void SerializeEmptyValue()
        {
            try
            {
                for (int i = 0; i < maxEvents; ++i)
                {
                    serializationHelper.SafeWrite(emptyFlag4, descriptor4.Offset + i * Marshal.SizeOf<Flag4>());
                }
            }
            catch (Exception exception)
            {
                log.Error(className + "->SerializeEmptyValue failed: " + exception.Message);
            }
        }
    }
}
