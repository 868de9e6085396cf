/*
 * Repository over the archived analyser protocols exposed by a multi-analyser context. Add puts a
 * protocol into the context's list and marks it New, and Update only marks it Modified. GetAll and
 * GetByID read the context once and keep that result. Remove marks the protocol Deleted and drops
 * the kept result, so the next read goes back to the context.
 */
using Zendeza.Data.Common;
using Zendeza.Domain.Core.Common.Types;
using Zendeza.Domain.Core.Repositories;
using Zendeza.Domain.Entities;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Zendeza.Data.Analyser.Repositories
{
    public class ArchivedAnalyserProtocolRepository : IRepository<AnalyserProtocol, Guid>
    {
        private IMultiAnalyserContext multiAnalyserContext;
        /// <summary>
        /// Filled on the first GetAll or GetByID, and cleared only by Remove.
        /// </summary>
        private List<AnalyserProtocol> analyserProtocols;

        public ArchivedAnalyserProtocolRepository(IMultiAnalyserContext multiAnalyserContext)
        {
            this.multiAnalyserContext = multiAnalyserContext;
        }

        public bool IsReadOnly => false;

        public AnalyserProtocol Add(AnalyserProtocol t)
        {
            if (IsReadOnly)
                throw new InvalidOperationException("Cannot add AnalyserProtocol (file is read-only)");

            multiAnalyserContext.AnalyserProtocols.Add(t);
            t.EntityStatus = EntityStatus.New;
            return t;
        }

        public List<AnalyserProtocol> GetAll()
        {
            if (analyserProtocols == null)
                analyserProtocols = multiAnalyserContext.AnalyserProtocols;

            return analyserProtocols;
        }

        public AnalyserProtocol GetByID(Guid ID)
        {
            if (analyserProtocols == null)
                analyserProtocols = multiAnalyserContext.AnalyserProtocols;

            return analyserProtocols.Find(m => m.ID == ID);
        }

        public void Update(AnalyserProtocol t)
        {
            t.EntityStatus = EntityStatus.Modified;
        }

        public void Remove(AnalyserProtocol t)
        {
            t.EntityStatus = EntityStatus.Deleted;
            // Clearing the cache makes the next GetAll or GetByID read
            // `multiAnalyserContext.AnalyserProtocols` again. Add and Update do not clear it.
            analyserProtocols = null;
        }

        public IEnumerable<AnalyserProtocol> Find(System.Linq.Expressions.Expression<Func<AnalyserProtocol, bool>> filter)
        {
            // Bypasses the cache, compiles the expression on each call, and returns a lazy
            // sequence over the context's list.
            return multiAnalyserContext.AnalyserProtocols.Where(filter.Compile());
        }
    }
}
