/*
 * Reads EEG sample windows from the exam's raw data repository and turns them into montage lines,
 * filtered or not, or into per-electrode data for maps. Filtered paths build one filter setting
 * per montage line and initialize a filter bank. They then widen the read window by the bank's
 * settling time and delay, mount the decoded channels through the line mounter, and run the bank
 * over the mounted lines. Unfiltered paths read exactly the requested window and only mount it.
 * External source matrices, when given at construction, are loaded into the reference calculator
 * and the line mounter.
 */
using Zendeza.Data.Exam;
using Zendeza.Domain.Entities;
using Zendeza.Framework.Filtering.Types;
using Zendeza.Framework.Utility;
using System;
using System.Collections.Generic;
using System.Linq;
using Zendeza.Framework.Filtering;
using Zendeza.Services.Eeg;
using Zendeza.Services.Eeg.Reference;
using Zendeza.Domain.Types;
using Zendeza.Services.Eeg.ComplexType;
using Zendeza.Services.Dto;

namespace Zendeza.EegReviewX.Services.Services
{
    public class TraceDataService
    {
        private readonly MultiExamEegUnitOfWork multiExamUnitOfWork;
        private readonly MontageService montageService;
        /// <summary>
        /// GetFilteredMountedData, GetRawFilteredMountedData and GetFilteredMountedLineData all use
        /// this single instance. Each reinitializes it from its montage before reading settling
        /// time and delay, so overlapping calls on one service would overwrite each other's
        /// settings.
        /// </summary>
        private readonly MultiLineFilterBank multiLineFilterBank;
        private readonly LineMounter lineMounterScalar = new LineMounter();

        /// <summary>
        /// Copied into every filter setting. It starts at 50.0 and is read on each filtered call,
        /// so a change applies from the next call on.
        /// </summary>
        public double NotchFilterFrequency { get; set; }
        private NotchType notchType;

        public TraceDataService(MultiExamEegUnitOfWork multiExamUnitOfWork, MontageService montageService, Domain.Repositories.IExternalSrcMatrixUnitOfWork externalSrcMatrixUnitOfWork)
        {
            this.multiExamUnitOfWork = multiExamUnitOfWork;
            this.montageService = montageService;
            this.multiLineFilterBank = new MultiLineFilterBank();
            NotchFilterFrequency = 50.0;

            //Initialize external matrixes

            if (externalSrcMatrixUnitOfWork != null)
            {
                // A null unit of work loads nothing. ReferenceCalculator is called through its
                // type, not an instance, so the matrices it receives are not held by this service.
                List<SrcMatrix> externalSrcMatrixes = externalSrcMatrixUnitOfWork.ExternalSrcMatrixRepository.GetAll();
                ReferenceCalculator.InitializeMatrixes(externalSrcMatrixes);
                lineMounterScalar.InitializeMatrixes(externalSrcMatrixes);
            }
        }

        public long TotalSamples
        {
            get
            {
                return multiExamUnitOfWork.RawDataRepository.TotalSamples;
            }
        }

        public long FileSize
        {
            get
            {
                return multiExamUnitOfWork.RawDataRepository.FileSize;
            }
        }

        /// <summary>
        /// Only this filtered method forwards cache to the repository and passes the widened begin
        /// and duration to mounting. That lets digital trigger events inside the widened window
        /// reach the line mounter.
        /// </summary>
        public List<double[]> GetFilteredMountedData(Guid montageID, Guid matrixID, DateTime begin, TimeSpan duration, List<double[]> cache = null)
        {
            Montage montage = montageService.GetMontage(montageID);

            List<FilterBankSetting> filterBankSettings = montage.MontageLines
            .Select(l =>
            {
                // Notch is requested for a line only when the line is linked to the master notch
                // and the montage has notch enabled; if either flag is false, that line gets none.
                return new FilterBankSetting(l.SamplingFrequency, l.FilterType, Convert.ToDouble(l.LowPassCutoffFrequency), Convert.ToDouble(l.HighPassCutoffFrequency), NotchFilterFrequency, notchType, l.IsLinkedToMasterNotch && montage.IsNotchEnabled);
            }).ToList();

            multiLineFilterBank.Initialize(filterBankSettings);

            // The read begins one settling time early and lasts settling time plus delay longer.
            // For example, with 2 s settling and 0.5 s delay, a 10 s request at t = 10 s reads
            // 12.5 s from t = 8 s.
            DateTime beginWithSettlingTime = begin - multiLineFilterBank.TotalFiltersSettlingTime;
            TimeSpan durationWithSettlingTime = duration + multiLineFilterBank.TotalFiltersSettlingTime + multiLineFilterBank.TotalFiltersDelay;

            List<double[]> decodedData = multiExamUnitOfWork.RawDataRepository.GetDecodedByInterval(beginWithSettlingTime, durationWithSettlingTime, cache);
            List<double[]> filteredDecodedData = MountDataFilteredUsingSettlingTime(montage, matrixID, decodedData, multiLineFilterBank, beginWithSettlingTime, durationWithSettlingTime);
            return filteredDecodedData;
        }

