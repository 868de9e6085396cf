/*
 * Exposes the analyser protocols of an IAnalyserSettingsContext as a repository. Add appends the
 * protocol to the context list and sets it New, while Update and Remove merely set EntityStatus to
 * Modified or Deleted. GetAll and GetByID read a list reference cached on first use, and Find and
 * Add always go through the context's AnalyserProtocols property.
 */
namespace Zendeza.Data.Analyser.Repositories
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Linq.Expressions;

    using Zendeza.Data.Common;
    using Zendeza.Domain.Core.Common.Types;
    using Zendeza.Domain.Core.Entities;
    using Zendeza.Domain.Core.Repositories;
    using Zendeza.Domain.Entities;
    using Zendeza.Domain.Repositories;

    public sealed class AnalyserProtocolsRepository : IRepository<AnalyserProtocol, Guid>
    {
        private IAnalyserSettingsContext analyserSettingsContext;

        /// <summary>
        /// Null until GetAll or GetByID first runs; afterwards both return or search this cached
        /// reference without asking the context again.
        /// </summary>
        private List<AnalyserProtocol> analyserProtocols;
       
        public AnalyserProtocolsRepository(IAnalyserSettingsContext analyserSettingsContext)
        {
            this.analyserSettingsContext = analyserSettingsContext;
        }

        public bool IsReadOnly
        {
            get { return false; }
        }

        public AnalyserProtocol Add(AnalyserProtocol t)
        {
            if (this.IsReadOnly)
                throw new InvalidOperationException("Cannot add AnalyserProtocol (file is read-only)");

            this.analyserSettingsContext.AnalyserProtocols.Add(t);
            t.EntityStatus = EntityStatus.New;

            return t;
        }

        public List<AnalyserProtocol> GetAll()
        {
            if (this.analyserProtocols == null)
            {
                this.analyserProtocols = analyserSettingsContext.AnalyserProtocols;
            }

            return this.analyserProtocols;
        }

        public AnalyserProtocol GetByID(Guid ID)
        {
            if (this.analyserProtocols == null)
            {
                this.analyserProtocols = analyserSettingsContext.AnalyserProtocols;
            }

            // Returns the first protocol whose ID equals the argument, or null if there is none.
            return this.analyserProtocols.Find(m => m.ID == ID);
        }

        public void Update(AnalyserProtocol t)
        {
            t.EntityStatus = EntityStatus.Modified;
        }

        public void Remove(AnalyserProtocol t)
        {
            t.EntityStatus = EntityStatus.Deleted;
        }

        public IEnumerable<AnalyserProtocol> Find(Expression<Func<AnalyserProtocol, bool>> filter)
        {
            // Compiles the filter on each call and yields matches lazily from the context list.
            return this.analyserSettingsContext.AnalyserProtocols.Where(filter.Compile());
        }
    }
}
