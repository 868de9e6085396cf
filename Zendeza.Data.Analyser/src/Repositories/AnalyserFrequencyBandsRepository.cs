/*
 * Wraps the frequency bands of an IAnalyserSettingsContext in the generic repository interface.
 * New bands are appended to the context list and flagged New, while edits and deletions are only
 * flagged Modified or Deleted on the band itself. GetAll and lookups by ID go through a list
 * reference taken from the context the first time either is called, while Find filters the context
 * property afresh.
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

    public class AnalyserFrequencyBandsRepository : IRepository<FrequencyBand, Guid>
    {
        private IAnalyserSettingsContext analyserSettingsContext;

        /// <summary>
        /// Stays null until a read needs it. Once set, GetAll returns this same reference, so a
        /// caller that changes the returned list changes it here too.
        /// </summary>
        private List<FrequencyBand> analyserFrequencyBands;

        public AnalyserFrequencyBandsRepository(IAnalyserSettingsContext analyserSettingsContext)
        {
            this.analyserSettingsContext = analyserSettingsContext;
        }

        public bool IsReadOnly
        {
            get { return false; }
        }

        public FrequencyBand Add(FrequencyBand t)
        {
            if (this.IsReadOnly)
                throw new InvalidOperationException("Cannot add Frequency Band (file is read-only)");

            this.analyserSettingsContext.AnalyserFrequencyBands.Add(t);
            t.EntityStatus = EntityStatus.New;

            return t;
        }

        public List<FrequencyBand> GetAll()
        {
            if (this.analyserFrequencyBands == null)
            {
                this.analyserFrequencyBands = analyserSettingsContext.AnalyserFrequencyBands;
            }

            return this.analyserFrequencyBands;
        }

        public FrequencyBand GetByID(Guid ID)
        {
            if (this.analyserFrequencyBands == null)
            {
                this.analyserFrequencyBands = analyserSettingsContext.AnalyserFrequencyBands;
            }

            return this.analyserFrequencyBands.Find(m => m.ID == ID);
        }

        public void Update(FrequencyBand t)
        {
            t.EntityStatus = EntityStatus.Modified;
        }

        public void Remove(FrequencyBand t)
        {
            t.EntityStatus = EntityStatus.Deleted;
        }

        public IEnumerable<FrequencyBand> Find(Expression<Func<FrequencyBand, bool>> filter)
        {
            // The expression is compiled on every call, and the filter runs lazily as the result
            // is enumerated.
            return this.analyserSettingsContext.AnalyserFrequencyBands.Where(filter.Compile());
        }
    }
}