        /// <summary>
        /// Uses duration alone, times the exam's main sampling frequency, truncated by the cast. So
        /// 2.5 s at 256 Hz gives 640, and 0.01 s gives 2 rather than 2.56.
        /// </summary>
        public ulong GetTotalSamples(DateTime begin, TimeSpan duration)
        {
            int samplingFrequency = multiExamUnitOfWork.MultiExamInfoTrace.MainSamplingFrequency;
            ulong totalSamples = (ulong)(duration.TotalSeconds * samplingFrequency);
            return totalSamples;
        }

        /// <summary>
        /// Filters caller-supplied arrays instead of repository data, using its own bank so the
        /// shared one keeps its settings. No begin or duration reaches mounting, so no trigger
        /// events are gathered.
        /// </summary>
        public List<double[]> MountAndFilterExternalRawData(Guid montageID, Guid matrixID, List<double[]> rawData)
        {
            Montage montage = montageService.GetMontage(montageID);
            MultiLineFilterBank filterBank = new MultiLineFilterBank();

            List<FilterBankSetting> filterBankSettings = montage.MontageLines
            .Select(l =>
            {
                return new FilterBankSetting(l.SamplingFrequency, l.FilterType, Convert.ToDouble(l.LowPassCutoffFrequency), Convert.ToDouble(l.HighPassCutoffFrequency), NotchFilterFrequency, notchType, l.IsLinkedToMasterNotch && montage.IsNotchEnabled);
            }).ToList();

            filterBank.Initialize(filterBankSettings);

            int samplingFrequency = multiExamUnitOfWork.MultiExamInfoTrace.MainSamplingFrequency;

            long totalSettlingSamples = (filterBank.TotalFiltersSettlingTime + filterBank.TotalFiltersDelay).ToSamples(samplingFrequency);
            long settlingSamples = filterBank.TotalFiltersSettlingTime.ToSamples(samplingFrequency);

            List<double[]> decodedData = new List<double[]>();

            for (int i = 0; i < rawData.Count; i++)
            {
                double[] outData = new double[rawData[i].Length + totalSettlingSamples];

                // New arrays are zero-filled, so each channel becomes settlingSamples zeros, its
                // data, then delay-length zeros. For example, with 1 s settling and 0.25 s delay
                // at 200 Hz, 1000 samples become 1250 values, with data at indices 200 to 1199.
                Array.Copy(rawData[i], 0, outData, settlingSamples, rawData[i].Length);

                decodedData.Add(outData);
            }

            return MountDataFilteredUsingSettlingTime(montage, matrixID, decodedData, filterBank);
        }

        /// <summary>
        /// Reads exactly the requested window and mounts it without begin or duration, so trigger
        /// events are not gathered.
        /// </summary>
        public List<double[]> GetUnfilteredMountedData(Guid montageID, Guid matrixID, DateTime begin, TimeSpan duration)
        {
            Montage montage = montageService.GetMontage(montageID);

            List<double[]> decodedData = multiExamUnitOfWork.RawDataRepository.GetDecodedByInterval(begin, duration);

            return MountDataUnfiltered(montage, matrixID, decodedData);
        }

        /// <summary>
        /// Widens and filters like GetFilteredMountedLineData, with no cache and no trigger lookup,
        /// then converts the line data to RawLineData.
        /// </summary>
        public List<RawLineData> GetRawFilteredMountedData(Guid montageID, Guid matrixID, DateTime begin, TimeSpan duration)
        {
            Montage montage = montageService.GetMontage(montageID);

            List<FilterBankSetting> filterBankSettings = montage.MontageLines
            .Select(l =>
            {
                return new FilterBankSetting(l.SamplingFrequency, l.FilterType, Convert.ToDouble(l.LowPassCutoffFrequency), Convert.ToDouble(l.HighPassCutoffFrequency), NotchFilterFrequency, notchType, l.IsLinkedToMasterNotch && montage.IsNotchEnabled);
            }).ToList();
            multiLineFilterBank.Initialize(filterBankSettings);

            DateTime beginWithSettlingTime = begin - multiLineFilterBank.TotalFiltersSettlingTime;
            TimeSpan durationWithSettlingTime = duration + multiLineFilterBank.TotalFiltersSettlingTime + multiLineFilterBank.TotalFiltersDelay;

            List<double[]> decodedData = multiExamUnitOfWork.RawDataRepository.GetDecodedByInterval(beginWithSettlingTime, durationWithSettlingTime);
            List<double[]> filteredDecodedData = MountDataFilteredUsingSettlingTime(montage, matrixID, decodedData, multiLineFilterBank);

            List<LineData> filteredData = new List<LineData>();

            // Pairing is by position, so the mounted result needs at least one array per montage
            // line; a shorter list throws ArgumentOutOfRangeException.
            for (int i = 0; i < montage.MontageLines.Count; i++)
            {
                filteredData.Add(new LineData(montage.MontageLines[i], filteredDecodedData[i]));
            }

            return RawDataConverter.ConvertBack(filteredData);
        }

