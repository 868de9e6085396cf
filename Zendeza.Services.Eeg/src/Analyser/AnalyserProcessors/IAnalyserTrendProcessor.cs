/*
 * Contract for every trend processor. Process turns one block of electrode data into a trend
 * result, and ProcessMock produces a synthetic one.
 */
using Zendeza.Domain.Entities;
using System.Collections.Generic;
using Zendeza.Domain.ComplexTypes;
using Zendeza.Services.Eeg.ComplexType;
using Zendeza.Services.Eeg.Analyser.Types;

namespace Zendeza.Services.Eeg.Analyser.AnalyserProcessors
{
    public interface IAnalyserTrendProcessor
    {
        AnalyserTrendData Process(List<ElectrodeData> electrodeDataList);

        AnalyserTrendData ProcessMock();
    }
}
