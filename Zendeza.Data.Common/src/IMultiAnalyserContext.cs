/*
 * Declares a disposable, saveable analyser facade over a list of IAnalyserDataContext instances.
 * It offers protocols, timed reads and appends, and a reset. Unlike a single context, it has no
 * FilePath and instead takes a temporary and a final path through UpdateFilePath.
 */
using Zendeza.Domain.ComplexTypes;
using Zendeza.Domain.Entities;
using System;
using System.Collections.Generic;
namespace Zendeza.Data.Common
{
    public interface IMultiAnalyserContext : IDataContext, IDisposable
    {
        event EventHandler<string> FileCreated;

        void UpdateFilePath(string tempPath, string finalPath);

        DateTime StartDate { get; }
        DateTime EndDate { get; }

        List<IAnalyserDataContext> Contexts { get; }

        List<AnalyserProtocol> AnalyserProtocols { get; set; }

        List<AnalyserTrendData> GetAnalysedData(DateTime begin, TimeSpan duration);

        void Append(DateTime dateTime, List<AnalyserTrendData> t);

        void ResetAllData();
    }
}