        public List<RawLineData> GetRawUnfilteredMountedData(Guid montageID, Guid matrixID, DateTime begin, TimeSpan duration)
        {
            Montage montage = montageService.GetMontage(montageID);

            List<double[]> decodedData = multiExamUnitOfWork.RawDataRepository.GetDecodedByInterval(begin, duration);
            List<double[]> unfilteredDecodedData = MountDataUnfiltered(montage, matrixID, decodedData);
            List<LineData> unfilteredData = new List<LineData>();

            for (int i = 0; i < montage.MontageLines.Count; i++)
            {
                unfilteredData.Add(new LineData(montage.MontageLines[i], unfilteredDecodedData[i]));
            }

            return RawDataConverter.ConvertBack(unfilteredData);
        }

        /// <summary>
        /// The read is widened for settling and delay, but mounting gets no begin or duration, so
        /// no trigger events are gathered.
        /// </summary>
        public List<LineData> GetFilteredMountedLineData(Guid montageID, Guid matrixID, DateTime begin, TimeSpan duration)
        {
            Montage montage = montageService.GetMontage(montageID);

            List<FilterBankSetting> filterBankSettings = montage.MontageLines
            .Select(l =>
            {
                return new FilterBankSetting(l.SamplingFrequency, l.FilterType, Convert.ToDouble(l.LowPassCutoffFrequency), Convert.ToDouble(l.HighPassCutoffFrequency), NotchFilterFrequency, notchType, l.IsLinkedToMasterNotch && montage.IsNotchEnabled);
            }).ToList();

            multiLineFilterBank.Initialize(filterBankSettings);

            DateTime beginWithSettlingTime = begin - multiLineFilterBank.TotalFiltersSettlingTime;
            TimeSpan durationWithSettlingTime = duration + multiLineFilterBank.TotalFiltersSettlingTime + multiLineFilterBank.TotalFiltersDelay;

            List<double[]> decodedData = multiExamUnitOfWork.RawDataRepository.GetDecodedByInterval(beginWithSettlingTime, durationWithSettlingTime);
            List<double[]> filteredDecodedData = MountDataFilteredUsingSettlingTime(montage, matrixID, decodedData, multiLineFilterBank);

            List<LineData> filteredData = new List<LineData>();

            for (int i = 0; i < montage.MontageLines.Count; i++)
            {
                filteredData.Add(new LineData(montage.MontageLines[i], filteredDecodedData[i]));
            }

            return filteredData;
        }

        public List<LineData> GetUnfilteredMountedLineData(Guid montageID, Guid matrixID, DateTime begin, TimeSpan duration)
        {
            Montage montage = montageService.GetMontage(montageID);

            List<double[]> decodedData = multiExamUnitOfWork.RawDataRepository.GetDecodedByInterval(begin, duration);

            List<double[]> unfilteredDecodedData = MountDataUnfiltered(montage, matrixID, decodedData);

            List<LineData> unfilteredData = new List<LineData>();

            for (int i = 0; i < montage.MontageLines.Count; i++)
            {
                unfilteredData.Add(new LineData(montage.MontageLines[i], unfilteredDecodedData[i]));
            }

            return unfilteredData;
        }

        /// <summary>
        /// Integer samples straight from the repository, with no decoding, mounting or filtering.
        /// </summary>
        public List<int[]> GetRawData(DateTime begin, TimeSpan duration)
        {
            return multiExamUnitOfWork.RawDataRepository.GetByInterval(begin, duration);
        }

