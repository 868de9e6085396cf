/*
 * Repository over the analyser trend definitions held in a settings context. Add puts a definition
 * into the context's list and marks it New. Update and Remove only set EntityStatus to Modified or
 * Deleted and touch no list. GetAll and GetByID read the context once and keep that result, while
 * Find always queries the context directly.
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
    public class AnalyserTrendDefinitionsRepository : IRepository<AnalyserTrendDefinition, Guid>
    {
        private IAnalyserSettingsContext analyserSettingsContext;
        /// <summary>
        /// Holds what the context returned on the first GetAll or GetByID. Nothing in this class
        /// resets it, so later calls keep using that first result.
        /// </summary>
        private List<AnalyserTrendDefinition> analyserTrendDefinitions;

        public AnalyserTrendDefinitionsRepository(IAnalyserSettingsContext analyserSettingsContext)
        {
            this.analyserSettingsContext = analyserSettingsContext;         
        }

        public bool IsReadOnly => false;

        public AnalyserTrendDefinition Add(AnalyserTrendDefinition t)
        {
            if (IsReadOnly)
                throw new InvalidOperationException("Cannot add AnalyserTrendDefinition (file is read-only)");

            analyserSettingsContext.AnalyserTrendDefinitions.Add(t);
            // The status is set after adding, so the definition is already in the context's list
            // when it is marked New.
            t.EntityStatus = EntityStatus.New;
            return t;
        }

        public List<AnalyserTrendDefinition> GetAll()
        {
            if (analyserTrendDefinitions == null)
                analyserTrendDefinitions = analyserSettingsContext.AnalyserTrendDefinitions;

            return analyserTrendDefinitions;
        }

        public AnalyserTrendDefinition GetByID(Guid ID)
        {
            if (analyserTrendDefinitions == null)
                analyserTrendDefinitions = analyserSettingsContext.AnalyserTrendDefinitions;

            // Returns default (null for a class type) when no definition has the ID.
            return analyserTrendDefinitions.Find(m => m.ID == ID);
        }

        public void Update(AnalyserTrendDefinition t)
        {
            t.EntityStatus = EntityStatus.Modified;
        }

        public void Remove(AnalyserTrendDefinition t)
        {
            // The definition stays in the lists, so GetAll still returns it, now marked Deleted.
            t.EntityStatus = EntityStatus.Deleted;
        }

        public IEnumerable<AnalyserTrendDefinition> Find(System.Linq.Expressions.Expression<Func<AnalyserTrendDefinition, bool>> filter)
        {
            // Compiles the expression on every call and filters the context's list rather than the
            // cached one. `Where` is lazy, so it is evaluated when the caller enumerates the
            // result.
            return analyserSettingsContext.AnalyserTrendDefinitions.Where(filter.Compile());
        }
    }
}
