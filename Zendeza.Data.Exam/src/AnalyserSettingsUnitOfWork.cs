/*
 * Gives callers one shared analyser-settings data context, opened from a file path, through
 * several typed repositories, and saves or releases that context as a unit. Each repository is
 * built lazily on first access, cached in a field, and bound to the same context, so one Commit
 * persists changes made through any of them. Dispose releases the context that all cached
 * repositories hold.
 */
using System;

using Zendeza.Data.Analyser.Repositories;
using Zendeza.Data.Analyser.Settings;
using Zendeza.Data.Common;
using Zendeza.Domain.Core.Repositories;
using Zendeza.Domain.Entities;
using Zendeza.Domain.Repositories;

namespace Zendeza.Data.Exam {
    public sealed class AnalyserSettingsUnitOfWork : IAnalyserSettingsUnitOfWork {
        /// <summary>
        /// The path is passed unchanged to the context factory, so the context is chosen or opened
        /// once here and kept for the life of this object.
        /// </summary>
        public AnalyserSettingsUnitOfWork(string analyserSettingsFullPath) {
            analyserSettingsContext = AnalyserSettingsContextFactory.GetAnalyserSettingsContext(analyserSettingsFullPath);
        }

        /// <summary>
        /// This property and AnalyserProtocolRepository read and fill the same field, so whichever
        /// is used first creates the instance and both then return that same repository.
        /// </summary>
        public IRepository<AnalyserProtocol, Guid> AnalyserProtocolsRepository => analyserProtocolsRepository ?? (analyserProtocolsRepository = new AnalyserProtocolsRepository(analyserSettingsContext));

        /// <summary>
        /// Disposes the shared context through a cast to IDisposable, so the context object must
        /// implement it, or an InvalidCastException is thrown.
        /// </summary>
        public void Dispose() {
            ((IDisposable)analyserSettingsContext).Dispose();
        }

        /// <summary>
        /// Saves pending changes from every repository at once, because they all share this one
        /// context; the context must implement IDataContext for the cast to work.
        /// </summary>
        public void Commit() {
            ((IDataContext) analyserSettingsContext).SaveChanges();
        }

        public void Undo() {
            throw new NotImplementedException();
        }

        public IRepository<AnalyserProtocol, Guid> AnalyserProtocolRepository => analyserProtocolsRepository ?? (analyserProtocolsRepository = new AnalyserProtocolsRepository(analyserSettingsContext));
        public IRepository<AnalyserTrendDefinition, Guid> AnalyserTrendDefinitionRepository => analyserTrendDefinitionsRepository ?? (analyserTrendDefinitionsRepository = new AnalyserTrendDefinitionsRepository(analyserSettingsContext));
        public IRepository<AnalyserIndexDefinition, Guid> AnalyserIndexDefinitionRepository => analyserIndexDefinitionsRepository ?? (analyserIndexDefinitionsRepository = new AnalyserIndexDefinitionsRepository(analyserSettingsContext));
        public IRepository<AnalyserChannel, Guid> AnalyserChannelRepository => analyserChannelsRepository ?? (analyserChannelsRepository = new AnalyserChannelsRepository(analyserSettingsContext));
        public IRepository<FrequencyBand, Guid> AnalyserFrequencyBandRepository => analyserFrequencyBandsRepository ?? (analyserFrequencyBandsRepository = new AnalyserFrequencyBandsRepository(analyserSettingsContext));
        public IRepository<AnalyserAlarmDefinition, Guid> AnalyserAlarmRepository => analyserAlarmsRepository ?? (analyserAlarmsRepository = new AnalyserAlarmsRepository(analyserSettingsContext));

        /// <summary>
        /// Each cache field stays null until its property is first read.
        /// </summary>
        private AnalyserProtocolsRepository analyserProtocolsRepository;
        private AnalyserTrendDefinitionsRepository analyserTrendDefinitionsRepository;
        private AnalyserChannelsRepository analyserChannelsRepository;
        private AnalyserFrequencyBandsRepository analyserFrequencyBandsRepository;
        private AnalyserAlarmsRepository analyserAlarmsRepository;
        private AnalyserIndexDefinitionsRepository analyserIndexDefinitionsRepository;

        private readonly IAnalyserSettingsContext analyserSettingsContext;
    }
}
