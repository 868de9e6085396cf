/*
 * Exposes the context's SrcMatrixes list as a repository. Add appends and marks New, while Update
 * and Remove only set the status, so nothing reaches the file until the context's SaveChanges
 * runs. GetAll returns the context's own list, so changes to it act on the context directly.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using Zendeza.Domain.Core.Common.Types;
using Zendeza.Domain.Core.Repositories;
using Zendeza.Domain.Entities;

namespace Zendeza.Data.SrcDerivation.Repositories
{
    public sealed class ExternalSrcMatrixRepository : IRepository<SrcMatrix, Guid>
    {
        private readonly IMatrixContext matrixContext;

        public ExternalSrcMatrixRepository(IMatrixContext matrixContext)
        {
            this.matrixContext = matrixContext;
        }

        public bool IsReadOnly => false;

        public SrcMatrix Add(SrcMatrix t)
        {
            matrixContext.SrcMatrixes.Add(t);
            t.EntityStatus = EntityStatus.New;
            return t;
        }

        public List<SrcMatrix> GetAll()
        {
            return matrixContext.SrcMatrixes;
        }

        public SrcMatrix GetByID(Guid ID)
        {
            // Gives null when no matrix has the ID.
            return matrixContext.SrcMatrixes.Find(m => m.ID == ID);
        }

        public void Update(SrcMatrix t)
        {
            t.EntityStatus = EntityStatus.Modified;
        }

        public void Remove(SrcMatrix t)
        {
            t.EntityStatus = EntityStatus.Deleted;
        }

        public IEnumerable<SrcMatrix> Find(Expression<Func<SrcMatrix, bool>> filter)
        {
            // The expression is compiled on each call, and the filter runs lazily over the live
            // list.
            return matrixContext.SrcMatrixes.Where(filter.Compile());
        }
    }
}
