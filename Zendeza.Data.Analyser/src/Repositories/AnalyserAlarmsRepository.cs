/*
 * Serves alarm definitions from the list an IAnalyserSettingsContext exposes, through the generic
 * repository interface. GetAll and GetByID read a list reference that is fetched from the context
 * on first use and kept in a field, while Add and Find go to the context property on each call.
 * Update and Remove change only the entity's EntityStatus, so a removed alarm stays in the list
 * marked Deleted.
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

    public class AnalyserAlarmsRepository : IRepository<AnalyserAlarmDefinition, Guid>
    {
        private IAnalyserSettingsContext analyserSettingsContext;

        /// <summary>
        /// Null until the first GetAll or GetByID runs. After that it keeps the reference the
        /// context returned at that moment, so it shows later changes only if the context keeps
        /// returning that same list.
        /// </summary>
        private List<AnalyserAlarmDefinition> analyserAlarms;

        public AnalyserAlarmsRepository(IAnalyserSettingsContext analyserSettingsContext)
        {
            this.analyserSettingsContext = analyserSettingsContext;
        }

        public bool IsReadOnly
        {
            get { return false; }
        }

        public AnalyserAlarmDefinition Add(AnalyserAlarmDefinition t)
        {
            if (this.IsReadOnly)
                throw new InvalidOperationException("Cannot add Alarm (file is read-only)");

            this.analyserSettingsContext.AnalyserAlarms.Add(t);
            // The alarm is put into the context list first, then marked New, and the same instance
            // is returned.
            t.EntityStatus = EntityStatus.New;

            return t;
        }

        public List<AnalyserAlarmDefinition> GetAll()
        {
            if (this.analyserAlarms == null)
            {
                this.analyserAlarms = this.analyserSettingsContext.AnalyserAlarms;
            }

            return this.analyserAlarms;
        }

        public AnalyserAlarmDefinition GetByID(Guid ID)
        {
            if (this.analyserAlarms == null)
            {
                this.analyserAlarms = this.analyserSettingsContext.AnalyserAlarms;
            }

            // List.Find returns the first alarm with a matching ID, or null when none matches.
            return this.analyserAlarms.Find(m => m.ID == ID);
        }

        public void Update(AnalyserAlarmDefinition t)
        {
            t.EntityStatus = EntityStatus.Modified;
        }

        public void Remove(AnalyserAlarmDefinition t)
        {
            t.EntityStatus = EntityStatus.Deleted;
        }

        public IEnumerable<AnalyserAlarmDefinition> Find(Expression<Func<AnalyserAlarmDefinition, bool>> filter)
        {
            return this.analyserSettingsContext.AnalyserAlarms.Where(filter.Compile());
        }
    }
}
