/*
 * Disposable unit of work exposing one Guid-keyed SrcMatrix repository, with Commit and Undo.
 */
using Zendeza.Domain.Core.Repositories;
using Zendeza.Domain.Entities;
using System;

namespace Zendeza.Domain.Repositories
{
    public interface IExternalSrcMatrixUnitOfWork : IDisposable
    {
        void Commit();
        void Undo();
        IRepository<SrcMatrix, Guid> ExternalSrcMatrixRepository { get; }
    }
}
