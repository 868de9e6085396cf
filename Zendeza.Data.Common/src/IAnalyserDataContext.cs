/*
 * Declares a disposable, saveable store of analyser trend data tied to a file path. It exposes the
 * start and end dates of that data, the protocols used, reads and appends by time, and a full
 * reset.
 */
using Zendeza.Domain.ComplexTypes;
using Zendeza.Domain.Entities;
using System;
using System.Collections.Generic;
namespace Zendeza.Data.Common
{
    public interface IAnalyserDataContext : IDataContext, IDisposable
    {
        event EventHandler<string> FileCreated;

        string FilePath { get; set; }
        DateTime StartDate { get; }
        DateTime EndDate { get; }

        List<AnalyserProtocol> AnalyserProtocols { get; set; }

        List<AnalyserTrendData> GetAnalysedData(DateTime begin, TimeSpan duration);

        void Append(DateTime dateTime, List<AnalyserTrendData> t);

        DateTime GetAlreadyAnalysedTime();

        void ResetAllData();
    }
}
