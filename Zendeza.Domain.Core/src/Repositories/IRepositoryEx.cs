namespace Zendeza.Domain.Core.Repositories
{
    /// <summary>
    /// A repository that can also add an entity on behalf of the current user.
    /// </summary>
    public interface IRepositoryEx<T, TId> : IRepository<T, TId>
    {
        T AddWithUser(T t);
    }
}
