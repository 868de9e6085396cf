namespace Zendeza.Domain.Core.Entities
{
    /// <summary>Tells whether two objects read from different files describe the same definition.</summary>
    public interface IMultiFileEquatable<T>
    {
        bool Compatible(T other);
    }
}
