/*
 * Contract for reading and writing a list of T, and for writing an empty value.
 */
using System.Collections.Generic;

namespace Zendeza.Data.Eeg4.Serializers
{
    interface IDataArraySerializer<T>
    {
        List<T> Deserialize();
        void Serialize(List<T> t, bool keepEntityStatus = false, bool forceSaveChanges = false);
        void SerializeEmptyValue();
    }
}
