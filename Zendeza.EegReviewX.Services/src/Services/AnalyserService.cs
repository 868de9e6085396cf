/*
 * Runs the analysis of a recorded EEG exam and serves the stored results and the protocol settings
 * behind it. StartAnalyseData hands two IDs to a BackgroundWorker. AnalyserDoWork clears the
 * analyser data, then steps through the recording one epoch at a time: it decodes raw samples,
 * converts them to electrode data, processes them and appends the trends, while IsRunning and
 * Progress follow the worker's events. The read methods return the stored trends, optionally
 * reduced to fit a control width. The settings methods merge archived protocols, kept with the
 * exam, with external ones from the settings store, and write each change back to the store that
 * matches the protocol's ArchivedStatusType.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Common.Logging;
using Zendeza.Data.Exam;
using Zendeza.Domain.Repositories;
using Zendeza.Domain.Entities;
using Zendeza.Domain.ComplexTypes;
using Zendeza.Domain.Types;
using Zendeza.Services.Eeg.Analyser;
using Zendeza.Services.Eeg.ComplexType;
using Zendeza.Services.Eeg.Reference;
using Zendeza.Services.Eeg.Analyser.AnalyserProcessors;
using Zendeza.Services.Settings;
using Zendeza.Services.Settings.Objects;
using Zendeza.Framework.Utility;


namespace Zendeza.EegReviewX.Services.Services
{
    public sealed class AnalyserService : IDisposable
    {
        /// <summary>
        /// Exam-side unit of work: the recording info, raw data, analyser results, montage and
        /// archived protocols all come through it.
        /// </summary>
        private readonly MultiExamEegUnitOfWork multiExamUnitOfWork;
        /// <summary>
        /// Settings-side unit of work, used for protocols and definitions whose status is not
        /// Archived.
        /// </summary>
        private readonly IAnalyserSettingsUnitOfWork analyserSettingsUnitOfWork;
        private readonly IExternalSrcMatrixUnitOfWork externalSrcMatrixUnitOfWork;
  
        /// <summary>
        /// Created once in the constructor and reused for every run; Dispose releases it.
        /// </summary>
        private BackgroundWorker analyserBackgroundWorker;

        public bool IsValidArchivedFileFormat { get; private set; }

        #region Ctor
        /// <summary>
        /// The two worker flags are required: without WorkerReportsProgress, ReportProgress throws
        /// InvalidOperationException, and without WorkerSupportsCancellation, CancelAsync throws.
        /// </summary>
        public AnalyserService(MultiExamEegUnitOfWork multiExamUnitOfWork, IAnalyserSettingsUnitOfWork analyserSettingsUnitOfWork, IExternalSrcMatrixUnitOfWork externalSrcMatrixUnitOfWork)
        {
            log.Debug("Analyser service ctor");

            this.multiExamUnitOfWork = multiExamUnitOfWork;
            this.analyserSettingsUnitOfWork = analyserSettingsUnitOfWork;
            this.externalSrcMatrixUnitOfWork = externalSrcMatrixUnitOfWork;

            analyserBackgroundWorker = new BackgroundWorker();
            analyserBackgroundWorker.DoWork += AnalyserDoWork;
            analyserBackgroundWorker.ProgressChanged += AnalyserProgressChanged;
            analyserBackgroundWorker.RunWorkerCompleted += AnalyserRunWorkerCompleted;
            analyserBackgroundWorker.WorkerReportsProgress = true;
            analyserBackgroundWorker.WorkerSupportsCancellation = true;
        }
        #endregion

        #region Start/Stop Analyse Data
        /// <summary>
        /// RunWorkerAsync takes a single object, so both IDs travel in a list that AnalyserDoWork
        /// unpacks by position: index 0 is the protocol ID and index 1 is the matrix ID.
        /// BackgroundWorker throws InvalidOperationException if a run is still busy, so a new start
        /// must wait until the previous run has completed.
        /// </summary>
        public void StartAnalyseData(Guid analyserProtocolID, Guid matrixID)
        {
            log.Debug("Start Analyse Data");

            List<object> arguments = new List<object>();
            arguments.Add(analyserProtocolID);
            arguments.Add(matrixID);
            analyserBackgroundWorker.RunWorkerAsync(arguments);
        }

        /// <summary>
        /// This only requests cancellation. The worker notices it after it has finished and stored
        /// the current epoch, and IsRunning stays true until the completion handler runs.
        /// </summary>
        public void StopAnalyseData()
        {
            log.Debug("Stop Analyse Data");

            if (analyserBackgroundWorker.IsBusy)
                analyserBackgroundWorker.CancelAsync();
        }

        /// <summary>
        /// IsRunning is set on the worker thread at the start of AnalyserDoWork and cleared in
        /// AnalyserRunWorkerCompleted. Progress is the last percentage delivered to
        /// AnalyserProgressChanged, from 0 to 100.
        /// </summary>
        public bool IsRunning { get; private set; }
        public int Progress { get; private set; }

        /// <summary>
        /// Runs on a thread-pool thread. Results are written epoch by epoch, so after a cancel or
        /// an exception the repository keeps every epoch appended before that point. Earlier
        /// results are gone because of the reset done before the loop.
        /// </summary>
        public void AnalyserDoWork(object sender, DoWorkEventArgs e)
        {
            this.IsRunning = true;
            analyserBackgroundWorker.ReportProgress(0);

            // The cast order must match the list built in StartAnalyseData.
            var arguments = e.Argument as List<object>;
            Guid analyserProtocolID = (Guid)arguments[0];
            Guid matrixID = (Guid)arguments[1];

            AnalyserProtocol analyserProtocol = ConnectedAnalyserProtocolManager.GetConnectedAnalyserProtocolByID(analyserProtocolID, multiExamUnitOfWork, analyserSettingsUnitOfWork);
            SrcMatrix matrix = externalSrcMatrixUnitOfWork.ExternalSrcMatrixRepository.GetByID(matrixID);
            MultiExamInfoTrace multiExamInfoTrace = multiExamUnitOfWork.MultiExamInfoTrace;
            
            // Each pass of the loop covers one protocol epoch, starting at RecordingBegin. For
            // example, a 600 s recording with a 2 s period runs 300 passes. If the length is not a
            // whole number of periods, the last pass starts before RecordingEnd and requests a
            // full period.
            TimeSpan period = analyserProtocol.GrandEpochPeriod;
            DateTime current = multiExamInfoTrace.RecordingBegin;

            log.DebugFormat("Trace files: {0}", String.Join<Tuple<string, string>>("; ", multiExamInfoTrace.TraceFileInfoList));

            // Clears all stored analyser results before the new run, so results from a different
            // protocol or matrix never mix with this one.
            multiExamUnitOfWork.AnalyserDataRepository.ResetAllData();
           
            var settingsService = IocServiceContainer.GetService<ISettingsService>();
            OptionsSystemSettings optionSettings = settingsService.GetSetting<OptionsSystemSettings>();
    
            // The processor is created once per run and fed epochs in time order. The notch
            // frequency comes from the system options at the moment the run starts.
            var analyser = new AnalyserProcessor(analyserProtocol, matrix,optionSettings.NotchFilterFrequency);
            List<Electrode> electrodes = multiExamUnitOfWork.ConnectRepository.Get().ActiveElectrodes; // The current montage
            	 
            // Starts as null. Each epoch's buffer is passed back into GetDecodedByInterval, and
            // its return value replaces it.
            List<double[]> rawRecordingChannelsData = null;
            while (current < multiExamInfoTrace.RecordingEnd)
            {
                log.DebugFormat("Analyse {0}", current.ToString());
                rawRecordingChannelsData = multiExamUnitOfWork.RawDataRepository.GetDecodedByInterval(current, period, rawRecordingChannelsData);

                // Maps the decoded channel arrays onto the active electrodes of the montage read
                // above.
                List<ElectrodeData> data = RawDataConverter.MakeElectrodeData(electrodes, rawRecordingChannelsData);
                
                List<AnalyserTrendData> analyserTrendDatas = analyser.ProcessPeriod(data);
                // I realized that the analyser is to fast for the background worker and sometimes the progress switch from 0 directly to 100.
                // Therefore the thread sleep (1ms)
                System.Threading.Thread.Sleep(TimeSpan.FromMilliseconds(1));

                // Results are keyed by the epoch start time, and the read methods query by those
                // times.
                multiExamUnitOfWork.AnalyserDataRepository.Append(current, analyserTrendDatas);

                // The percentage is computed from elapsed ticks in double arithmetic before
                // current advances. For example, begin 0 s, end 600 s and current 300 s give 50.
                // The last pass therefore reports below 100, and 100 is reported after the loop.
                int progress = (int)((100.0 * (double)(current - multiExamInfoTrace.RecordingBegin).Ticks) / (multiExamInfoTrace.RecordingEnd - multiExamInfoTrace.RecordingBegin).Ticks);
                analyserBackgroundWorker.ReportProgress(progress);

                // Checked after the epoch has been appended, so a cancelled run keeps the epoch it
                // was working on. Setting e.Cancel makes RunWorkerCompletedEventArgs.Cancelled
                // true, and progress is reset to 0 for the caller.
                if (analyserBackgroundWorker.CancellationPending)
                {
                    e.Cancel = true;
                    analyserBackgroundWorker.ReportProgress(0);
                    log.Info("analyse Cancel");
                    return;
                }

                current += period; // Advance timestamp
            }
            
            // Reached only when the loop runs to RecordingEnd without a cancel.
            analyserBackgroundWorker.ReportProgress(100);
            log.DebugFormat("analyse progress: {0}", 100);
        }

        /// <summary>
        /// BackgroundWorker raises this through the synchronization context captured by
        /// RunWorkerAsync, so in a UI application it runs on the UI thread, not on the worker
        /// thread.
        /// </summary>
        private void AnalyserProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            Progress = e.ProgressPercentage;
            log.DebugFormat("analyse Processing... {0}%", e.ProgressPercentage);
        }

        /// <summary>
        /// An exception thrown in AnalyserDoWork does not propagate; it arrives here as e.Error and
        /// is only logged. IsRunning is cleared in all three branches.
        /// </summary>
        private void AnalyserRunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (e.Cancelled)
            {
                log.Info("analyser process cancelled");
            }
            else if (e.Error != null)
            {
                log.Error("analyse error while performing background operation", e.Error);               
            }
            else
            {
                log.Info("analyse completed");               
            }

            this.IsRunning = false;
        }
        #endregion

        #region Get/Set AnalyserProtocol
        public AnalyserProtocol GetAnalyserProtocolByID(Guid analyserProtocolID)
        {
            return ConnectedAnalyserProtocolManager.GetConnectedAnalyserProtocolByID(analyserProtocolID, multiExamUnitOfWork, analyserSettingsUnitOfWork);
        }

        /// <summary>
        /// Archived protocols come first, then external ones, in the order the manager returns
        /// them, with no sorting and no duplicate removal. GetAllAnalyserProtocols returns the same
        /// set sorted.
        /// </summary>
        public List<AnalyserProtocol> GetAllAnalyserProtocol()
        {
            List<AnalyserProtocol> allAnalyserProtocols = new List<AnalyserProtocol>();
            List<AnalyserProtocol> archivedAnalyserProtocols = ConnectedAnalyserProtocolManager.GetAllArchivedConnectedAnalyserProtocol(multiExamUnitOfWork);
            allAnalyserProtocols.AddRange(archivedAnalyserProtocols);
            List<AnalyserProtocol> externalAnalyserProtocols = ConnectedAnalyserProtocolManager.GetAllExternalConnectedAnalyserProtocol(multiExamUnitOfWork, analyserSettingsUnitOfWork);
            allAnalyserProtocols.AddRange(externalAnalyserProtocols);

            return allAnalyserProtocols;
        }


        /// <summary>
        /// The caller must handle two different empty results: an external protocol gives an empty
        /// list, and an invalid format gives null. The protocol ID is used only for these checks;
        /// the data itself is read from the single analyser data store for the given interval.
        /// </summary>
        public List<AnalyserTrendData> GetAnalyserData(Guid analyserProtocolID, DateTime begin, TimeSpan duration)
        {
            AnalyserProtocol analyserProtocol = ConnectedAnalyserProtocolManager.GetConnectedAnalyserProtocolByID(analyserProtocolID, multiExamUnitOfWork, analyserSettingsUnitOfWork);

            if (analyserProtocol.ArchivedStatusType == ArchivedStatusType.External) // Nothing to do
                return new List<AnalyserTrendData>(); // Empty List

            if (!analyserProtocol.IsValidFormat)
                return null;
                
            return multiExamUnitOfWork.AnalyserDataRepository.GetListByInterval(begin, duration);
        }
     
        /// <summary>
        /// Reduces the stored results so that a span fits about two values per pixel of
        /// controlWidth. It returns null for an external protocol, a zero width, an invalid format,
        /// missing data or any exception, because the catch at the end turns every failure into
        /// null.
        /// </summary>
        public List<AnalyserTrendData> GetAnalyserDataDownSample(Guid analyserProtocolID, DateTime begin, TimeSpan duration, int controlWidth)
        {
            try
            {
                AnalyserProtocol analyserProtocol = ConnectedAnalyserProtocolManager.GetConnectedAnalyserProtocolByID(analyserProtocolID, multiExamUnitOfWork, analyserSettingsUnitOfWork);

                if (analyserProtocol.ArchivedStatusType == ArchivedStatusType.External || controlWidth == 0) // Nothing to do
                    return null;

                if (!analyserProtocol.IsValidFormat)
                    return null;
                
                // The decimal cast avoids integer division before Ceiling. For example, 3600 s at
                // a 1 s period gives 3600 values, and 3601 s gives 3601.
                int numberOfValues = (int)Math.Ceiling(duration.Ticks / (decimal)analyserProtocol.GrandEpochPeriod.Ticks);
                
                int numberOfPixels = controlWidth * 2;
                // If 3600 values fit within 800 × 2 = 1600 slots, no reduction is done and the raw
                // interval is returned.
                if (numberOfValues <= numberOfPixels)
                    return multiExamUnitOfWork.AnalyserDataRepository.GetListByInterval(begin, duration); // because no downsample needed

                // Downsample
                int downSampleFactor = (int)Math.Ceiling((decimal)numberOfValues / numberOfPixels);
                TimeSpan aggregatedPageDuration = TimeSpan.FromTicks(analyserProtocol.GrandEpochPeriod.Ticks * downSampleFactor);
                long reducedNumberOfValues = (long)Math.Ceiling((decimal)numberOfValues / downSampleFactor);
            
                // The first epoch provides one result object per trend. These objects are reused
                // as the output, and their Values arrays are replaced below with arrays sized for
                // the whole span.
                List<AnalyserTrendData> minimumPageData = multiExamUnitOfWork.AnalyserDataRepository.GetListByInterval(begin, analyserProtocol.GrandEpochPeriod);
                if (minimumPageData == null)
                    return null; // Cannot do any analyser

                // The element length of the first epoch decides the output size. Single-value
                // entries keep full resolution (numberOfValues slots), while longer entries get
                // one slot per bucket (reducedNumberOfValues).
                foreach (AnalyserTrendData elem in minimumPageData)
                {
                    if (elem.Values[0].Length == 1)
                        elem.Values = new double[numberOfValues][];
                    else
                        elem.Values = new double[reducedNumberOfValues][];
                }

                DateTime current = begin;
                // Each pass reads one bucket of data. The j-th entry of the bucket is paired by
                // position with the j-th template entry, so both reads must return the trends in
                // the same order and number.
                for (int i = 0; i < reducedNumberOfValues; ++i)
                {
                    List<AnalyserTrendData> aggregatedPageData = multiExamUnitOfWork.AnalyserDataRepository.GetListByInterval(current, aggregatedPageDuration);

                    for (int j = 0; j < aggregatedPageData.Count; ++j)
                    {
                        int valuesLegth = aggregatedPageData[j].Values[0].Length;
                        switch (valuesLegth)
                        {
                            // Single-value entries are copied epoch by epoch, not reduced. With
                            // factor 3 and bucket i = 2, k = 0..2 writes indices 6..8. The bound
                            // check drops epochs past numberOfValues when the last bucket runs
                            // over the span.
                            case 1:
                                { for (int k = 0; k < aggregatedPageData[j].Values.Length; ++k)
	                                {
		                                int idx = i * downSampleFactor + k;
                                        if (idx < minimumPageData[j].Values.Length)
                                            minimumPageData[j].Values[idx] = new double[] { aggregatedPageData[j].Values[k][0] }; 
	                                }
	                                break;
                                }
                            case 2:
                                // Two-element entries collapse to one pair per bucket; see
                                // GetDownSampledCfm.
                                minimumPageData[j].Values[i] = GetDownSampledCfm(aggregatedPageData[j].Values);
                                break;
                            default:
                                // Longer entries collapse to one vector per bucket; see
                                // GetDownSampledDsa.
                                minimumPageData[j].Values[i] = GetDownSampledDsa(aggregatedPageData[j].Values);
                                break;
                        }
                    }

                    // Buckets are contiguous, so bucket i starts at begin + i ×
                    // aggregatedPageDuration.
                    current += aggregatedPageDuration; // Advance timestamp
                }

                return minimumPageData;
            }
            catch (Exception ex)
            {
                // Only the message is logged, not the stack trace, and the caller gets null just
                // as in the "nothing to draw" cases.
                log.Error("GetAnalyserDataDownSample error:" + ex.Message);
                return null;
            }
        }

        private double[] GetDownSampledTrend(double[][] input, double[] previousResult = null)
        {
            var min = double.MaxValue;
            var max = double.MinValue;

            for (var i = 0; i < input.Length; i++)
            {
                var value = input[i][0];
                if (value < min) min = value;
                if (value > max) max = value;
            }

            return new[] { min, max };
        }

        /// <summary>
        /// Returns {smallest first element, largest second element} across the bucket. Entries
        /// whose two elements both equal 0.1 are skipped. For example, {2,5}, {0.1,0.1} and {1,4}
        /// give {1,5}.
        /// </summary>
        private double[] GetDownSampledCfm(double[][] input)
        {
            double min = double.MaxValue;
            double max = double.MinValue;

            for (int i = 0; i < input.Length; i++)
            {
                if (input[i][0] == 0.1 && input[i][1] == 0.1) continue;
                if (input[i][0] < min) min = input[i][0];
                if (input[i][1] > max) max = input[i][1];
            }

            // If every entry was skipped, or input is empty, min is still double.MaxValue, and the
            // result becomes {0.1, 0.1}.
            if (max == double.MaxValue || min == double.MaxValue)
                max = min = 0.1;

            return new[] { min, max };
        }

        /// <summary>
        /// Takes the element-wise maximum over the bucket, using the width of the first entry. For
        /// example, {1,4} and {3,2} give {3,4}. An empty input throws on input[0], and
        /// GetAnalyserDataDownSample catches that and returns null.
        /// </summary>
        private double[] GetDownSampledDsa(double[][] input)
        {
            double[] max = new double[input[0].Length];

            for (int j = 0; j < input[0].Length; j++)
            {
                max[j] = double.MinValue;
                for (int i = 0; i < input.Length; i++)
                {
                    if (input[i][j] > max[j]) max[j] = input[i][j];
                }
            }

            return max;
        }

        /// <summary>
        /// Same merge as GetAllAnalyserProtocol, but sorted by the enum value of ArchivedStatusType
        /// first and OrderNumber second, for a stable display order.
        /// </summary>
        public List<AnalyserProtocol> GetAllAnalyserProtocols()
        {
            List<AnalyserProtocol> allAnalyserProtocols = new List<AnalyserProtocol>();
            List<AnalyserProtocol> archivedAnalyserProtocols = ConnectedAnalyserProtocolManager.GetAllArchivedConnectedAnalyserProtocol(multiExamUnitOfWork);
            allAnalyserProtocols.AddRange(archivedAnalyserProtocols);
            List<AnalyserProtocol> externalAnalyserProtocols = ConnectedAnalyserProtocolManager.GetAllExternalConnectedAnalyserProtocol(multiExamUnitOfWork, analyserSettingsUnitOfWork);
            allAnalyserProtocols.AddRange(externalAnalyserProtocols);
            return allAnalyserProtocols.OrderBy(p => p.ArchivedStatusType).ThenBy(p => p.OrderNumber).ToList();
        }

        /// <summary>
        /// Returns the protocol's own list instance, so changes made by the caller change that
        /// loaded protocol.
        /// </summary>
        public List<AnalyserTrendDefinition> GetAllTrendFromProtocolID(Guid analyserProtocolID)
        {
            AnalyserProtocol analyserProtocol = ConnectedAnalyserProtocolManager.GetConnectedAnalyserProtocolByID(analyserProtocolID, multiExamUnitOfWork, analyserSettingsUnitOfWork);
            return analyserProtocol.AllTrendDefinitions;
        }
        
        public List<AnalyserIndexDefinition> GetAllIndexFromProtocolID(Guid analyserProtocolID)
        {
            AnalyserProtocol analyserProtocol = ConnectedAnalyserProtocolManager.GetConnectedAnalyserProtocolByID(analyserProtocolID, multiExamUnitOfWork, analyserSettingsUnitOfWork);
            return analyserProtocol.AllIndexDefinitions;
        }

        /// <summary>
        /// Like the protocol lists, each of these merges archived items and then external ones,
        /// without sorting or removing duplicates.
        /// </summary>
        public List<AnalyserTrendDefinition> GetAllTrendDefinitions()
        {
            List<AnalyserTrendDefinition> allAnalyserTrendDefinitions = new List<AnalyserTrendDefinition>();
            List<AnalyserTrendDefinition> archivedAnalyserTrendDefinitions = ConnectedAnalyserProtocolManager.GetAllArchivedConnectedTrendDefinition(multiExamUnitOfWork);
            allAnalyserTrendDefinitions.AddRange(archivedAnalyserTrendDefinitions);
            List<AnalyserTrendDefinition> externalAnalyserTrendDefinitions = ConnectedAnalyserProtocolManager.GetAllExternalConnectedTrendDefinition(multiExamUnitOfWork, analyserSettingsUnitOfWork);
            allAnalyserTrendDefinitions.AddRange(externalAnalyserTrendDefinitions);

            return allAnalyserTrendDefinitions;
        }

        public List<AnalyserIndexDefinition> GetAllIndexDefinitions()
        {
            List<AnalyserIndexDefinition> allAnalyserIndexDefinitions = new List<AnalyserIndexDefinition>();
            List<AnalyserIndexDefinition> archivedAnalyserIndexDefinitions = ConnectedAnalyserProtocolManager.GetAllArchivedConnectedIndexDefinition(multiExamUnitOfWork);
            allAnalyserIndexDefinitions.AddRange(archivedAnalyserIndexDefinitions);
            List<AnalyserIndexDefinition> externalAnalyserIndexDefinitions = ConnectedAnalyserProtocolManager.GetAllExternalConnectedIndexDefinition(multiExamUnitOfWork, analyserSettingsUnitOfWork);
            allAnalyserIndexDefinitions.AddRange(externalAnalyserIndexDefinitions);

            return allAnalyserIndexDefinitions;
        }

        public List<AnalyserChannel> GetAllChannels()
        {
            List<AnalyserChannel> allAnalyserChannel = new List<AnalyserChannel>();
            List<AnalyserChannel> archivedAnalyserChannels = ConnectedAnalyserProtocolManager.GetAllArchivedConnectedChannels(multiExamUnitOfWork);
            allAnalyserChannel.AddRange(archivedAnalyserChannels);
            List<AnalyserChannel> externalAnalyserChannels = ConnectedAnalyserProtocolManager.GetAllExternalConnectedChannel(multiExamUnitOfWork, analyserSettingsUnitOfWork);
            allAnalyserChannel.AddRange(externalAnalyserChannels);

            return allAnalyserChannel;
        }

        public List<FrequencyBand> GetAllFrequencyBands()
        {
            List<FrequencyBand> allFrequencyBands = new List<FrequencyBand>();
            List<FrequencyBand> archivedFrequencyBands = ConnectedAnalyserProtocolManager.GetAllArchivedConnectedFrequencyBands(multiExamUnitOfWork);
            allFrequencyBands.AddRange(archivedFrequencyBands);
            List<FrequencyBand> externalFrequencyBands = ConnectedAnalyserProtocolManager.GetAllExternalConnectedFrequencyBands(multiExamUnitOfWork, analyserSettingsUnitOfWork);
            allFrequencyBands.AddRange(externalFrequencyBands);

            return allFrequencyBands;
        }

        public List<AnalyserAlarmDefinition> GetAllAlarms()
        {
            List<AnalyserAlarmDefinition> allAlarms = new List<AnalyserAlarmDefinition>();
            List<AnalyserAlarmDefinition> archivedAlarms = ConnectedAnalyserProtocolManager.GetAllArchivedConnectedAlarms(multiExamUnitOfWork);
            allAlarms.AddRange(archivedAlarms);
            List<AnalyserAlarmDefinition> externalAlarms = ConnectedAnalyserProtocolManager.GetAllExternalConnectedAlarms(multiExamUnitOfWork, analyserSettingsUnitOfWork);
            allAlarms.AddRange(externalAlarms);

            return allAlarms;
        }

        /// <summary>
        /// The out lists are the same instances as the inputs, not copies. The method resolves ID
        /// references into object references in place. Each index gets TrendA to TrendD from the
        /// trend list, and each cell gets its trend and index lists rebuilt in the order of its ID
        /// lists. An ID with no match yields null: a null Trend property, or a null entry in the
        /// cell's list. Channels and frequency bands pass through unchanged.
        /// </summary>
        private void MapAllSettings(List<AnalyserProtocol> analyserProtocols, 
            List<AnalyserTrendDefinition> analyserTrendDefinitions, 
            List<AnalyserChannel> analyserChannels, 
            List<FrequencyBand> analyserFrequencyBandss, 
            List<AnalyserIndexDefinition> analyserIndexess, 
            out List<AnalyserProtocol> analyserProtocolList, 
            out List<AnalyserTrendDefinition> analyserTrendDefinitionList, 
            out List<AnalyserChannel> analyserChannelList, 
            out List<FrequencyBand> analyserFrequencyBandList, 
            out List<AnalyserIndexDefinition> analyserIndexDefinitionList)
        {
            analyserProtocolList = analyserProtocols;
            analyserTrendDefinitionList = analyserTrendDefinitions;
            analyserChannelList = analyserChannels;
            analyserFrequencyBandList = analyserFrequencyBandss;
            analyserIndexDefinitionList = analyserIndexess;

            foreach (AnalyserIndexDefinition index in analyserIndexDefinitionList)
            {
                index.TrendA = analyserTrendDefinitionList.FirstOrDefault(t => t.ID == index.TrendAId);
                index.TrendB = analyserTrendDefinitionList.FirstOrDefault(t => t.ID == index.TrendBId);
                index.TrendC = analyserTrendDefinitionList.FirstOrDefault(t => t.ID == index.TrendCId);
                index.TrendD = analyserTrendDefinitionList.FirstOrDefault(t => t.ID == index.TrendDId);
            }

            foreach (AnalyserProtocol protocol in analyserProtocolList)
            {
                foreach (AnalyserCellDefinition cell in protocol.CellDefinitions)
                {
                    cell.TrendDefinitions = new List<AnalyserTrendDefinition>();
                    foreach(Guid trendID in cell.TrendDefinitionIDs)
                        cell.TrendDefinitions.Add(analyserTrendDefinitionList.FirstOrDefault(t => t.ID == trendID));

                    cell.IndexDefinitions = new List<AnalyserIndexDefinition>();
                    foreach (Guid indexID in cell.IndexDefinitionIDs)
                    {
                        var index = analyserIndexDefinitionList.FirstOrDefault(t => t.ID == indexID);
                        cell.IndexDefinitions.Add(index);
                    }
                };
            }
        }

        /// <summary>
        /// References are linked first so that the stored objects are consistent. Protocols are
        /// written as a whole, while the other kinds are filtered to items whose status is not
        /// Archived before they go to the settings store. Alarms are written only when a list is
        /// passed. Only analyserSettingsUnitOfWork is committed here, once, after all writes.
        /// </summary>
        public void SaveAllSettings(List<AnalyserProtocol> analyserProtocols, List<AnalyserTrendDefinition> analyserTrendDefinitions, List<AnalyserChannel> analyserChannels, List<FrequencyBand> analyserFrequencyBands, List<AnalyserIndexDefinition> analyserIndexDefinitions, List<AnalyserAlarmDefinition> analyserAlarmDefinitions = null)
        {
            List<AnalyserProtocol> analyserProtocolList;
            List<AnalyserTrendDefinition> analyserTrendDefinitionList;
            List<AnalyserChannel> analyserChannelList;
            List<FrequencyBand> analyserFrequencyBandList;
            List<AnalyserIndexDefinition> analyserIndexDefinitionList;

            MapAllSettings(analyserProtocols, analyserTrendDefinitions, analyserChannels, analyserFrequencyBands, analyserIndexDefinitions, 
                out analyserProtocolList, out analyserTrendDefinitionList, out analyserChannelList, out analyserFrequencyBandList, out analyserIndexDefinitionList);

            ConnectedAnalyserProtocolManager.SetAllAnalyserProtocols(analyserSettingsUnitOfWork, multiExamUnitOfWork, analyserProtocolList);
            ConnectedAnalyserProtocolManager.SetAllExternalTrendDefinitions(analyserSettingsUnitOfWork, analyserTrendDefinitionList.FindAll(t => t.ArchivedStatusType != ArchivedStatusType.Archived ).ToList());
            ConnectedAnalyserProtocolManager.SetAllExternalChannels(analyserSettingsUnitOfWork, analyserChannelList.FindAll(c => c.ArchivedStatusType != ArchivedStatusType.Archived).ToList());
            ConnectedAnalyserProtocolManager.SetAllExternalFrequencyBands(analyserSettingsUnitOfWork, analyserFrequencyBandList.FindAll(f => f.ArchivedStatusType != ArchivedStatusType.Archived).ToList());
            ConnectedAnalyserProtocolManager.SetAllExternalUserIndexDefinitions(analyserSettingsUnitOfWork, analyserIndexDefinitionList.FindAll(i => i.ArchivedStatusType != ArchivedStatusType.Archived).ToList());
            if (analyserAlarmDefinitions != null)
                ConnectedAnalyserProtocolManager.SetAllExternalAlarms(analyserSettingsUnitOfWork, analyserAlarmDefinitions.FindAll(a => a.ArchivedStatusType != ArchivedStatusType.Archived));
            analyserSettingsUnitOfWork.Commit();
        }

        /// <summary>
        /// For an external protocol, this stores a copy with the exam under fresh IDs and Archived
        /// status, and returns the copy. For a protocol that is not external, it returns null when
        /// the stored EndAnalyseDate has reached RecordingEnd; otherwise it returns the loaded
        /// protocol unchanged and saves nothing.
        /// </summary>
        public AnalyserProtocol ArchiveProtocol(Guid analyserProtocolID)
        {
            AnalyserProtocol analyserProtocol = ConnectedAnalyserProtocolManager.GetConnectedAnalyserProtocolByID(analyserProtocolID, multiExamUnitOfWork, analyserSettingsUnitOfWork);
            
            if (analyserProtocol.ArchivedStatusType == ArchivedStatusType.External)
            {
                // The copy gets new IDs for itself, its trends, indices, alarms, channels,
                // frequency bands and cells. The Align calls come after the ID regeneration, so
                // they see the new IDs.
                AnalyserProtocol newAnalyserProtocol = analyserProtocol.Clone();
                newAnalyserProtocol.ID = Guid.NewGuid();
                newAnalyserProtocol.ArrangeTrendDefinitions();
                newAnalyserProtocol.ArrangeIndexDefinitions();
                newAnalyserProtocol.ArrangeChannelDefinitions();
                newAnalyserProtocol.ArrangeFrequencyBandsDefinitions();
                newAnalyserProtocol.ArrangeAlarmDefinitionDefinitions();
                newAnalyserProtocol.AllTrendDefinitions.ForEach(t => t.ID = Guid.NewGuid());
                newAnalyserProtocol.AllIndexDefinitions.ForEach(t => t.ID = Guid.NewGuid());
                newAnalyserProtocol.AllAlarmDefinitions.ForEach(t => t.ID = Guid.NewGuid());
                newAnalyserProtocol.AllChannels.ForEach(t => t.ID = Guid.NewGuid());
                newAnalyserProtocol.AllFrequencyBands.ForEach(t => t.ID = Guid.NewGuid());
                newAnalyserProtocol.CellDefinitions.ForEach(t => t.ID = Guid.NewGuid());
                newAnalyserProtocol.AlignTrendDefinitionIDs();
                newAnalyserProtocol.AlignIndexDefinitionIDs();
                newAnalyserProtocol.ArchivedStatusType = ArchivedStatusType.Archived;
                newAnalyserProtocol.AllTrendDefinitions.ForEach(t => t.ArchivedStatusType = ArchivedStatusType.Archived);
                newAnalyserProtocol.AllChannels.ForEach(c => c.ArchivedStatusType = ArchivedStatusType.Archived);
                newAnalyserProtocol.AllFrequencyBands.ForEach(f => f.ArchivedStatusType = ArchivedStatusType.Archived);
				newAnalyserProtocol.AllAlarmDefinitions.ForEach(t => t.ArchivedStatusType = ArchivedStatusType.Archived);
                // The archived copy is stored through the exam unit of work, and that is the store
                // committed here, not the settings store.
                newAnalyserProtocol.OrderNumber = 0;

                ConnectedAnalyserProtocolManager.SetArchivedAnalyserProtocol(multiExamUnitOfWork, newAnalyserProtocol);
                multiExamUnitOfWork.Commit();
                return newAnalyserProtocol;
            }
            else
            {
                DateTime currentTimestamp = multiExamUnitOfWork.AnalyserExamInfoRepository.Get().EndAnalyseDate;
                MultiExamInfoTrace multiExamInfoTrace = multiExamUnitOfWork.MultiExamInfoTrace;
                if (currentTimestamp >= multiExamInfoTrace.RecordingEnd)
                    return null;
            }

            return analyserProtocol;
        }

        /// <summary>
        /// Applies to both archived and external protocols. Like every Modify method below, it
        /// loads the protocol, changes one value and then updates and commits the store that
        /// matches its ArchivedStatusType: the exam for Archived, the settings store for anything
        /// else.
        /// </summary>
        public void ModifyArchivedPageLengthLinkedToTimebar(Guid analyserProtocolID, bool value)
        {
            AnalyserProtocol analyserProtocol = ConnectedAnalyserProtocolManager.GetConnectedAnalyserProtocolByID(analyserProtocolID, multiExamUnitOfWork, analyserSettingsUnitOfWork);
            analyserProtocol.LinkedToTimebar = value;

            if (analyserProtocol.ArchivedStatusType == ArchivedStatusType.Archived)
            {
                multiExamUnitOfWork.ArchivedAnalyserProtocolRepository.Update(analyserProtocol);
                multiExamUnitOfWork.Commit();
            }
            else
            {
                analyserSettingsUnitOfWork.AnalyserProtocolRepository.Update(analyserProtocol);
                analyserSettingsUnitOfWork.Commit();
            }
        }

        public void ModifyArchivedPageLength(Guid analyserProtocolID, TimeSpan value)
        {
            AnalyserProtocol analyserProtocol = ConnectedAnalyserProtocolManager.GetConnectedAnalyserProtocolByID(analyserProtocolID, multiExamUnitOfWork, analyserSettingsUnitOfWork);
            analyserProtocol.PageLength = value;

            if (analyserProtocol.ArchivedStatusType == ArchivedStatusType.Archived)
            {
                multiExamUnitOfWork.ArchivedAnalyserProtocolRepository.Update(analyserProtocol);
                multiExamUnitOfWork.Commit();
            }
            else
            {
                analyserSettingsUnitOfWork.AnalyserProtocolRepository.Update(analyserProtocol);
                analyserSettingsUnitOfWork.Commit();
            }
        }

        /// <summary>
        /// The cell methods below all work the same way: an unknown cellID changes nothing and
        /// saves nothing.
        /// </summary>
        public void ModifyArchivedCellDsaGain(Guid analyserProtocolID, Guid cellID, decimal value)
        {
            AnalyserProtocol analyserProtocol = ConnectedAnalyserProtocolManager.GetConnectedAnalyserProtocolByID(analyserProtocolID, multiExamUnitOfWork, analyserSettingsUnitOfWork);
            AnalyserCellDefinition analyserCellDefinition = analyserProtocol.CellDefinitions.Find(c => c.ID == cellID);
            if (analyserCellDefinition != null)
            {
                analyserCellDefinition.DsaGain = value;

                if (analyserProtocol.ArchivedStatusType == ArchivedStatusType.Archived)
                {
                    multiExamUnitOfWork.ArchivedAnalyserProtocolRepository.Update(analyserProtocol);
                    multiExamUnitOfWork.Commit();
                }
                else
                {
                    analyserSettingsUnitOfWork.AnalyserProtocolRepository.Update(analyserProtocol);
                    analyserSettingsUnitOfWork.Commit();
                }
            }
        }

        public void ModifyArchivedCellDsaColorScale(Guid analyserProtocolID, Guid cellID, ColorScaleType value)
        {
            AnalyserProtocol analyserProtocol = ConnectedAnalyserProtocolManager.GetConnectedAnalyserProtocolByID(analyserProtocolID, multiExamUnitOfWork, analyserSettingsUnitOfWork);
            AnalyserCellDefinition analyserCellDefinition = analyserProtocol.CellDefinitions.Find(c => c.ID == cellID);
            if (analyserCellDefinition != null)
            {
                analyserCellDefinition.DsaColorScaleType = value;

                if (analyserProtocol.ArchivedStatusType == ArchivedStatusType.Archived)
                {
                    multiExamUnitOfWork.ArchivedAnalyserProtocolRepository.Update(analyserProtocol);
                    multiExamUnitOfWork.Commit();
                }
                else
                {
                    analyserSettingsUnitOfWork.AnalyserProtocolRepository.Update(analyserProtocol);
                    analyserSettingsUnitOfWork.Commit();
                }
            }
        }

        public void ModifyArchivedCellVisualRangeMin(Guid analyserProtocolID, Guid cellID, decimal value)
        {
            AnalyserProtocol analyserProtocol = ConnectedAnalyserProtocolManager.GetConnectedAnalyserProtocolByID(analyserProtocolID, multiExamUnitOfWork, analyserSettingsUnitOfWork);
            AnalyserCellDefinition analyserCellDefinition = analyserProtocol.CellDefinitions.Find(c => c.ID == cellID);
            if (analyserCellDefinition != null)
            {
                analyserCellDefinition.VisualRangeValueMin = value;

                if (analyserProtocol.ArchivedStatusType == ArchivedStatusType.Archived)
                {
                    multiExamUnitOfWork.ArchivedAnalyserProtocolRepository.Update(analyserProtocol);
                    multiExamUnitOfWork.Commit();
                }
                else
                {
                    analyserSettingsUnitOfWork.AnalyserProtocolRepository.Update(analyserProtocol);
                    analyserSettingsUnitOfWork.Commit();
                }
            }
        }

        public void ModifyArchivedCellVisualRangeMax(Guid analyserProtocolID, Guid cellID, decimal value)
        {
            AnalyserProtocol analyserProtocol = ConnectedAnalyserProtocolManager.GetConnectedAnalyserProtocolByID(analyserProtocolID, multiExamUnitOfWork, analyserSettingsUnitOfWork);
            AnalyserCellDefinition analyserCellDefinition = analyserProtocol.CellDefinitions.Find(c => c.ID == cellID);
            if (analyserCellDefinition != null)
            {
                analyserCellDefinition.VisualRangeValueMax = value;

                if (analyserProtocol.ArchivedStatusType == ArchivedStatusType.Archived)
                {
                    multiExamUnitOfWork.ArchivedAnalyserProtocolRepository.Update(analyserProtocol);
                    multiExamUnitOfWork.Commit();
                }
                else
                {
                    analyserSettingsUnitOfWork.AnalyserProtocolRepository.Update(analyserProtocol);
                    analyserSettingsUnitOfWork.Commit();
                }
            }
        }

        public void ModifyArchivedCellAutoFit(Guid analyserProtocolID, Guid cellID, bool value)
        {
            AnalyserProtocol analyserProtocol = ConnectedAnalyserProtocolManager.GetConnectedAnalyserProtocolByID(analyserProtocolID, multiExamUnitOfWork, analyserSettingsUnitOfWork);
            AnalyserCellDefinition analyserCellDefinition = analyserProtocol.CellDefinitions.Find(c => c.ID == cellID);
            if (analyserCellDefinition != null)
            {
                analyserCellDefinition.AutoFit = value;

                if (analyserProtocol.ArchivedStatusType == ArchivedStatusType.Archived)
                {
                    multiExamUnitOfWork.ArchivedAnalyserProtocolRepository.Update(analyserProtocol);
                    multiExamUnitOfWork.Commit();
                }
                else
                {
                    analyserSettingsUnitOfWork.AnalyserProtocolRepository.Update(analyserProtocol);
                    analyserSettingsUnitOfWork.Commit();
                }
            }
        }

        public void ModifyArchivedCellIsVisibleGridX(Guid analyserProtocolID, Guid cellID, bool value)
        {
            AnalyserProtocol analyserProtocol = ConnectedAnalyserProtocolManager.GetConnectedAnalyserProtocolByID(analyserProtocolID, multiExamUnitOfWork, analyserSettingsUnitOfWork);
            AnalyserCellDefinition analyserCellDefinition = analyserProtocol.CellDefinitions.Find(c => c.ID == cellID);
            if (analyserCellDefinition != null)
            {
                analyserCellDefinition.IsVisibleGridX = value;

                if (analyserProtocol.ArchivedStatusType == ArchivedStatusType.Archived)
                {
                    multiExamUnitOfWork.ArchivedAnalyserProtocolRepository.Update(analyserProtocol);
                    multiExamUnitOfWork.Commit();
                }
                else
                {
                    analyserSettingsUnitOfWork.AnalyserProtocolRepository.Update(analyserProtocol);
                    analyserSettingsUnitOfWork.Commit();
                }
            }
        }

        public void ModifyArchivedCellIsVisibleGridY(Guid analyserProtocolID, Guid cellID, bool value)
        {
            AnalyserProtocol analyserProtocol = ConnectedAnalyserProtocolManager.GetConnectedAnalyserProtocolByID(analyserProtocolID, multiExamUnitOfWork, analyserSettingsUnitOfWork);
            AnalyserCellDefinition analyserCellDefinition = analyserProtocol.CellDefinitions.Find(c => c.ID == cellID);
            if (analyserCellDefinition != null)
            {
                analyserCellDefinition.IsVisibleGridY = value;

                if (analyserProtocol.ArchivedStatusType == ArchivedStatusType.Archived)
                {
                    multiExamUnitOfWork.ArchivedAnalyserProtocolRepository.Update(analyserProtocol);
                    multiExamUnitOfWork.Commit();
                }
                else
                {
                    analyserSettingsUnitOfWork.AnalyserProtocolRepository.Update(analyserProtocol);
                    analyserSettingsUnitOfWork.Commit();
                }
            }
        }

        /// <summary>
        /// Each tuple is (cell ID, new row, new column). Unknown cell IDs are skipped, but the
        /// protocol is saved even when none matched.
        /// </summary>
        public void ModifyCellsDisplacement(Guid analyserProtocolID, List<Tuple<Guid, int, int>> displacementList)
        {
            AnalyserProtocol analyserProtocol = ConnectedAnalyserProtocolManager.GetConnectedAnalyserProtocolByID(analyserProtocolID, multiExamUnitOfWork, analyserSettingsUnitOfWork);
            foreach (Tuple<Guid, int, int> item in displacementList)
            {
                AnalyserCellDefinition analyserCellDefinition = analyserProtocol.CellDefinitions.Find(c => c.ID == item.Item1); ;
                if (analyserCellDefinition != null)
                {
                    analyserCellDefinition.Row = item.Item2;
                    analyserCellDefinition.Column = item.Item3;
                }
            }
            if (analyserProtocol.ArchivedStatusType == ArchivedStatusType.Archived)
            {
                multiExamUnitOfWork.ArchivedAnalyserProtocolRepository.Update(analyserProtocol);
                multiExamUnitOfWork.Commit();
            }
            else
            {
                analyserSettingsUnitOfWork.AnalyserProtocolRepository.Update(analyserProtocol);
                analyserSettingsUnitOfWork.Commit();
            }
        }


        /// <summary>
        /// This releases the worker but does not request cancellation; only StopAnalyseData does
        /// that.
        /// </summary>
        public void Dispose()
        {
            if (analyserBackgroundWorker != null)
                analyserBackgroundWorker.Dispose();
        }
        #endregion

        /// <summary>
        /// Static, so every instance writes to the same logger, named "filelogger".
        /// </summary>
        private static readonly ILog log = LogManager.GetLogger("filelogger");
    }
}
