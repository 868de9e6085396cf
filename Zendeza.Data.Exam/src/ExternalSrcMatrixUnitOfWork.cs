/*
 * Opens an SRC-matrix store from a file path and exposes it through one lazily created repository.
 * Commit saves that store's context, and Dispose releases it.
 */
using System;

using Zendeza.Data.Common;
using Zendeza.Data.SrcDerivation;
using Zendeza.Data.SrcDerivation.Repositories;

using Zendeza.Domain.Core.Repositories;
using Zendeza.Domain.Entities;
using Zendeza.Domain.Repositories;

namespace Zendeza.Data.Exam {
    public sealed class ExternalSrcMatrixUnitOfWork : IExternalSrcMatrixUnitOfWork {
        private ExternalSrcMatrixRepository externalSrcMatrixRepository;
        private readonly IMatrixContext externalSrcMatrixContext;

        public ExternalSrcMatrixUnitOfWork(string externalSrcMatrixFullPath) {
            externalSrcMatrixContext = ExternalSrcMatrixContextFactory.GetExternalSrcMatrixContext(externalSrcMatrixFullPath);
        }

        /// <summary>
        /// Built on first read and then cached, so every caller shares one repository on the same
        /// context.
        /// </summary>
        public IRepository<SrcMatrix, Guid> ExternalSrcMatrixRepository => 
            externalSrcMatrixRepository ?? (externalSrcMatrixRepository = new ExternalSrcMatrixRepository(externalSrcMatrixContext));

        public void Dispose() {
            ((IDisposable)externalSrcMatrixContext).Dispose();
        }

        /// <summary>
        /// Saves pending changes made through the repository; the context must implement
        /// IDataContext for the cast to work.
        /// </summary>
        public void Commit() {
            ((IDataContext)externalSrcMatrixContext).SaveChanges();
        }

        public void Undo() {
            throw new NotImplementedException();
        }
    }
}
