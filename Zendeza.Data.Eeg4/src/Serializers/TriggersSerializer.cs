/*
 * Reads and writes the digital trigger markers of one EventMarkerDefinition. They are stored as a
 * fixed array of DigitalTrigger4 records, each a sample position and a ushort code, at
 * descriptor4's offset. Sample positions are mapped to and from absolute times through the
 * sections list, so those sections must match the file's layout. A record whose Sample is
 * uint.MaxValue ends the array and fills unused slots. When Session is set, Serialize sends
 * inserts and deletes to the remote review session instead; otherwise it rewrites the whole array
 * in the stream.
 */
using Zendeza.Data.Common4.Helpers;
using Zendeza.Data.Common4.Structures;
using Zendeza.Data.Eeg4.ExtensionMethods;
using Zendeza.Data.Eeg4.Structures;
using Zendeza.Domain.Core.Common.Types;
using Zendeza.Domain.Entities;
using Zendeza.Framework.Utility;
using Zendeza.Services.EvolutionClient;
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Common.Logging;

namespace Zendeza.Data.Eeg4.Serializers
{
    internal class TriggersSerializer : EventMarkerSerializerBase
    {
        /// <summary>
        /// Terminator record; its Sample value marks the end of the array on read.
        /// </summary>
        private readonly Zendeza.Data.Eeg4.Structures.DigitalTrigger4 emptyTrigger4 = new Zendeza.Data.Eeg4.Structures.DigitalTrigger4() { Sample = terminationSampleValue4 };
        private readonly int maxEvents;
        /// <summary>
        /// Equals uint.MaxValue, the Sample value that marks an unused slot.
        /// </summary>
        private const uint terminationSampleValue4 = 4294967295;
        /// <summary>
        /// Equals ushort.MaxValue; in the Code field it maps to and from the marker text "-1".
        /// </summary>
        private const ushort digitalTriggerOnGeneratedMarkerValue4 = 65535;
        private const string digitalTriggerOnGeneratedMarkerString = "-1";
        private readonly SerializationHelper<DigitalTrigger4> serializationHelper;

        private static readonly ILog log = LogManager.GetLogger("filelogger");
        private static readonly string className = "TriggersSerializer";
        
        /// <summary>
        /// When false, Deserialize returns an empty list; Serialize does not check it.
        /// </summary>
        private readonly bool isValidDescriptor;

        public ISession Session { get; set; }

        public TriggersSerializer(SafeStream stream, List<Section> sections, long samplingFrequency, Descriptor4 descriptor4,
            long totalSamplesInFile, int maxEvents, EventMarkerDefinition definition)
            : base(stream, sections, samplingFrequency, descriptor4, totalSamplesInFile, definition)
        {
            isValidDescriptor = DescriptorHelper.Validate(descriptor4, "TRIGGER", true, false);
            serializationHelper = new SerializationHelper<DigitalTrigger4>(stream);
            // Slots the area can hold, found by dividing LengthOfArea by the record size. Example:
            // 800 bytes of 8-byte records give 100 slots, and with maxEvents 50 the limit becomes
            // 50. A zero-length area gives 0, so no loop over slots runs.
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
            this.maxEvents = Math.Min(maxEvents, maxEventsInFile);
        }

        public override List<EventMarker> Deserialize()
        {
            List<EventMarker> eventMarkers = new List<EventMarker>();

            try
            {
                if (isValidDescriptor)
                {
                    for (int i = 0; i < maxEvents; ++i)
                    {
                        Zendeza.Data.Eeg4.Structures.DigitalTrigger4 digitalTrigger4 =
                            serializationHelper.SafeRead(descriptor4.Offset + Marshal.SizeOf<DigitalTrigger4>() * i);

                        // The first terminator ends the array, and later slots are not read.
                        if (digitalTrigger4.Sample == terminationSampleValue4)
                        {
                            break;
                        }

                        // case 21868 and 25199
                        // we must add this check because we could have LOC_SAMPLE = total samples in file
                        if (digitalTrigger4.Sample == totalSamplesInFile)
                        {
                            // Example: with 3000 samples in the file, a stored 3000 becomes 2999.
                            digitalTrigger4.Sample = (uint)totalSamplesInFile - 1;
                        }

                        // Samples that fall outside every section are logged and skipped, so the
                        // result can hold fewer markers than there are records.
                        if (sections.TryGetAbsoluteTimeFromSample(digitalTrigger4.Sample, samplingFrequency, out DateTime absoluteTime))
                        {
                            string value = digitalTrigger4.Code == digitalTriggerOnGeneratedMarkerValue4 ?
                                digitalTriggerOnGeneratedMarkerString
                                :
                                digitalTrigger4.Code.ToString();
                            eventMarkers.Add(new EventMarker(definition, absoluteTime, value));
                        }
                        else
                        {
                            log.Error(string.Format("{0}->{1} failed on item #{2}, sample position {3}",
                                className, nameof(Deserialize), i, digitalTrigger4.Sample));
                        }
                    }

                    // Runs only when the read loop finishes. If an exception is thrown, the
                    // markers read so far are returned without this step.
                    PrepareEntitiesAfterSerialization(eventMarkers);
                }
            }
            catch (Exception exception)
            {
                log.Error(className + "->Deserialize failed: " + exception.Message);
            }

            return eventMarkers;
        }

