using System;
using System.Collections.Generic;
using Zendeza.Data.Common;
using Zendeza.Data.Common4.Structures;
using Zendeza.Domain.Core.Entities;
using Zendeza.Domain.Core.Common.Types;
using Zendeza.Domain.Entities;
using Zendeza.Framework.Utility;

namespace Zendeza.Data.Eeg4.Serializers
{
    /// <summary>
    /// Base abstract class for any serializer which handles Entities with ID as Guid
    /// </summary>
    /// <typeparam name="T">the entity</typeparam>
    /// <seealso cref="Zendeza.Data.Eeg4.Serializers.StreamSerializerBase" />
    /// <seealso cref="Zendeza.Data.Common.IDataArraySerializer{T}" />
    internal abstract class DataArraySerializerBaseGuid<T> : StreamSerializerBase, IDataArraySerializer<T> where T : Entity<Guid>
    {
        /// <summary>
        ///     The sections.
        /// </summary>
        public List<Section> sections;

        /// <summary>
        /// The descriptor4
        /// </summary>
        protected readonly Descriptor4 descriptor4;
        /// <summary>
        /// The maximum data records
        /// </summary>
        protected readonly int maxDataRecords;
        /// <summary>
        /// The sampling frequency
        /// </summary>
        protected readonly long samplingFrequency;

        /// <summary>
        ///     Deserializes data from a stream.
        /// </summary>
        /// <returns>A data object containing the data</returns>
        public abstract List<T> Deserialize();

        /// <summary>
        ///     Serializes the specified ts.
        /// </summary>
        /// <param name="t">The entities to serialize</param>
        /// <param name="keepEntityStatus">if set to <c>true</c>, don't change the entity state</param>
        /// <param name="forceSaveChanges">if true forces serialization in areas menagement mode</param>
        public abstract void Serialize(List<T> t, bool keepEntityStatus = false, bool forceSaveChanges = false);

        /// <summary>
        ///     Serializes the data value to indicate a new/empty array has been created.
        /// </summary>
        public abstract void SerializeEmptyValue();

        /// <summary>
        ///     Initializes a new instance of the <see cref="DataArraySerializerBaseGuid{T}" /> class.
        /// </summary>
        /// <param name="stream">The stream.</param>
        /// <param name="sections">The sections.</param>
        /// <param name="samplingFrequency">The sampling frequency.</param>
        /// <param name="descriptor4">Informations about the descriptor for the section</param>
        /// <param name="maxDataRecords">The maximum records count</param>
        public DataArraySerializerBaseGuid(SafeStream stream, List<Section> sections, long samplingFrequency, Descriptor4 descriptor4, int maxDataRecords) : base(stream)
        {
            this.sections = sections;
            this.samplingFrequency = samplingFrequency;
            this.descriptor4 = descriptor4;
            this.maxDataRecords = maxDataRecords;
        }

        /// <summary>
        /// Remove entities that shouldn't be serialized because entity status is unchanged
        /// </summary>
        /// <param name="t">The serialization items</param>
        /// <returns></returns>
        public bool PrepareEntitiesToSerialize(List<T> t)
        {
            if (t == null) return false;

            // If any of the input "t" items has changes, the whole input is "dirty". 
            if (!t.Exists(n => n.EntityStatus != EntityStatus.Unchanged)) return false;

            // Remove the items flagged as deleted: the others are written
            t.RemoveAll(n => n.EntityStatus == EntityStatus.Deleted);

            return true;
        }

        /// <summary>
        /// Set all entities as unchanged
        /// </summary>
        /// <param name="t">The serialized items</param>
        public void PrepareEntitiesAfterSerialization(List<T> t)
        {
            // What has been serialized should be flagged as unchanged
            // This is semantically correct, but performance wise isn't. 
            // Prohibitively costly on large serie, needs improvement.
            foreach (var e in t)
            {
                if (e.IsTransient()) e.ID = Guid.NewGuid();
                e.EntityStatus = EntityStatus.Unchanged;
            }
        }
    }
}
