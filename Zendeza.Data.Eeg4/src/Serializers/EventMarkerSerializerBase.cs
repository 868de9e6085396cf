/*
 * Holds the state that event marker serializers share: the section list, sampling frequency,
 * descriptor, total sample count and the one definition a serializer handles. It also does the
 * bookkeeping around a save. Subclasses call PrepareEntitiesToSerialize before writing and
 * PrepareEntitiesAfterSerialization after reading or writing. Both act only on markers whose
 * definition ID matches this serializer's.
 */
using Common.Logging;
using Zendeza.Data.Common4.Helpers;
using Zendeza.Data.Common4.Structures;
using Zendeza.Data.Eeg4.ExtensionMethods;
using Zendeza.Domain.Core.Common.Types;
using Zendeza.Domain.Entities;
using Zendeza.Framework.Utility;
using System;
using System.Collections.Generic;

namespace Zendeza.Data.Eeg4.Serializers
{
    abstract class EventMarkerSerializerBase : StreamSerializerBase, IDataArraySerializer<EventMarker>
    {
        protected readonly Descriptor4 descriptor4;
        protected readonly long samplingFrequency;
        protected readonly EventMarkerDefinition definition;

        /// <summary>
        /// Public, and replaced by ResyncSectionsAndSamplesNumber, so later sample/time conversions
        /// use the new sections.
        /// </summary>
        public List<Section> sections;

        protected long totalSamplesInFile;

        public EventMarkerSerializerBase(SafeStream stream, List<Section> sections, long samplingFrequency, Descriptor4 descriptor4, long totalSamplesInFile, EventMarkerDefinition definition) : base(stream)
        {
            this.sections = sections;
            this.samplingFrequency = samplingFrequency;
            this.descriptor4 = descriptor4;
            this.totalSamplesInFile = totalSamplesInFile;
            this.definition = definition;
        }

        public abstract List<EventMarker> Deserialize();

        public abstract void Serialize(List<EventMarker> t, bool keepEntityStatus = false, bool forceSaveChanges = false);

        public abstract void SerializeEmptyValue();

        public void ResyncSectionsAndSamplesNumber(List<Section> sections, long totalSamplesInFile)
        {
            this.sections = sections;
            this.totalSamplesInFile = totalSamplesInFile;
        }

        /// <summary>
        /// Returns false for null input or when no marker of this definition changed, leaving the
        /// list untouched. Otherwise it removes this definition's Deleted markers and sorts the
        /// whole list, other definitions included, by Begin.
        /// </summary>
        public bool PrepareEntitiesToSerialize(List<EventMarker> t)
        {
            if (t == null)
            {
                return false;
            }
            if (!t.Exists(n => n.EventDefinition.ID == this.definition.ID && n.EntityStatus != EntityStatus.Unchanged))
            {
                return false;
            }
            t.RemoveAll(n => n.EventDefinition.ID == this.definition.ID && n.EntityStatus == EntityStatus.Deleted);
            t.Sort((n1, n2) => n1.Begin.CompareTo(n2.Begin));
            return true;
        }

        public void PrepareEntitiesAfterSerialization(List<EventMarker> t)
        {
            uint eventNumber = 0;
            foreach (var eventMarker in t)
            {
                if (eventMarker.EventDefinition.ID == this.definition.ID)
                {
                    // A transient marker gets the definition GUID with bytes 4 to 11 set to the
                    // ticks of the first section's start and bytes 12 to 15 set to a counter. The
                    // counter is shared across the call and advances after each try, so new
                    // markers get 0, 1 and so on, skipping numbers already used by an ID in the
                    // list; sections must not be empty.
                    if (eventMarker.IsTransient())
                    {
                        Guid newId;
                        do
                        {
                            var dataArray = eventMarker.EventDefinition.ID.ToByteArray();
                            BitConverter.GetBytes(eventNumber).CopyTo(dataArray, 12);
                            BitConverter.GetBytes(sections[0].StartTime.Ticks).CopyTo(dataArray, 4);
                            newId = new Guid(dataArray); eventNumber++;
                        } while (t.Exists(n => n.ID == newId));
                        eventMarker.ID = newId;
                    }
                    // Every marker of this definition ends Unchanged, not only those that received
                    // an ID.
                    eventMarker.EntityStatus = EntityStatus.Unchanged;
                }
            }
        }
    }
}