        public override void Serialize(List<EventMarker> events, bool keepEntityStatus = false, bool forceSaveChanges = false)
        {
            // On the remote path nothing is written to the stream, and exceptions are not caught
            // here.
            if (Session != null)
            {
                // Remote review
                List<EventMarker> toRemove = new List<EventMarker>();
                // Only markers of this definition whose Begin maps to a sample are sent; Unchanged
                // and unmapped markers are left as they are. A marker whose remote call returns
                // false keeps its status, so a later Serialize sends it again.
                events.ForEach(e =>
                {
                    if (e.EventDefinition.ID != definition.ID)
                    {
                        return;
                    }

                    if (sections.TryGetSampleFromAbsoluteTime(e.Begin, samplingFrequency, out long sample))
                    {
                        switch (e.EntityStatus)
                        {
                            case EntityStatus.New:
                            case EntityStatus.Modified:
                                if ((Session as RemoteReviewSession).InsertDigitalTrigger((uint)sample, e.Text))
                                {
                                    e.EntityStatus = EntityStatus.Unchanged;
                                }
                                break;

                            case EntityStatus.Deleted:
                                if ((Session as RemoteReviewSession).DeleteDigitalTrigger((uint)sample))
                                {
                                    toRemove.Add(e);
                                }
                                break;
                        }
                    }
                });

                // Removal waits until the ForEach is done, because changing a list during
                // List.ForEach throws InvalidOperationException.
                toRemove.ForEach(e => events.
                Remove(e));

                // With keepEntityStatus set, statuses are left for the caller to reset.
                if (!keepEntityStatus)
                {
                    PrepareEntitiesAfterSerialization(events);
                }
            }
            else
            {
                try
                {
                    // With nothing to save and no forceSaveChanges, the stream is left untouched.
                    if (!PrepareEntitiesToSerialize(events) && !forceSaveChanges)
                    {
                        return;
                    }

                    // Only events of this definition are written, and markers past the first
                    // maxEvents of them are not stored.
                    List<EventMarker> markers = events.FindAll(e => e.EventDefinition.ID == definition.ID);

                    DigitalTrigger4 digitalTrigger4 = new DigitalTrigger4();
                    // slot is the next record to write. It falls behind i whenever a marker is
                    // skipped for a bad code or an unmapped time, so the written records stay
                    // contiguous with no gaps before the terminator.
                    int slot = 0;

                    for (int i = 0; i < maxEvents; ++i)
                    {
                        if (i < markers.Count)
                        {
                            bool valueConversionSuccess = true;
                            // "-1" maps back to ushort.MaxValue, the reverse of Deserialize. Any
                            // other text must parse as a ushort (0 to 65535), or the marker is
                            // skipped without using a slot.
                            if (markers[i].Text == digitalTriggerOnGeneratedMarkerString)
                            {
                                digitalTrigger4.Code = digitalTriggerOnGeneratedMarkerValue4;
                            }
                            else
                            {
                                valueConversionSuccess = ushort.TryParse(markers[i].Text, out digitalTrigger4.Code);
                                if (!valueConversionSuccess)
                                {
                                    log.Error(string.Format("{0}->{1} failed on item #{2}, sample position {3}, reason: invalid {4} value \"{5}\"",
                                        className, nameof(Serialize), i, digitalTrigger4.Sample, nameof(digitalTrigger4.Code), markers[i].Text));
                                }
                            }
                            if (valueConversionSuccess)
                            {
                                if (sections.TryGetSampleFromAbsoluteTime(markers[i].Begin, samplingFrequency, out long sample))
                                {
                                    // case 25199
                                    // we must edit this value due to the fact that
                                    // sample must be smaller than total samples in file
                                    if (sample == totalSamplesInFile)
                                    {
                                        sample = totalSamplesInFile - 1;
                                    }

                                    digitalTrigger4.Sample = (uint)sample;
                                    // Code and Sample are both set before each write, so reusing
                                    // one record across iterations carries nothing over.
                                    serializationHelper.SafeWrite(digitalTrigger4, descriptor4.Offset + slot++ * Marshal.SizeOf<DigitalTrigger4>());
                                }
                                else
                                {
                                    log.Error(string.Format("{0}->{1} failed on item #{2}, time {3}",
                                        className, nameof(Serialize), i, markers[i].Begin));
                                }
                            }

                        }
                        else
                        {
                            // Once the markers run out, each remaining i writes a terminator.
                            serializationHelper.SafeWrite(emptyTrigger4, descriptor4.Offset + slot++ * Marshal.SizeOf<DigitalTrigger4>());
                        }
                    }

                    // Fills the slots left over after skipped markers. Example: with maxEvents 5
                    // and three markers where the second is skipped, markers go to slots 0 and 1.
                    // Then i = 3 and 4 write terminators to slots 2 and 3, and this loop writes
                    // slot 4.
                    for (; slot < maxEvents; ++slot)
                    {
                        serializationHelper.SafeWrite(emptyTrigger4, descriptor4.Offset + slot * Marshal.SizeOf<DigitalTrigger4>());
                    }

                    // Statuses are reset only after the whole array is written; an exception above
                    // skips this step.
                    PrepareEntitiesAfterSerialization(events);
                }
                catch (Exception exception)
                {
                    log.Error(className + "->Serialize failed: " + exception.Message);
                }
            }
        }

        public override void SerializeEmptyValue()
        {
            try
            {
                // Writes the terminator to every slot up to maxEvents, not only the first.
                for (int i = 0; i < maxEvents; ++i)
                {
                    serializationHelper.SafeWrite(emptyTrigger4, descriptor4.Offset + i * Marshal.SizeOf<DigitalTrigger4>());
                }
            }
            catch (Exception exception)
            {
                // Errors are logged and not rethrown.
                log.Error(className + "->SerializeEmptyValue failed: " + exception.Message);
            }
        }
    }
}
