/*
 * Disposable unit of work over analyser settings. It exposes one Guid-keyed repository each for
 * protocols, trend definitions, channels, frequency bands, index definitions and alarm
 * definitions. Commit and Undo end a batch of changes made through those repositories.
 */
using System;
using Zendeza.Domain.Core.Repositories;
using Zendeza.Domain.Entities;

namespace Zendeza.Domain.Repositories
{
    public interface IAnalyserSettingsUnitOfWork : IDisposable
    {
        void Commit();
        void Undo();
        IRepository<AnalyserProtocol,Guid> AnalyserProtocolRepository { get; }
        IRepository<AnalyserTrendDefinition,Guid> AnalyserTrendDefinitionRepository { get; }
        IRepository<AnalyserChannel,Guid> AnalyserChannelRepository { get; }
        IRepository<FrequencyBand,Guid> AnalyserFrequencyBandRepository { get; }
        IRepository<AnalyserIndexDefinition, Guid> AnalyserIndexDefinitionRepository { get; }
        IRepository<AnalyserAlarmDefinition, Guid> AnalyserAlarmRepository { get; }
    }
}
