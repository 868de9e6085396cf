/*
 * Gives repository access to the channels held in an IAnalyserSettingsContext. GetAll and GetByID
 * use a list reference cached on first use, whereas Add and Find use the context's
 * AnalyserChannels property directly. Update and Remove neither remove nor replace anything: they
 * only record the change in EntityStatus and leave the channel in place.
 */
namespace Zendeza.Data.Analyser.Repositories
{
    using Zendeza.Data.Common;
    using Zendeza.Domain.Core.Common.Types;
    using Zendeza.Domain.Core.Entities;
    using Zendeza.Domain.Core.Repositories;
    using Zendeza.Domain.Entities;
    using Zendeza.Domain.Repositories;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Linq.Expressions;

    public class AnalyserChannelsRepository : IRepository<AnalyserChannel, Guid>
    {
        private IAnalyserSettingsContext analyserSettingsContext;

        /// <summary>
        /// Filled by whichever of GetAll or GetByID runs first and never refreshed, so it holds the
        /// list reference the context gave at that moment.
        /// </summary>
        private List<AnalyserChannel> analyserChannels;

        public AnalyserChannelsRepository(IAnalyserSettingsContext analyserSettingsContext)
        {
            this.analyserSettingsContext = analyserSettingsContext;
        }

        public bool IsReadOnly
        {
            get { return false; }
        }

        public AnalyserChannel Add(AnalyserChannel t)
        {
            if (this.IsReadOnly)
                throw new InvalidOperationException("Cannot add AnalyserChannel (file is read-only)");

            this.analyserSettingsContext.AnalyserChannels.Add(t);
            t.EntityStatus = EntityStatus.New;

            return t;
        }

        public List<AnalyserChannel> GetAll()
        {
            if (this.analyserChannels == null)
            {
                this.analyserChannels = this.analyserSettingsContext.AnalyserChannels;
            }

            return this.analyserChannels;
        }

        public AnalyserChannel GetByID(Guid ID)
        {
            if (this.analyserChannels == null)
            {
                this.analyserChannels = this.analyserSettingsContext.AnalyserChannels;
            }

            // Linear search that yields null when no channel has this ID, and the first match when
            // several share one.
            return this.analyserChannels.Find(m => m.ID == ID);
        }

        public void Update(AnalyserChannel t)
        {
            t.EntityStatus = EntityStatus.Modified;
        }

        public void Remove(AnalyserChannel t)
        {
            t.EntityStatus = EntityStatus.Deleted;
        }

        public IEnumerable<AnalyserChannel> Find(Expression<Func<AnalyserChannel, bool>> filter)
        {
            return this.analyserSettingsContext.AnalyserChannels.Where(filter.Compile());
        }
    }
}
