/*
 * Reads or writes one T, or writes an empty value.
 */
namespace Zendeza.Data.Eeg4.Serializers
{
    interface IDataSerializer<T>
    {
        T Deserialize();
        void Serialize(T t, bool keepEntityStatus = false);
        void SerializeEmptyValue();
    }
}
