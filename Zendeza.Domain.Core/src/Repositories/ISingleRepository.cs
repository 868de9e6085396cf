/*
 * Access to one stored object that is read and updated as a whole.
 */
namespace Zendeza.Domain.Core.Repositories
{
    public interface ISingleRepository<T>
    {
        bool IsReadOnly { get; }
        T Get();
        void Update(T t);
    }
}
