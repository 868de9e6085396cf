/*
 * Disposable unit of work exposing one Guid-keyed montage repository, with Commit and Undo.
 */
using Zendeza.Domain.Core.Repositories;
using Zendeza.Domain.Entities;
using System;

namespace Zendeza.Domain.Repositories
{
    public interface IExternalMontageUnitOfWork : IDisposable
    {
        void Commit();
        void Undo();
        IRepository<Montage, Guid> ExternalMontageRepository { get; }
    }
}
