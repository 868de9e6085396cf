/*
 * Manages analyser index definitions stored in an IAnalyserSettingsContext through the generic
 * repository interface. Add appends to the context's AnalyserIndexDefinitions and tags the entity
 * New, while Update and Remove only tag it Modified or Deleted and leave list membership
 * unchanged. GetAll and GetByID share a list reference captured from the context by whichever of
 * them runs first, and Find filters the context property each time.
 */
namespace Zendeza.Data.Analyser.Repositories
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Linq.Expressions;

    using Zendeza.Domain.Core.Common.Types;
    using Zendeza.Domain.Core.Entities;
    using Zendeza.Domain.Core.Repositories;
    using Zendeza.Domain.Entities;
    using Zendeza.Domain.Repositories;
    using Zendeza.Data.Common;

    public class AnalyserIndexDefinitionsRepository : IRepository<AnalyserIndexDefinition, Guid>
    {
        private IAnalyserSettingsContext analyserSettingsContext;

        /// <summary>
        /// Shared by GetAll and GetByID. Since it is set only once, it reflects later context
        /// changes only if the context returns the same list instance each time.
        /// </summary>
        private List<AnalyserIndexDefinition> analyserIndexDefinitions;

        public AnalyserIndexDefinitionsRepository(IAnalyserSettingsContext analyserSettingsContext)
        {
            this.analyserSettingsContext = analyserSettingsContext;
        }

        public bool IsReadOnly
        {
            get { return false; }
        }

        public AnalyserIndexDefinition Add(AnalyserIndexDefinition t)
        {
            if (this.IsReadOnly)
                throw new InvalidOperationException("Cannot add AnalyserIndexDefinition (file is read-only)");

            this.analyserSettingsContext.AnalyserIndexDefinitions.Add(t);
            t.EntityStatus = EntityStatus.New;

            return t;
        }

        public List<AnalyserIndexDefinition> GetAll()
        {
            if (this.analyserIndexDefinitions == null)
            {
                this.analyserIndexDefinitions = this.analyserSettingsContext.AnalyserIndexDefinitions;
            }

            return this.analyserIndexDefinitions;
        }

        public AnalyserIndexDefinition GetByID(Guid ID)
        {
            if (this.analyserIndexDefinitions == null)
            {
                this.analyserIndexDefinitions = this.analyserSettingsContext.AnalyserIndexDefinitions;
            }

            return this.analyserIndexDefinitions.Find(m => m.ID == ID);
        }

        public void Update(AnalyserIndexDefinition t)
        {
            t.EntityStatus = EntityStatus.Modified;
        }

        public void Remove(AnalyserIndexDefinition t)
        {
            // The definition is not taken out of the list: GetAll still returns it, now with
            // status Deleted.
            t.EntityStatus = EntityStatus.Deleted;
        }

        public IEnumerable<AnalyserIndexDefinition> Find(Expression<Func<AnalyserIndexDefinition, bool>> filter)
        {
            return this.analyserSettingsContext.AnalyserIndexDefinitions.Where(filter.Compile());
        }
    }
}
