/*
 * Loads and saves begin/end sample pairs for one event definition, event A or event B. The pairs
 * are stored after a 64-byte ANSI name in a descriptor's area, and samples are converted to and
 * from absolute times through the base class's section list. Deserialize reads pairs until an
 * all-zero pair or the slot limit, then gives new markers generated IDs and Unchanged status. When
 * Session is set, Serialize pushes changed markers one by one to a RemoteReviewSession and leaves
 * the file alone. Otherwise it rewrites every file slot; file-path errors are logged and
 * swallowed.
 */
using Common.Logging;
using Zendeza.Data.Common4.Helpers;
using Zendeza.Data.Common4.Structures;
using Zendeza.Data.Eeg4.ExtensionMethods;
using Zendeza.Data.Eeg4.Structures;
using Zendeza.Domain.Entities;
using Zendeza.Framework.Utility;
using Zendeza.Infrastructure.EegCommon.Events;
using Zendeza.Services.EvolutionClient;
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace Zendeza.Data.Eeg4.Serializers
{
    class EventABsSerializer : EventMarkerSerializerBase
    {
        static readonly ILog log = LogManager.GetLogger("filelogger"); static readonly string className = "EventABsSerializer";
        /// <summary>
        /// Bytes reserved at the start of the area for the event name; the records start right
        /// after it.
        /// </summary>
        const int LenEventABDescription = 64;

        private readonly SerializationHelper<EventAB4> serializationHelper;
        private readonly int maxEvents;
        /// <summary>
        /// A pair with both samples zero marks the end of the list for Deserialize and is written
        /// into every unused slot.
        /// </summary>
        private readonly EventAB4 emptyEventAB4 = new EventAB4{ BeginSample = 0, EndSample = 0 };
        private readonly bool isValidDescriptor;

        /// <summary>
        /// When non-null, Serialize sends changes to this session, which is used as a
        /// RemoteReviewSession, instead of writing the file.
        /// </summary>
        public ISession Session { get; set; }

        public EventABsSerializer(SafeStream stream, List<Section> sections, long samplingFrequency, Descriptor4 descriptor4, long totalSamplesInFile, int maxEvents, EventMarkerDefinition definition)
            : base(stream, sections, samplingFrequency, descriptor4, totalSamplesInFile, definition)
        {
            this.isValidDescriptor = DescriptorHelper.Validate(descriptor4, "EVENT A") || DescriptorHelper.Validate(descriptor4, "EVENT B");

            if (isValidDescriptor)
            {
                serializationHelper = new SerializationHelper<EventAB4>(stream);
                // Slot capacity of the area: if ObjectSize were 8, a LengthOfArea of 864 gives
                // (864 - 64) / 8 = 100 slots; integer division drops a partial record.
                var maxEventsInFile = (int)((descriptor4.LengthOfArea - LenEventABDescription) / serializationHelper.ObjectSize);

                if (maxEventsInFile <= 0)
                {
                    log.Error(className + "->" + className + " header corrupted: maxEventsInFile <= 0");
                }
                if (maxEventsInFile > maxEvents)
                {
                    log.Error($"{className}->{className} header corrupted: {maxEventsInFile} > {maxEvents}");
                }

                // maxEvents is the smaller of the caller's limit and the slots counted from the
                // area; zero or less makes every loop do nothing, and with an invalid descriptor
                // it stays 0.
                this.maxEvents = Math.Min(maxEvents, maxEventsInFile);
            }
        }

        public override List<EventMarker> Deserialize()
        {
            var result = new List<EventMarker>();

            if (!isValidDescriptor)
            {
                return result;
            }

            try
            {
                var eventDescriptionBuffer = new byte[LenEventABDescription];
                stream.SafeRead(descriptor4.Offset, eventDescriptionBuffer, eventDescriptionBuffer.Length);
                // A non-empty name in the header changes the definition object passed to the
                // constructor in place, setting both its Name and its description.
                var eventName = eventDescriptionBuffer.AnsiByteArrayToString();
                if (eventName != string.Empty)
                {
                    definition.Name = eventName;
                    definition.UserSetting.Description = eventName;
                }

                for (int i = 0; i < maxEvents; i++)
                {
                    var eventAb = serializationHelper.SafeRead(descriptor4.Offset + LenEventABDescription + Marshal.SizeOf<EventAB4>() * i);
                    // An all-zero pair ends the list; later slots are not read.
                    if (eventAb.BeginSample == 0 && eventAb.EndSample == 0)
                    {
                        break;
                    }

                    // An end equal to the sample count is one past the last sample, so it is
                    // pulled back to the last index, e.g. 10000 becomes 9999.
                    if (eventAb.EndSample == totalSamplesInFile)
                    {
                        eventAb.EndSample = (uint)totalSamplesInFile - 1;
                    }

                    // Pairs that begin at 0 or whose end is not after the begin are skipped
                    // without logging, but unlike the all-zero pair they do not stop the loop.
                    if (eventAb.BeginSample > 0 && eventAb.EndSample > eventAb.BeginSample)
                    {
                        if (sections.TryGetAbsoluteTimeFromSample(eventAb.BeginSample, samplingFrequency, out var beginTime) &&
                            sections.TryGetAbsoluteTimeFromSample(eventAb.EndSample, samplingFrequency, out var endTime))
                        {
                            result.Add(new EventMarker(definition, beginTime, endTime));
                        }
                        else
                        {
                            log.Error($"{className}->{nameof(Deserialize)} failed on item #{i}, begin sample {eventAb.BeginSample}, end sample {eventAb.EndSample}");
                        }
                    }
                }

                // Runs only when the loop finished; on an exception the markers read so far are
                // returned without generated IDs or status changes.
                PrepareEntitiesAfterSerialization(result);
            }
            catch (Exception ex)
            {
                log.Error(className + "->Deserialize failed: " + ex.Message);
            }

            return result;
        }

        public override void Serialize(List<EventMarker> events, bool keepEntityStatus = false, bool forceSaveChanges = false)
        {
            // Remote path: each marker of this definition is sent individually and its status
            // records whether it still needs sending; the file is not written.
            if (Session != null)
            {
                var toRemove = new List<EventMarker>();
                events.ForEach(e =>
                {
                    if (e.EventDefinition.ID != this.definition.ID)
                    {
                        return;
                    }

                    var validBeginSample = sections.TryGetSampleFromAbsoluteTime(e.Begin, samplingFrequency, out long beginSample);
                    var validEndSample = sections.TryGetSampleFromAbsoluteTime(e.End, samplingFrequency, out long endSample);

                    // Markers whose times fall outside the sections are skipped and keep their
                    // status.
                    if (!validBeginSample || !validEndSample)
                    {
                        return;
                    }

                    switch (e.EntityStatus)
                    {
                        case Domain.Core.Common.Types.EntityStatus.New:
                        case Domain.Core.Common.Types.EntityStatus.Modified:
                            {
                                var isValid = false;
                                if (e.EventDefinition.ID == Guid.Parse(EventMarkerDefinitionGuids.EventA))
                                {
                                    // Begin and end go out as two separate inserts; && means the
                                    // end is not sent when the begin insert fails, and the marker
                                    // becomes Unchanged only when both succeed.
                                    isValid = (Session as RemoteReviewSession).InsertEventA((uint)beginSample) && (Session as RemoteReviewSession).InsertEventA((uint)endSample);
                                }
                                else if (e.EventDefinition.ID == Guid.Parse(EventMarkerDefinitionGuids.EventB))
                                {
                                    isValid = (Session as RemoteReviewSession).InsertEventB((uint)beginSample) && (Session as RemoteReviewSession).InsertEventB((uint)endSample);
                                }

                                // A definition that is neither event A nor event B leaves isValid
                                // false, so the marker stays New or Modified.
                                if (isValid)
                                {
                                    e.EntityStatus = Domain.Core.Common.Types.EntityStatus.Unchanged;
                                }
                            }
                            break;
                        case Domain.Core.Common.Types.EntityStatus.Deleted:
                            if (e.EventDefinition.ID == Guid.Parse(EventMarkerDefinitionGuids.EventA))
                            {
                                // Deletion is keyed by the begin sample only.
                                if ((Session as RemoteReviewSession).DeleteEventA((uint)beginSample, true))
                                {
                                    toRemove.Add(e);
                                }
                            }
                            else if (e.EventDefinition.ID == Guid.Parse(EventMarkerDefinitionGuids.EventB))
                            {
                                if ((Session as RemoteReviewSession).DeleteEventB((uint)beginSample, true))
                                {
                                    toRemove.Add(e);
                                }
                            }
                            break;
                        default:
                            break;
                    }
                });

                // Removal waits until here because List.ForEach does not allow the list to be
                // changed while it runs.
                toRemove.ForEach(e => events.Remove(e));

                if (!keepEntityStatus)
                {
                    // a change the station refused keeps its status, so the next save sends it again
                    var refused = events.FindAll(e => e.EventDefinition.ID == this.definition.ID && e.EntityStatus != Domain.Core.Common.Types.EntityStatus.Unchanged).ConvertAll(e => Tuple.Create(e, e.EntityStatus));
                    PrepareEntitiesAfterSerialization(events);
                    refused.ForEach(r => r.Item1.EntityStatus = r.Item2);
                }
            }
            else
            {
                try
                {
                    if (!isValidDescriptor)
                    {
                        return;
                    }

                    // This returns false when no marker of this definition changed, and
                    // forceSaveChanges rewrites the slots anyway. When it returns true, Deleted
                    // markers are already removed and the list is sorted by Begin, so slots are
                    // written in time order.
                    if (!PrepareEntitiesToSerialize(events) && !forceSaveChanges)
                    {
                        return;
                    }

                    var eventsFiltered = events.FindAll(e => e.EventDefinition.ID == this.definition.ID);
                    var eventAb = new EventAB4();
                    var slot = 0;
                    // Index i walks the input while slot counts records written, so markers that
                    // fail conversion leave no gap. With maxEvents 5 and three markers where the
                    // second fails, i 0 writes slot 0, i 2 writes slot 1, i 3 and 4 clear slots 3
                    // and 4, and the loop below clears slot 2; markers past maxEvents are not
                    // stored.
                    for (int i = 0; i < maxEvents; i++)
                    {
                        if (i < eventsFiltered.Count)
                        {
                            // Serialize only if samples are valid

                            var validStartSample = sections.TryGetSampleFromAbsoluteTime(eventsFiltered[i].Begin, samplingFrequency, out long startSample);
                            var validEndSample = sections.TryGetSampleFromAbsoluteTime(eventsFiltered[i].End, samplingFrequency, out long endSample);

                            if (validStartSample && validEndSample)
                            {
                                // Begin is raised to at least 1 because Deserialize drops pairs
                                // that begin at sample 0; end is capped at the last sample index.
                                eventAb.BeginSample = (uint)(startSample > 0 ? startSample : 1);
                                eventAb.EndSample = (uint)(endSample < totalSamplesInFile ? endSample : totalSamplesInFile - 1);

                                serializationHelper.SafeWrite(eventAb, descriptor4.Offset + LenEventABDescription + slot++ * Marshal.SizeOf<EventAB4>());
                            }
                            else
                            {
                                log.Error($"{className}->{nameof(Serialize)} failed on item #{i}, begin sample {startSample}, end sample {endSample}");
                            }
                        }
                        else
                        {
                            serializationHelper.SafeWrite(emptyEventAB4, descriptor4.Offset + LenEventABDescription + i * Marshal.SizeOf<EventAB4>());
                        }
                    }

                    // Clears the slots between the last written record and the first index the
                    // loop above cleared, which are left over when markers were skipped.
                    for (; slot < Math.Min(eventsFiltered.Count, maxEvents); slot++)
                    {
                        serializationHelper.SafeWrite(emptyEventAB4, descriptor4.Offset + LenEventABDescription + slot * Marshal.SizeOf<EventAB4>());
                    }

                    // With keepEntityStatus set, the markers keep their status and no IDs are
                    // generated.
                    if (!keepEntityStatus)
                    {
                        PrepareEntitiesAfterSerialization(events);
                    }
                }
                catch (Exception ex)
                {
                    log.Error(className + "->Serialize failed: " + ex.Message);
                }
            }
        }

        public override void SerializeEmptyValue()
        {
            try
            {
                // Records are written at explicit offsets; only the slots are cleared, and the
                // 64-byte name header is left as it is.
                stream.Position = descriptor4.Offset + LenEventABDescription;
                for (int i = 0; i < maxEvents; i++)
                {
                    serializationHelper.SafeWrite(emptyEventAB4, descriptor4.Offset + LenEventABDescription + i * Marshal.SizeOf<EventAB4>());
                }
            }
            catch (Exception ex)
            {
                log.Error(className + "->SerializeEmptyValue failed: " + ex.Message);
            }
        }
    }
}