        /// <summary>
        /// Pairs each active electrode with the decoded channel at the same index, so the decoded
        /// list needs at least as many channels as there are active electrodes.
        /// </summary>
        [Obsolete]
        public List<ElectrodeData> GetDecodedRawElectrodeData(DateTime begin, TimeSpan duration)
        {
            List<ElectrodeData> data = new List<ElectrodeData>();

            List<double[]> decodedData = multiExamUnitOfWork.RawDataRepository.GetDecodedByInterval(begin, duration);

            List<Electrode> electrodes = multiExamUnitOfWork.ConnectRepository.Get().ActiveElectrodes;

            for (int i = 0; i < electrodes.Count; i++)
            {
                ElectrodeData tmp = new ElectrodeData(electrodes[i], decodedData[i]);

                data.Add(tmp);
            }

            return data;
        }

        /// <summary>
        /// Hands cache to the repository unchanged and reads the window without widening.
        /// </summary>
        public List<double[]> GetDecodedData(DateTime begin, TimeSpan duration, List<double[]> cache = null)
        {
            return multiExamUnitOfWork.RawDataRepository.GetDecodedByInterval(begin, duration, cache);
        }

        public List<ElectrodeData> GetMapRawData(DateTime begin, TimeSpan duration)
        {
            return GetMapRawDataInternal(begin, duration);
        }

        /// <summary>
        /// Only electrodes flagged IsInMap reach ReferenceCalculator, since GetMapRawDataInternal
        /// has already dropped the rest.
        /// </summary>
        public List<ElectrodeData> GetMapRawDataReferenced(ReferenceType referenceType, Guid matrixID, DateTime begin, TimeSpan duration)
        {
            List<ElectrodeData> mapData = GetMapRawDataInternal(begin, duration);
            mapData = ReferenceCalculator.ProcessReference(referenceType, mapData, matrixID);

            return mapData;
        }

        /// <summary>
        /// Mounting comes first, so filtering runs on montage lines rather than electrode channels.
        /// Begin and duration go only to mounting, where having both decides whether triggers are
        /// collected.
        /// </summary>
        private List<double[]> MountDataFilteredUsingSettlingTime(Montage montage, Guid matrixID, List<double[]> decodedData, MultiLineFilterBank filterBank, DateTime? begin = null, TimeSpan? duration = null)
        {
            List<double[]> unfilteredDecodedData = MountDataUnfiltered(montage, matrixID, decodedData, begin, duration);

            return filterBank.ProcessWithSettlingTime(unfilteredDecodedData);
        }

        private List<ElectrodeData> GetMapRawDataInternal(DateTime begin, TimeSpan duration)
        {
            List<ElectrodeData> output = new List<ElectrodeData>();

            List<double[]> decodedData = multiExamUnitOfWork.RawDataRepository.GetDecodedByInterval(begin, duration);

            List<Electrode> electrodes = multiExamUnitOfWork.ConnectRepository.Get().ActiveElectrodes;

            for (int i = 0; i < electrodes.Count; ++i)
            {
                // The index i keeps advancing through decodedData when electrodes are skipped, so
                // each electrode keeps its own channel. For example, with A in the map, B not, and
                // C in the map, the output holds A with channel 0 and C with channel 2.
                if (electrodes[i].IsInMap)
                {
                    ElectrodeData tmp = new ElectrodeData(electrodes[i], decodedData[i]);

                    output.Add(tmp);
                }
            }

            return output;
        }

        private List<double[]> MountDataUnfiltered(Montage montage, Guid matrixID, List<double[]> decodedData, DateTime? begin = null, TimeSpan? duration = null)
        {
            var connectObject = multiExamUnitOfWork.ConnectRepository.Get();

            List<Electrode> electrodes = connectObject.ActiveElectrodes;

            // Trigger lookup needs both begin and duration; passing just one takes the plain path.
            if (begin != null && duration != null)
            {
                var internalEvents = multiExamUnitOfWork.InternalEventRepository.GetAll();
                var digitalTriggerGuid = Guid.Parse(Zendeza.Infrastructure.EegCommon.Events.EventMarkerDefinitionGuids.DigitalTrigger);
                // Keeps digital trigger events whose text is exactly "-1" and whose start lies
                // from begin up to, but not including, begin plus duration. Only their start times
                // reach the mounter, with begin. All internal events are loaded and filtered in
                // memory on each such call.
                var extraTriggers = internalEvents
                    .Where(ev => ev.EventDefinition.ID == digitalTriggerGuid && ev.Text == "-1" && ev.Begin >= begin && ev.Begin < begin + duration)
                    .Select(ev => ev.Begin)
                    .ToList();

                return lineMounterScalar.Process(montage, matrixID, decodedData, electrodes, begin, extraTriggers);
            }
            else
            {
                return lineMounterScalar.Process(montage, matrixID, decodedData, electrodes);
            }
        }

    }
}
