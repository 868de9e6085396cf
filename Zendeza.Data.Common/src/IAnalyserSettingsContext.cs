/*
 * Declares a disposable settings store holding settable lists of analyser protocols, trend
 * definitions, channels, frequency bands, alarm definitions and index definitions. Its only write
 * operation is the inherited SaveChanges.
 */
using Zendeza.Domain.Entities;
using System;
using System.Collections.Generic;
namespace Zendeza.Data.Common
{
    public interface IAnalyserSettingsContext : IDataContext, IDisposable
    {
        List<AnalyserProtocol> AnalyserProtocols { get; set; }

        List<AnalyserTrendDefinition> AnalyserTrendDefinitions { get; set; }

        List<AnalyserChannel> AnalyserChannels { get; set; }

        List<FrequencyBand> AnalyserFrequencyBands { get; set; }

        List<AnalyserAlarmDefinition> AnalyserAlarms { get; set; }

        List<AnalyserIndexDefinition> AnalyserIndexDefinitions { get; set; }
    }
}
