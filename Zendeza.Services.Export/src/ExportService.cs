/*
 * Exports a loaded recording and its annotations to files. The trace formats are .mxt exchange
 * files, 16-bit EDF, 24-bit BDF and a fixed-width ASCII table; event lists and analyser trend
 * tables go to plain text or a spreadsheet. Each public Create method has an Estimate twin that
 * takes the same arguments and reports what it can predict without writing anything. Trace exports
 * follow one path: read exam info and the montage from args.Service, add a whole-recording
 * interval when none is given, pick lines through SelectSpecificMontageLines, then walk each
 * interval in fixed time steps, fetching data from the trace data service and writing it. Each
 * export and estimate method catches its own exceptions, logs them and stores them in Reasoning,
 * so callers check Successful instead of catching. CalculateSignalParameters derives the physical
 * limits for the EDF, BDF and exchange estimate paths.
 */
namespace Zendeza.Services.Export
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using System.Text;
    using global::Common.Logging;
    using DocumentFormat.OpenXml.Packaging;
    using DocumentFormat.OpenXml.Spreadsheet;
    using DocumentFormat.OpenXml.Validation;
    using Zendeza.Domain;
    using Zendeza.Domain.ComplexTypes;
    using Zendeza.Domain.Entities;
    using Zendeza.Domain.Types;
    using Zendeza.EegReviewX.Services.Services;
    using Zendeza.Framework.Graphics.Converters;
    using Zendeza.Services.Common;
    using Zendeza.Services.Dto.Types;
    using Zendeza.Services.Eeg.ComplexType;
    using Zendeza.Services.Export;

    /// <summary>
    /// Holds no mutable state, because both static fields are read-only, so each call works only on
    /// its arguments and the services they reach. Being static and top-level also lets Sort at the
    /// end act as an extension method on List&lt;AnalyserTrendData&gt;.
    /// </summary>
    public static class ExportService
    {
        /// <summary>
        /// Every export and estimate method writes its Begin and End traces and any caught
        /// exception to the logger named "filelogger", obtained once from Common.Logging's
        /// LogManager.
        /// </summary>
        private static readonly ILog log = LogManager.GetLogger("filelogger");
        /// <summary>
        /// Longest span fetched from the trace data service and handed to one WriteData call in the
        /// exchange export. A 25 s interval becomes chunks of 10, 10 and 5 s.
        /// </summary>
        private static readonly TimeSpan MAXSEGMENTSIZE = TimeSpan.FromSeconds(10);

        /// <summary>
        /// Writes one .mxt file per interval under args.FolderPath and returns their paths in the
        /// order of args.Intervals. Every file shares one derivation table, built once from the
        /// selected montage lines. Each body is filled in chunks of at most MAXSEGMENTSIZE,
        /// filtered or unfiltered according to NeedsDataFiltering. A missing montage returns at
        /// once with Reasoning set and no file created. If an exception stops the loop, the files
        /// of finished intervals stay listed, and the failing interval's path is not added.
        /// </summary>
        public static ExportResult CreateExchangeTraceFileList(ExchangeExportArguments args)
        {
            // Lists are logged as their counts rather than their contents. A null Service is
            // logged as "null", then throws at the first service call inside the try, so it ends
            // in the catch block with a failed result.
            log.Trace($"CreateExchangeTraceFileList Begin. " +
                $"folderPath = \"{args.FolderPath}\", service = \"{args.Service?.ToString() ?? "null"}\", " +
                $"montageID = \"{args.MontageID}\", derivationIDs = \"{ (args.DerivationIDs != null ? $"List<long>({args.DerivationIDs.Count})" : "null")}\", " +
                $"intervals = \"{ (args.Intervals != null ? $"List<Interval>({args.Intervals.Count})" : "null") }\", needDataFiltering = \"{args.NeedsDataFiltering}\".");

            // Starts unsuccessful with an empty file list, so every early return or exception
            // leaves a consistent failure result. A path is appended only after its file has been
            // disposed.
            ExportResult result = new ExportResult()
            {
                Successful = false,
                Files = new List<string>(),
                Arguments = args
            };

            try
            {
                MultiExamInfoTrace multiExamInfo = args.Service.GetMultiExamInfoTrace();
                VisitContext visitContext = args.Service.VisitContext;
                List<ExchangeDerivation> derivations = new List<ExchangeDerivation>();
                List<MontageLine> montageLines = new List<MontageLine>();
                
                // The montage is resolved in the context of args.WindowID. A null result is
                // reported through Reasoning and returned directly rather than thrown, so this
                // case is not written to the error log.
                Montage montage = args.Service
                    .GetMontageService(args.WindowID)
                    .GetMontage(args.MontageID);

                if(montage == null)
                {
                    result.Successful = false;
                    result.Reasoning = new Exception(String.Format("Montage {0} not found.", args.MontageID));
                    return result;
                }

                // Variables use in the loop to make progress.
                int i = 0;

                // With no intervals requested, the whole recording from RecordingBegin to
                // RecordingEnd becomes the single interval. The default is assigned to
                // args.Intervals itself, so the loops below and the progress arithmetic can rely
                // on a non-empty list.
                if (args.Intervals == null || args.Intervals.Count == 0)
                {
                    args.Intervals = new List<Interval>()
                    {
                        new Interval(multiExamInfo.RecordingBegin, multiExamInfo.RecordingEnd)
                    };
                }

                // Filter out unsupported ID.
                SelectSpecificMontageLines(montage, args.DerivationIDs, ref montageLines);
                // Each derivation takes the label "<inverting> - <non-inverting>", built from both
                // electrodes' NotInvertingInputLabel, plus both electrode IDs cast to ushort for
                // the file's 16-bit fields. Its order follows montageLines, which the per-chunk
                // loop also walks, so header entries and data arrays are produced in the same
                // sequence.
                derivations.AddRange(montageLines
                    .Select(m => new ExchangeDerivation()
                    {
                        Label = $"{m.ElectrodeInv.NotInvertingInputLabel} - {m.ElectrodeNotInv.NotInvertingInputLabel}".ToCharArray(),
                        InvertingID = (ushort)m.ElectrodeInv.ID,
                        NonInvertingID = (ushort)m.ElectrodeNotInv.ID
                    }));

                // One file per interval. i counts the intervals already finished.
                foreach (Interval interval in args.Intervals)
                {
                    // Each file gets a name from Path.GetRandomFileName, so repeated exports into
                    // the same folder produce new names instead of a fixed sequence.
                    // EstimateExchangeTraceFileList cannot know these names and lists numbered
                    // placeholders instead.
                    string filePath = Path.Combine(args.FolderPath, $"EEG_{Path.GetRandomFileName()}.mxt");
                    ExchangeFileStream file = new ExchangeFileStream(filePath);
                    double from = ((double)i / (double)args.Intervals.Count) * 100;
                    double to = (i + 1) * (100d / args.Intervals.Count);

                    // All header fields are assigned before ClearData and the first WriteData.
                    // FileDescriptor is a fixed marker string, Version is 1, and each file gets a
                    // fresh GUID as its ID.
                    file.FileDescriptor = "ZENDEZA_EXCHANGE_TRACE".ToCharArray();
                    file.ID = System.Guid.NewGuid().ToByteArray();
                    file.Version = (ushort)1;
                    // DerivationNumber counts the header derivations. The data written per chunk
                    // holds one array for each line actually found in the returned data.
                    file.DerivationNumber = (ushort)derivations.Count();
                    // The exam's main sampling frequency, cast to ushort, is the single rate
                    // stored in the header.
                    file.SamplingFrequency = (ushort)multiExamInfo.MainSamplingFrequency;
                    // RecordingDateTime holds the start of this interval as DateTime ticks, so
                    // each file is stamped with its own section start rather than the recording
                    // start.
                    file.RecordingDateTime = interval.Start.Ticks;
                    // 8 bytes per sample, the size of the double values that WriteData receives.
                    file.SampleLength = 8;
                    // Patient first and last names are stored as character arrays and the birth
                    // date as ticks. Reserved is a 19-character block of default characters.
                    file.PatientData = new ExchangePatientData()
                    {
                        Name = visitContext.PatientFirstName.ToCharArray(),
                        Surname = visitContext.PatientLastName.ToCharArray(),
                        DOB = visitContext.PatientBirthDate.Ticks,
                        Reserved = new char[19]
                    };
                    file.Derivations = derivations.ToArray();
                    file.ClearData();

                    // Declared inside the interval loop, so each interval starts again with full
                    // 10 s chunks and a shortened last chunk does not carry over to the next file.
                    TimeSpan currentSegmentDuration = MAXSEGMENTSIZE;

                    // Walks the interval in steps of currentSegmentDuration. After the shortened
                    // final step, currentDate equals interval.End and the loop stops. Example:
                    // start 0 s and end 25 s give chunks at 0 s (10 s), 10 s (10 s) and 20 s (5
                    // s).
                    for (DateTime currentDate = interval.Start; currentDate < interval.End; currentDate = currentDate.Add(currentSegmentDuration))
                    {
                        // Identify if the duration is larger than the max segment duration of the file.
                        if (currentDate.Add(currentSegmentDuration) > interval.End)
                        {
                            // Only the last chunk shrinks. The value stays shortened, but the next
                            // step already reaches End, so no further chunk uses it.
                            currentSegmentDuration = interval.End - currentDate;
                        }

                        List<double[]> _data = new List<double[]>();
                        // Filtered or unfiltered mounted data for this chunk, both requested by
                        // montage, matrix, start and duration. Lines come back as LineData objects
                        // and are matched below by montage line ID.
                        List<LineData> lineDatas =
                            args.NeedsDataFiltering ?
                            args.Service.GetTraceDataService(args.WindowID).GetFilteredMountedLineData(
                                args.MontageID, args.MatrixID, currentDate, currentSegmentDuration) :
                            args.Service.GetTraceDataService(args.WindowID).GetUnfilteredMountedLineData(
                                args.MontageID, args.MatrixID, currentDate, currentSegmentDuration);

                        // Arrays are collected in montageLines order to follow the derivation
                        // table. With FirstOrDefault, a line absent from lineDatas simply
                        // contributes no array for this chunk.
                        foreach (var line in montageLines)
                        {
                            LineData lineData = lineDatas.FirstOrDefault(l => l.MontageLine.ID == line.ID);
                            if (lineData != null)
                                _data.Add(lineData.Data);
                        }

                        file.WriteData(_data);

                        double actualProgress = (double)(currentDate.Ticks - interval.Start.Ticks) / (double)interval.Duration.Ticks;
                    }

                    List<double[]> x = new List<double[]>();
                    file.ReadData(out x, 0, 1024);
                    // Disposal comes before the path is added, so result.Files lists only files
                    // that were fully written and closed.
                    file.Dispose();

                    result.Files.Add(filePath);
                    i++;
                }

                // Reached only after every interval has produced a file.
                result.Successful = true;
            }
            catch (Exception ex)
            {
                // Any failure, including a null Service or an error from ExchangeFileStream, is
                // logged and returned in Reasoning. The method does not throw past this point.
                log.Error(ex);
                result.Reasoning = ex;
                result.Successful = false;
            }

            log.Trace($"CreateExchangeTraceFileList End");
            return result;
        }

        /// <summary>
        /// Predicts the exchange export without touching the disk. The physical and digital ranges
        /// come from the recording electrode of the first selected montage line. The size comes
        /// from ExchangeFileStream.EstimateFileSize per interval, and sample counts from the trace
        /// data service. Montage lookup, default interval and line selection match
        /// CreateExchangeTraceFileList, so both agree on which lines are counted. With no selected
        /// lines, montageLines[0] throws and the result comes back unsuccessful.
        /// </summary>
        public static EstimationResult EstimateExchangeTraceFileList(ExchangeExportArguments args)
        {
            log.Trace($"EstimateExchangeTraceFileList Begin. " +
                $"folderPath = \"{args.FolderPath}\", service = \"{args.Service?.ToString() ?? "null"}\", " +
                $"montageID = \"{args.MontageID}\", derivationIDs = \"{ (args.DerivationIDs != null ? $"List<long>({args.DerivationIDs.Count})" : "null")}\", " +
                $"intervals = \"{ (args.Intervals != null ? $"List<Interval>({args.Intervals.Count})" : "null") }\", needDataFiltering = \"{args.NeedsDataFiltering}\".");

            EstimationResult result = new EstimationResult()
            {
                Successful = false,
                Files = new List<string>(),
                Arguments = args
            };

            try
            {
                MultiExamInfoTrace multiExamInfo = args.Service.GetMultiExamInfoTrace();
                List<MontageLine> montageLines = new List<MontageLine>();
                Montage montage = args.Service
                    .GetMontageService(args.WindowID)
                    .GetMontage(args.MontageID);

                if (montage == null)
                {
                    result.Successful = false;
                    result.Reasoning = new Exception(String.Format("Montage {0} not found.", args.MontageID));
                    return result;
                }

                if (args.Intervals == null || args.Intervals.Count == 0)
                {
                    args.Intervals = new List<Interval>()
                    {
                        new Interval(multiExamInfo.RecordingBegin, multiExamInfo.RecordingEnd)
                    };
                }

                // Filter out unsupported ID.
                SelectSpecificMontageLines(montage, args.DerivationIDs, ref montageLines);

                // Physical calculation on the recorded side (a referential line's non-inverting side is the reference).
                Electrode electrode = montageLines[0].ElectrodeInv.Active ? montageLines[0].ElectrodeInv : montageLines[0].ElectrodeNotInv;
                // EmpericalEegRange is not one of the modes CalculateSignalParameters switches on.
                // It therefore falls to the default branch and returns the electrode's own
                // PhysicMax and PhysicMin unchanged; ResolutionBits and the zero custom range have
                // no effect there.
                CalculateSignalParameters(ExportEdfConversionModes.EmpericalEegRange,
                    (double)electrode.PhysicMax,
                    (double)electrode.PhysicMin,
                    electrode.LogicMax,
                    electrode.LogicMin,
                    (uint)multiExamInfo.ResolutionBits,
                    0,
                    out double physicMax,
                    out double physicMin);

                // Physical limits are converted to decimal after scaling by 10^-6, so 3200 becomes
                // 0.0032.
                result.PhysicalRangeMax = Convert.ToDecimal(physicMax * Math.Pow(10, -6));
                result.PhysicalRangeMin = Convert.ToDecimal(physicMin * Math.Pow(10, -6));
                result.NumberOfSignals = montageLines.Count;
                // The digital span is counted from zero: LogicMin -32768 and LogicMax 32767 give
                // DigitalRangeMax 65535, with DigitalRangeMin fixed at 0.
                result.DigitalRangeMax = Math.Abs(electrode.LogicMin) + electrode.LogicMax;
                result.DigitalRangeMin = 0;
                // Resolution is the total physical span over the total digital span. With ±0.0032
                // and 65535 this is 0.0064 / 65535, about 9.77e-8 per step. A zero digital span
                // makes this decimal division throw DivideByZeroException, which the catch turns
                // into a failed result.
                result.PhysicalResolution = (Math.Abs(result.PhysicalRangeMax) + Math.Abs(result.PhysicalRangeMin)) / (Math.Abs(result.DigitalRangeMax) + Math.Abs(result.DigitalRangeMin));
                // Reports the study's own bit depth. The EDF and BDF estimates report their fixed
                // output widths of 16 and 24 instead.
                result.DigitalResolution = multiExamInfo.ResolutionBits;
                result.NumberOfSections = args.Intervals.Count;

                // Size and sample counts accumulate across intervals. EstimateFileSize receives
                // the line count and the main sampling frequency times whole seconds; the int cast
                // truncates, so a 10.9 s interval counts as 10 s.
                foreach (Interval interval in args.Intervals)
                {
                    result.FileSize += ExchangeFileStream.EstimateFileSize(
                        montageLines.Count,
                        multiExamInfo.MainSamplingFrequency * (int)interval.Duration.TotalSeconds);

                    // Sample totals come from the trace data service per interval and are not
                    // multiplied by the line count here.
                    result.NumberOfSamples += (ulong)args.Service.GetTraceDataService(args.WindowID).GetTotalSamples(
                        interval.Start, interval.Duration);

                    // Placeholder names numbered from 1, "1.mxt", "2.mxt" and so on, because the
                    // real files get random names when created.
                    result.Files.Add($"{result.Files.Count + 1}.mxt");
                }

                result.Successful = true;
            }
            catch (Exception ex)
            {
                log.Error(ex);
                result.Reasoning = ex;
                result.Successful = false;
            }

            log.Trace($"EstimateExchangeTraceFileList End");
            return result;
        }

        /// <summary>
        /// Writes all intervals into one EDF file at args.FilePath as one-second data records. When
        /// a montage is found, the records come from filtered montage lines; otherwise they come
        /// from each active electrode's decoded data. The signal list, built once, fixes both the
        /// header and the order of each record's arrays, so the per-second loop indexes edfSignals
        /// and the data lists with the same j. Samples are mapped from physical values onto the
        /// short range per signal. Progress is reported as a percentage divided evenly among the
        /// intervals.
        /// </summary>
        public static ExportResult Create16EdfFile(EdfExportArguments args)
        {
            log.Trace($"Create16EdfFile Begin. " +
                $"filePath=\"{args.FilePath}\", service=\"{args.Service?.ToString() ?? "null"}\", montageID=\"{(args.MontageID != null ? args.MontageID.ToString() : "none")}\", matrixID=\"{args.MatrixID}\", " +
                $"derivationIDs=\"{ (args.DerivationIDs != null ? $"List<long>({args.DerivationIDs.Count})" : "null")}\", " +
                $"intervals=\"{(args.Intervals != null ? $"List<Interval>({args.Intervals.Count})" : "null")}\", " +
                $"conversionMode=\"{args.ConversionMode}\".");

            // Files holds the target path from the start, so even a failed result names the file
            // that was being written.
            ExportResult result = new ExportResult()
            {
                Successful = false,
                Files = new List<string> { args.FilePath },
                Arguments = args
            };


            try
            {
                // Exam info and the visit context are read once and used by both the header and
                // the record loop.
                MultiExamInfoTrace multiExamInfo = args.Service.GetMultiExamInfoTrace();
                VisitContext visitContext = args.Service.VisitContext;
                // Stays empty when no montage is found, because SelectSpecificMontageLines returns
                // at once on a null montage.
                List<MontageLine> derivations = new List<MontageLine>();
                List<double[]> _data = new List<double[]>();
                MontageService montageService = args.Service.GetMontageService(args.WindowID);

                // Variables use in the loop to make progress.
                int i = 0;

                // Same whole-recording default as the other exports. The header below reads the
                // first entry, so the list must not be empty from here on.
                if (args.Intervals == null || args.Intervals.Count == 0)
                {
                    args.Intervals = new List<Interval>()
                    {
                        new Interval(multiExamInfo.RecordingBegin, multiExamInfo.RecordingEnd)
                    };
                }

                // The using block disposes the EDFFile even when writing fails. The inner catch
                // passes the exception on to the outer handler, which logs it and records the
                // failure.
                using (EDFFile file = new EDFFile())
                {
                    try
                    {
                        List<EDFSignal> edfSignals = new List<EDFSignal>();
                        Montage montage = null;
                        // A null MontageID skips the lookup and selects the electrode path below.
                        // A MontageID whose lookup returns null ends up on the same path.
                        if (args.MontageID != null)
                        {
                            montage = montageService.GetMontage(args.MontageID.Value);
                        }

                        SelectSpecificMontageLines(montage, args.DerivationIDs, ref derivations);

                        // Header stuff.
                        file.Version = "0";
                        // Patient identification combines the first patient code, sex, birth date
                        // and a "Last_First" name. RecordingID uses the first interval's start and
                        // the first exam file's code, technician and hospital, so ExamFiles must
                        // hold at least one entry.
                        file.PatientID = new EDFPatientIdentification(
                            visitContext.PatientCode1,
                            visitContext.PatientSexMale,
                            visitContext.PatientBirthDate,
                            visitContext.PatientLastName + "_" + visitContext.PatientFirstName,
                            "");
                        file.RecordingID = new EDFRecordingIdentification(
                            args.Intervals.First().Start,
                            visitContext.ExamFiles[0].ExamCode,
                            visitContext.ExamFiles[0].ExamTechnician,
                            visitContext.ExamFiles[0].ExamHospital,
                            "");
                        // The header start time is the first interval's start, and every data
                        // record's offset below is measured from this moment.
                        file.RecordingDateTime = args.Intervals[0].Start;

                        // Set HeaderReserved as EDF+D if multiple section or EDF+C if single section.
                        if (args.Intervals.Count > 1)
                            file.HeaderReserved = "EDF+D";
                        else
                            file.HeaderReserved = "EDF+C";

                        // Montage path: one signal per selected montage line, in the order of
                        // derivations, which the record loop relies on when it pairs edfSignals[j]
                        // with derivations[j].
                        if (args.MontageID != null && montage != null)
                        {
                            foreach (var _mntlin in derivations)
                            {
                                // Header values come from the inverting electrode when it is
                                // Active, otherwise from the non-inverting one.
                                var recorded = _mntlin.ElectrodeInv.Active ? _mntlin.ElectrodeInv : _mntlin.ElectrodeNotInv;
                                EDFSignal _signal = new EDFSignal();

                                // The label prefix and unit follow the channel type. Any other
                                // type leaves Label unset and Unit as constructed, so the label
                                // built below starts with a space followed by the electrode
                                // labels.
                                switch (_mntlin.ChannelType)
                                {
                                    case ChannelType.Eeg:
                                        _signal.Label = "EEG";
                                        _signal.Unit = "uV";
                                        break;
                                    case ChannelType.Polygraphic:
                                        _signal.Label = "Value";
                                        _signal.Unit = "NLG";
                                        break;
                                    case ChannelType.Oxymeter:
                                        _signal.Label = "SaO2";
                                        _signal.Unit = "%";
                                        break;
                                    case ChannelType.Ecg:
                                        _signal.Label = "ECG";
                                        _signal.Unit = "uV";
                                        break;
                                    default:
                                        break;
                                }

                                // The result reads like "EEG A-B", with A and B the
                                // NotInvertingInputLabel of the inverting and non-inverting
                                // electrodes.
                                _signal.Label += " " + _mntlin.ElectrodeInv.NotInvertingInputLabel + "-" + _mntlin.ElectrodeNotInv.NotInvertingInputLabel;

                                _signal.Type = recorded.Type.ToString();

                                // Always passes 16 bits. In MaximumEegRange mode the electrode's
                                // range is therefore widened to what 65536 steps of its own
                                // resolution cover.
                                CalculateSignalParameters(
                                    args.ConversionMode,
                                    (double)recorded.PhysicMax,
                                    (double)recorded.PhysicMin,
                                    recorded.LogicMax,
                                    recorded.LogicMin,
                                    16,
                                    args.CustomRange,
                                    out double physicMax,
                                    out double physicMin);

                                _signal.PhysicalMaximum = physicMax;
                                _signal.PhysicalMinimum = physicMin;

                                // Digital limits depend on the study's resolution. A 16-bit study
                                // keeps its logic range shifted so that ground becomes 0: LogicMin
                                // 0, LogicMax 65535 and LogicGnd 32768 give -32768..32767. A
                                // 24-bit study is written with the fixed short range. Any other
                                // depth throws and aborts the export through the outer catch.
                                if (multiExamInfo.ResolutionBits == 16)
                                {
                                    _signal.DigitalMinimum = (recorded.LogicMin -
                                        recorded.LogicGnd);
                                    _signal.DigitalMaximum = (recorded.LogicMax -
                                        recorded.LogicGnd);
                                }
                                else if (multiExamInfo.ResolutionBits == 24)
                                {
                                    _signal.DigitalMinimum = -32768;
                                    _signal.DigitalMaximum = 32767;
                                }
                                else
                                    throw new Exception("Only 16 and 24 bit studies are supported.");

                                // Prefilter text such as "HP:0.5Hz LP:70Hz", built from the line's
                                // cutoffs in their default string form.
                                _signal.Prefilter = "HP:" + _mntlin.HighPassCutoffFrequency + "Hz" + " LP:" + _mntlin.LowPassCutoffFrequency + "Hz";
                                _signal.Reserved = "";
                                // Samples per data record equal the line's sampling frequency,
                                // because every record spans exactly one second.
                                _signal.Samples = (uint)_mntlin.SamplingFrequency;

                                edfSignals.Add(_signal);
                            }

                            file.Signals = edfSignals;
                        }
                        else
                        {
                            // Electrode path: one signal per active electrode from the connect
                            // service, in that list's order. GetDecodedData must return its arrays
                            // in the same order and count for the j index in the record loop to
                            // pair them correctly.
                            List<Electrode> electrodes = args.Service.ConnectService.GetConnect().ActiveElectrodes;

                            foreach (var electrode in electrodes)
                            {
                                EDFSignal _signal = new EDFSignal();

                                // Unlike the montage path, unknown electrode types get the
                                // "Value"/"NLG" default, and DC electrodes are labelled in volts.
                                switch (electrode.Type)
                                {
                                    case ElectrodeType.Monopolar:
                                    case ElectrodeType.Bipolar:
                                        _signal.Label = "EEG";
                                        _signal.Unit = "uV";
                                        break;
                                    case ElectrodeType.DC:
                                        _signal.Label = "DC";
                                        _signal.Unit = "V";
                                        break;
                                    case ElectrodeType.Oxymeter:
                                        _signal.Label = "SaO2";
                                        _signal.Unit = "%";
                                        break;
                                    case ElectrodeType.Ecg:
                                        _signal.Label = "ECG";
                                        _signal.Unit = "uV";
                                        break;
                                    default:
                                        _signal.Label = "Value";
                                        _signal.Unit = "NLG";
                                        break;
                                }

                                _signal.Label += " " + electrode.NotInvertingInputLabel;
                                _signal.Type = electrode.Type.ToString();
                                CalculateSignalParameters(args.ConversionMode,
                                    (double)electrode.PhysicMax,
                                    (double)electrode.PhysicMin,
                                    electrode.LogicMax,
                                    electrode.LogicMin,
                                    16,
                                    args.CustomRange,
                                    out double physicMax,
                                    out double physicMin);

                                _signal.PhysicalMaximum = physicMax;
                                _signal.PhysicalMinimum = physicMin;

                                if (multiExamInfo.ResolutionBits == 16)
                                {
                                    _signal.DigitalMinimum = (electrode.LogicMin - electrode.LogicGnd);
                                    _signal.DigitalMaximum = (electrode.LogicMax - electrode.LogicGnd);
                                }
                                else if (multiExamInfo.ResolutionBits == 24)
                                {
                                    _signal.DigitalMinimum = -32768;
                                    _signal.DigitalMaximum = 32767;
                                }
                                else
                                    throw new Exception("Only 16 and 24 bit studies are supported.");

                                // No prefilter is recorded for raw electrode data.
                                _signal.Prefilter = "";
                                _signal.Reserved = "";
                                _signal.Samples = (uint)electrode.SampleFrequency;

                                edfSignals.Add(_signal);
                            }

                            file.Signals = edfSignals;
                        }

                        // Actual write of the EDF file.
                        file.StartWrite(args.FilePath);
                        // The calls run in this order: StartWrite, StartWriteDataRecords, one
                        // WriteDataRecord per second, EndWriteDataRecords, then EndWrite.
                        file.StartWriteDataRecords();

                        // from and to mark this interval's share of 0–100 %. With 4 intervals, the
                        // second one (i = 1) covers 25 to 50.
                        foreach (Interval section in args.Intervals)
                        {
                            double from = ((double)i / (double)args.Intervals.Count) * 100;
                            double to = (i + 1) * (100d / args.Intervals.Count);

                            // One data record per second. An interval that is not a whole number
                            // of seconds still gets a record for its final partial second, so 10.5
                            // s yields 11 records.
                            for (DateTime index = section.Start; index < section.End; index = index.Add(TimeSpan.FromSeconds(1)))
                            {
                                List<short[]> _dataRuntime = new List<short[]>();

                                if (args.MontageID != null && montage != null)
                                {
                                    // Montage records always use the filtered mounted data for the
                                    // one-second window.
                                    List<LineData> lineDatas = args.Service.GetTraceDataService(args.WindowID).GetFilteredMountedLineData(montage.ID,
                                        args.MatrixID, index, TimeSpan.FromSeconds(1));

                                    for (int j = 0; j < derivations.Count; j++)
                                    {
                                        // lineData is matched by montage line ID. The converter
                                        // spans the whole short range with zero offset against the
                                        // signal's physical limits.
                                        LineData lineData = lineDatas.FirstOrDefault(l => l.MontageLine.ID == derivations[j].ID);
                                        SignalAdcConverter _converter = new SignalAdcConverter(short.MinValue, short.MaxValue,
                                            0, (decimal)edfSignals[j].PhysicalMinimum, (decimal)edfSignals[j].PhysicalMaximum);

                                        // Each line must deliver exactly SamplingFrequency samples
                                        // for the second, matching the header's Samples count.
                                        // Otherwise the export stops with an exception.
                                        if (lineData.Data.Length != derivations[j].SamplingFrequency)
                                            throw new Exception("Number of samples does not equal sampling frequency.");

                                        // ConvertBack yields int values (the BDF export stores the
                                        // same call's result directly as int[]). Here they are
                                        // cast to short for the 16-bit record.
                                        _dataRuntime.Add(_converter.ConvertBack(lineData.Data).ToList().ConvertAll(sample => (short)sample).ToArray());
                                    }
                                }
                                else
                                {
                                    // Electrode records use the decoded data for the second. Its
                                    // arrays are paired with edfSignals by position, and each must
                                    // hold that signal's Samples count.
                                    _data = args.Service.GetTraceDataService(args.WindowID).GetDecodedData(index, TimeSpan.FromSeconds(1));
                                    for (int j = 0; j < _data.Count; j++)
                                    {
                                        SignalAdcConverter _converter = new SignalAdcConverter(short.MinValue, short.MaxValue,
                                            0, (decimal)edfSignals[j].PhysicalMinimum, (decimal)edfSignals[j].PhysicalMaximum);

                                        if (_data[j].Length != (long)edfSignals[j].Samples)
                                            throw new Exception("Number of samples does not equal sampling frequency.");

                                        _dataRuntime.Add(_converter.ConvertBack(_data[j]).ToList().ConvertAll(sample => (short)sample).ToArray());
                                    }
                                }

                                // The record offset is counted in whole seconds from the first
                                // interval's start. With intervals at 10:00:00 and 10:05:00, the
                                // second interval's first record is written at 300, so gaps
                                // between intervals show in the record times.
                                file.WriteDataRecord(_dataRuntime, (int)(index - args.Intervals[0].Start).TotalSeconds);
                                double actualProgress = (double)(index.Ticks - section.Start.Ticks) / (double)section.Duration.Ticks;
                                // actualProgress runs from 0 toward 1 within the interval and is
                                // mapped into from..to. With from 25, to 50 and actualProgress
                                // 0.5, the callback gets Math.Round(37.5) = 38, because Math.Round
                                // rounds halves to the even neighbour.
                                args.Progress?.Invoke((int)Math.Round((actualProgress *
                                    (to - from)) + from));
                            }

                            i++;
                        }

                        file.EndWriteDataRecords();
                        file.EndWrite();

                        // Opens the finished file for reading after EndWrite and logs the return
                        // values of StartRead and EndRead.
                        log.Info($"File.StartRead() = {file.StartRead(args.FilePath)}");
                        log.Info($"File.EndRead() = {file.EndRead()}");

                        // Set only after every record has been written and the file has been read
                        // back.
                        result.Successful = true;
                    }
                    catch (Exception ex)
                    {
                        throw ex;
                    }
                }
            }
            catch (Exception ex)
            {
                log.Error(ex);
                result.Reasoning = ex;
                result.Successful = false;
            }

            log.Trace($"Create16EdfFile End");
            return result;
        }

        /// <summary>
        /// Builds the same signal list as Create16EdfFile but without labels or data. It then
        /// reports the first signal's ranges, a 16-bit resolution and a size of two bytes per
        /// sample per signal. Nothing is written to args.FilePath.
        /// </summary>
        public static EstimationResult Estimate16EdfFile(EdfExportArguments args)
        {
            log.Trace($"Estimate16EdfFileAsync Begin. " +
                $"filePath=\"{args.FilePath}\", service=\"{args.Service?.ToString() ?? "null"}\", montageID=\"{(args.MontageID != null ? args.MontageID.ToString() : "none")}\", matrixID=\"{args.MatrixID}\", " +
                $"derivationIDs=\"{ (args.DerivationIDs != null ? $"List<long>({args.DerivationIDs.Count})" : "null")}\", " +
                $"intervals=\"{(args.Intervals != null ? $"List<Interval>({args.Intervals.Count})" : "null")}\", " +
                $"conversionMode=\"{args.ConversionMode}\".");

            EstimationResult result = new EstimationResult()
            {
                Successful = false,
                Files = new List<string> { args.FilePath },
                Arguments = args
            };

            try
            {
                MultiExamInfoTrace multiExamInfo = args.Service.GetMultiExamInfoTrace();
                List<MontageLine> derivations = new List<MontageLine>();
                MontageService montageService = args.Service.GetMontageService(args.WindowID);

                if (args.Intervals == null || args.Intervals.Count == 0)
                {
                    args.Intervals = new List<Interval>()
                    {
                        new Interval(multiExamInfo.RecordingBegin, multiExamInfo.RecordingEnd)
                    };
                }

                List<EDFSignal> edfSignals = new List<EDFSignal>();
                Montage montage = null;

                if (args.MontageID != null)
                {
                    montage = montageService.GetMontage(args.MontageID.Value);
                }

                SelectSpecificMontageLines(montage, args.DerivationIDs, ref derivations);

                if (args.MontageID != null && montage != null)
                {
                    foreach (var _mntlin in derivations)
                    {
                        var recorded = _mntlin.ElectrodeInv.Active ? _mntlin.ElectrodeInv : _mntlin.ElectrodeNotInv;
                        EDFSignal _signal = new EDFSignal();

                        CalculateSignalParameters(
                            args.ConversionMode,
                            (double)recorded.PhysicMax,
                            (double)recorded.PhysicMin,
                            recorded.LogicMax,
                            recorded.LogicMin,
                            16,
                            args.CustomRange,
                            out double physicMax,
                            out double physicMin);

                        _signal.PhysicalMaximum = physicMax;
                        _signal.PhysicalMinimum = physicMin;

                        // Unlike the electrode branch and Create16EdfFile, a resolution other than
                        // 16 or 24 bits does not throw here; the signal keeps its digital limits
                        // as constructed.
                        if (multiExamInfo.ResolutionBits == 16)
                        {
                            _signal.DigitalMinimum = (recorded.LogicMin - recorded.LogicGnd);
                            _signal.DigitalMaximum = (recorded.LogicMax - recorded.LogicGnd);
                        }
                        else if (multiExamInfo.ResolutionBits == 24)
                        {
                            _signal.DigitalMinimum = -32768;
                            _signal.DigitalMaximum = 32767;
                        }

                        edfSignals.Add(_signal);
                    }
                }
                else
                {
                    List<Electrode> electrodes = args.Service.ConnectService.GetConnect().ActiveElectrodes;

                    foreach (var electrode in electrodes)
                    {
                        EDFSignal _signal = new EDFSignal();

                        CalculateSignalParameters(args.ConversionMode,
                            (double)electrode.PhysicMax,
                            (double)electrode.PhysicMin,
                            electrode.LogicMax,
                            electrode.LogicMin,
                            16,
                            args.CustomRange,
                            out double physicMax,
                            out double physicMin);

                        _signal.PhysicalMaximum = physicMax;
                        _signal.PhysicalMinimum = physicMin;

                        if (multiExamInfo.ResolutionBits == 16)
                        {
                            _signal.DigitalMinimum = (electrode.LogicMin - electrode.LogicGnd);
                            _signal.DigitalMaximum = (electrode.LogicMax - electrode.LogicGnd);
                        }
                        else if (multiExamInfo.ResolutionBits == 24)
                        {
                            _signal.DigitalMinimum = -32768;
                            _signal.DigitalMaximum = 32767;
                        }
                        else
                            throw new Exception("Only 16 and 24 bit studies are supported.");

                        edfSignals.Add(_signal);
                    }
                }

                // All range fields describe edfSignals[0] only. With no signals, the index throws
                // and the estimate fails.
                result.NumberOfSignals = edfSignals.Count;
                result.PhysicalRangeMax = Convert.ToDecimal(edfSignals[0].PhysicalMaximum * Math.Pow(10, -6));
                result.PhysicalRangeMin = Convert.ToDecimal(edfSignals[0].PhysicalMinimum * Math.Pow(10, -6));
                // Digital span counted from zero: DigitalMinimum -32768 and DigitalMaximum 32767
                // give 65535.
                result.DigitalRangeMax = Math.Abs(edfSignals[0].DigitalMinimum) + edfSignals[0].DigitalMaximum;
                result.DigitalRangeMin = 0;
                result.PhysicalResolution = (Math.Abs(result.PhysicalRangeMax) + Math.Abs(result.PhysicalRangeMin)) / (Math.Abs(result.DigitalRangeMax) + Math.Abs(result.DigitalRangeMin));
                result.DigitalResolution = 16;
                result.NumberOfSections = args.Intervals.Count;

                foreach (Interval section in args.Intervals)
                {
                    result.NumberOfSamples += (ulong)args.Service.GetTraceDataService(args.WindowID).GetTotalSamples(
                        section.Start, section.Duration);
                }

                // Two bytes per sample per signal, header not included. 1,000,000 samples and 20
                // signals give 40,000,000 bytes.
                result.FileSize = result.NumberOfSamples * (ulong)result.NumberOfSignals * 2;
                result.Successful = true;
            }
            catch (Exception ex)
            {
                log.Error(ex);
                result.Reasoning = ex;
                result.Successful = false;
            }

            log.Trace($"Estimate16EdfFileAsync End");
            return result;
        }

        /// <summary>
        /// BDF counterpart of Create16EdfFile, with the same montage and electrode paths,
        /// one-second records and progress reporting. The differences: samples are stored as int
        /// values converted with each signal's own digital limits, and the header and reserved
        /// field carry BDF markers. The Version field is built from a fixed byte sequence decoded
        /// with code page 28591, which maps each byte to exactly one character.
        /// </summary>
        public static ExportResult Create24EdfFile(EdfExportArguments args)
        {
            log.Trace($"Create24EdfFile Begin. " +
                $"filePath=\"{args.FilePath}\", service=\"{args.Service?.ToString() ?? "null"}\", montageID=\"{(args.MontageID != null ? args.MontageID.ToString() : "none")}\", matrixID=\"{args.MatrixID}\", " +
                $"derivationIDs=\"{ (args.DerivationIDs != null ? $"List<long>({args.DerivationIDs.Count})" : "null")}\", " +
                $"intervals=\"{(args.Intervals != null ? $"List<Interval>({args.Intervals.Count})" : "null")}\", " +
                $"conversionMode=\"{args.ConversionMode}\".");

            ExportResult result = new ExportResult()
            {
                Successful = false,
                Files = new List<string> { args.FilePath },
                Arguments = args
            };

            try
            {
                MultiExamInfoTrace multiExamInfo = args.Service.GetMultiExamInfoTrace();
                VisitContext visitContext = args.Service.VisitContext;
                List<MontageLine> derivations = new List<MontageLine>();
                List<double[]> _data = new List<double[]>();
                MontageService montageService = args.Service.GetMontageService(args.WindowID);

                // Variables use in the loop to make progress.
                int i = 0;

                if (args.Intervals == null || args.Intervals.Count == 0)
                {
                    args.Intervals = new List<Interval>()
                    {
                        new Interval(multiExamInfo.RecordingBegin, multiExamInfo.RecordingEnd)
                    };
                }

                using (BDFFile file = new BDFFile())
                {
                    try
                    {
                        List<BDFSignal> bdfSignals = new List<BDFSignal>();
                        Montage montage = null;
                        if (args.MontageID != null)
                        {
                            montage = montageService.GetMontage(args.MontageID.Value);
                        }

                        SelectSpecificMontageLines(montage, args.DerivationIDs, ref derivations);

                        // Header stuff.
                        file.Version = Encoding.GetEncoding(28591).GetString(new byte[] { 0xFF, 0x42, 0x49, 0x4F, 0x53, 0x45, 0x4D, 0x49 });
                        file.PatientID = new BDFPatientIdentification(
                            visitContext.PatientCode1,
                            visitContext.PatientSexMale,
                            visitContext.PatientBirthDate,
                            visitContext.PatientLastName + "_" + visitContext.PatientFirstName,
                            "");
                        file.RecordingID = new BDFRecordingIdentification(
                            args.Intervals.First().Start,
                            visitContext.ExamFiles[0].ExamCode,
                            visitContext.ExamFiles[0].ExamTechnician,
                            visitContext.ExamFiles[0].ExamHospital,
                            "");
                        file.RecordingDateTime = args.Intervals[0].Start;

                        // Set HeaderReserved as BDF+D if multiple section or BDF+C if single section.
                        if (args.Intervals.Count > 1)
                            file.HeaderReserved = "BDF+D";
                        else
                            file.HeaderReserved = "BDF+C";

                        if (args.MontageID != null && montage != null)
                        {
                            foreach (var _mntlin in derivations)
                            {
                                var recorded = _mntlin.ElectrodeInv.Active ? _mntlin.ElectrodeInv : _mntlin.ElectrodeNotInv;
                                BDFSignal _signal = new BDFSignal();

                                switch (_mntlin.ChannelType)
                                {
                                    case ChannelType.Eeg:
                                        _signal.Label = "EEG";
                                        _signal.Unit = "uV";
                                        break;
                                    case ChannelType.Polygraphic:
                                        _signal.Label = "Value";
                                        _signal.Unit = "NLG";
                                        break;
                                    case ChannelType.Oxymeter:
                                        _signal.Label = "SaO2";
                                        _signal.Unit = "%";
                                        break;
                                    case ChannelType.Ecg:
                                        _signal.Label = "ECG";
                                        _signal.Unit = "uV";
                                        break;
                                    default:
                                        break;
                                }

                                _signal.Label += " " + _mntlin.ElectrodeInv.NotInvertingInputLabel + "-" + _mntlin.ElectrodeNotInv.NotInvertingInputLabel;
                                _signal.Type = recorded.Type.ToString();

                                // Passes 24 bits. In MaximumEegRange mode the electrode's
                                // resolution is stretched over 2^24 steps, so ±3200 over 65536
                                // logic steps becomes ±819200.
                                CalculateSignalParameters(args.ConversionMode,
                                    (double)recorded.PhysicMax,
                                    (double)recorded.PhysicMin,
                                    recorded.LogicMax,
                                    recorded.LogicMin,
                                    24,
                                    args.CustomRange,
                                    out double physicMax,
                                    out double physicMin);

                                _signal.PhysicalMaximum = physicMax;
                                _signal.PhysicalMinimum = physicMin;

                                // For a 16-bit study the output spans the full signed 24-bit
                                // range. The offset 2^24 / 2 = 8388608 gives DigitalMinimum 0 −
                                // 8388608 = −8388608 and DigitalMaximum 16777215 − 8388608 =
                                // 8388607. Any other depth uses the electrode's logic limits
                                // relative to ground.
                                if (multiExamInfo.ResolutionBits == 16)
                                {
                                    int _decimalMinimumOffset = 0;
                                    int _decimalMaximumOffset = (int)Math.Pow(2, 24) / 2;
                                    int _decimalMinimum = (int)Math.Pow(2, 24) - 1;

                                    _signal.DigitalMinimum = _decimalMinimumOffset - _decimalMaximumOffset;
                                    _signal.DigitalMaximum = _decimalMinimum - _decimalMaximumOffset;
                                }
                                else
                                {
                                    _signal.DigitalMinimum = (recorded.LogicMin - recorded.LogicGnd);
                                    _signal.DigitalMaximum = (recorded.LogicMax - recorded.LogicGnd);
                                }

                                _signal.Prefilter = "HP:" + _mntlin.HighPassCutoffFrequency + "Hz" + " LP:" + _mntlin.LowPassCutoffFrequency + "Hz";
                                _signal.Reserved = "";
                                _signal.Samples = (uint)_mntlin.SamplingFrequency;

                                bdfSignals.Add(_signal);
                            }

                            file.Signals = bdfSignals;
                        }
                        else
                        {
                            List<Electrode> electrodes = args.Service.ConnectService.GetConnect().ActiveElectrodes;

                            foreach (var electrode in electrodes)
                            {
                                BDFSignal _signal = new BDFSignal();

                                switch (electrode.Type)
                                {
                                    case ElectrodeType.Monopolar:
                                    case ElectrodeType.Bipolar:
                                        _signal.Label = "EEG";
                                        _signal.Unit = "uV";
                                        break;
                                    case ElectrodeType.DC:
                                        _signal.Label = "DC";
                                        _signal.Unit = "V";
                                        break;
                                    case ElectrodeType.Oxymeter:
                                        _signal.Label = "SaO2";
                                        _signal.Unit = "%";
                                        break;
                                    case ElectrodeType.Ecg:
                                        _signal.Label = "ECG";
                                        _signal.Unit = "uV";
                                        break;
                                    default:
                                        _signal.Label = "Value";
                                        _signal.Unit = "NLG";
                                        break;
                                }

                                _signal.Label += " " + electrode.NotInvertingInputLabel;
                                _signal.Type = electrode.Type.ToString();
                                CalculateSignalParameters(args.ConversionMode,
                                    (double)electrode.PhysicMax,
                                    (double)electrode.PhysicMin,
                                    electrode.LogicMax,
                                    electrode.LogicMin,
                                    24,
                                    args.CustomRange,
                                    out double physicMax,
                                    out double physicMin);

                                _signal.PhysicalMaximum = physicMax;
                                _signal.PhysicalMinimum = physicMin;

                                if (multiExamInfo.ResolutionBits == 16)
                                {
                                    int _decimalMinimumOffset = 0;
                                    int _decimalMaximumOffset = (int)Math.Pow(2, 24) / 2;
                                    int _decimalMinimum = (int)Math.Pow(2, 24) - 1;

                                    _signal.DigitalMinimum = _decimalMinimumOffset - _decimalMaximumOffset;
                                    _signal.DigitalMaximum = _decimalMinimum - _decimalMaximumOffset;
                                }
                                else
                                {
                                    // On this path the limits are the electrode's raw LogicMin and
                                    // LogicMax; LogicGnd is not subtracted as it is on the montage
                                    // path.
                                    _signal.DigitalMinimum = electrode.LogicMin;
                                    _signal.DigitalMaximum = electrode.LogicMax;
                                }

                                _signal.Prefilter = "";
                                _signal.Reserved = "";
                                _signal.Samples = (uint)electrode.SampleFrequency;

                                bdfSignals.Add(_signal);
                            }

                            file.Signals = bdfSignals;
                        }

                        file.StartWrite(args.FilePath);
                        file.StartWriteDataRecords();

                        foreach (Interval section in args.Intervals)
                        {
                            double from = ((double)i / (double)args.Intervals.Count) * 100;
                            double to = (i + 1) * (100d / args.Intervals.Count);

                            for (DateTime index = section.Start; index < section.End; index = index.Add(TimeSpan.FromSeconds(1)))
                            {
                                List<int[]> _dataRuntime = new List<int[]>();

                                if (args.MontageID != null && montage != null)
                                {
                                    List<LineData> lineDatas = args.Service.GetTraceDataService(args.WindowID).GetFilteredMountedLineData(montage.ID,
                                        args.MatrixID, index, TimeSpan.FromSeconds(1));

                                    for (int j = 0; j < derivations.Count; j++)
                                    {
                                        LineData lineData = lineDatas.FirstOrDefault(l => l.MontageLine.ID == derivations[j].ID);
                                        // The converter spans this signal's own digital limits,
                                        // and the int values from ConvertBack are stored without
                                        // narrowing.
                                        SignalAdcConverter _converter = new SignalAdcConverter(bdfSignals[j].DigitalMinimum,
                                            bdfSignals[j].DigitalMaximum, 0, (decimal)bdfSignals[j].PhysicalMinimum,
                                            (decimal)bdfSignals[j].PhysicalMaximum);

                                        if (lineData.Data.Length != derivations[j].SamplingFrequency)
                                            throw new Exception("Number of samples does not equal sampling frequency.");

                                        _dataRuntime.Add(_converter.ConvertBack(lineData.Data));
                                    }
                                }
                                else
                                {
                                    _data = args.Service.GetTraceDataService(args.WindowID).GetDecodedData(index, TimeSpan.FromSeconds(1));
                                    for (int j = 0; j < _data.Count; j++)
                                    {
                                        SignalAdcConverter _converter = new SignalAdcConverter(bdfSignals[j].DigitalMinimum,
                                            bdfSignals[j].DigitalMaximum, 0, (decimal)bdfSignals[j].PhysicalMinimum,
                                            (decimal)bdfSignals[j].PhysicalMaximum);

                                        if (_data[j].Length != (long)bdfSignals[j].Samples)
                                            throw new Exception("Number of samples does not equal sampling frequency.");

                                        _dataRuntime.Add(_converter.ConvertBack(_data[j]));
                                    }
                                }

                                // Same second offset from the first interval's start as in the EDF
                                // export.
                                file.WriteDataRecord(_dataRuntime, (int)(index - args.Intervals[0].Start).TotalSeconds);
                                double actualProgress = (double)(index.Ticks - section.Start.Ticks) / (double)section.Duration.Ticks;
                                args.Progress?.Invoke((int)Math.Round((actualProgress *
                                    (to - from)) + from));
                            }

                            i++;
                        }

                        file.EndWriteDataRecords();
                        file.EndWrite();

                        // Opens the finished file for reading and logs what StartRead and EndRead
                        // return.
                        log.Info($"File.StartRead() = {file.StartRead(args.FilePath)}");
                        log.Info($"File.EndRead() = {file.EndRead()}");

                        file.Dispose();
                        result.Successful = true;
                    }
                    catch (Exception ex)
                    {
                        throw ex;
                    }
                }
            }
            catch (Exception ex)
            {
                log.Error(ex);
                result.Reasoning = ex;
                result.Successful = false;
            }

            log.Trace($"Create24EdfFile End");
            return result;
        }

        /// <summary>
        /// Mirrors Create24EdfFile's signal setup to report the first signal's 24-bit ranges and a
        /// size of three bytes per sample per signal. No file is written.
        /// </summary>
        public static EstimationResult Estimate24EdfFile(EdfExportArguments args)
        {
            log.Trace($"Estimate24EdfFileAsync Begin. " +
                $"filePath=\"{args.FilePath}\", service=\"{args.Service?.ToString() ?? "null"}\", montageID=\"{(args.MontageID != null ? args.MontageID.ToString() : "none")}\", matrixID=\"{args.MatrixID}\", " +
                $"derivationIDs=\"{ (args.DerivationIDs != null ? $"List<long>({args.DerivationIDs.Count})" : "null")}\", " +
                $"intervals=\"{(args.Intervals != null ? $"List<Interval>({args.Intervals.Count})" : "null")}\", " +
                $"conversionMode=\"{args.ConversionMode}\".");

            EstimationResult result = new EstimationResult()
            {
                Successful = false,
                Files = new List<string> { args.FilePath },
                Arguments = args
            };

            try
            {
                MultiExamInfoTrace multiExamInfo = args.Service.GetMultiExamInfoTrace();
                List<MontageLine> derivations = new List<MontageLine>();
                MontageService montageService = args.Service.GetMontageService(args.WindowID);

                if (args.Intervals == null || args.Intervals.Count == 0)
                {
                    args.Intervals = new List<Interval>()
                    {
                        new Interval(multiExamInfo.RecordingBegin, multiExamInfo.RecordingEnd)
                    };
                }

                List<BDFSignal> bdfSignals = new List<BDFSignal>();
                Montage montage = null;
                try
                {
                    if (args.MontageID != null)
                    {
                        montage = montageService.GetMontage(args.MontageID.Value);
                    }

                    SelectSpecificMontageLines(montage, args.DerivationIDs, ref derivations);

                    // The montage branch sets ranges as Create24EdfFile does for 16-bit studies.
                    // Other depths get the fixed limits computed below instead of logic limits
                    // relative to ground.
                    if (args.MontageID != null && montage != null)
                    {
                        foreach (var _mntlin in derivations)
                        {
                            var recorded = _mntlin.ElectrodeInv.Active ? _mntlin.ElectrodeInv : _mntlin.ElectrodeNotInv;
                            BDFSignal _signal = new BDFSignal();

                            CalculateSignalParameters(args.ConversionMode,
                                (double)recorded.PhysicMax,
                                (double)recorded.PhysicMin,
                                recorded.LogicMax,
                                recorded.LogicMin,
                                24,
                                args.CustomRange,
                                out double physicMax,
                                out double physicMin);

                            _signal.PhysicalMaximum = physicMax;
                            _signal.PhysicalMinimum = physicMin;

                            if (multiExamInfo.ResolutionBits == 16)
                            {
                                int _decimalMinimumOffset = 0;
                                int _decimalMaximumOffset = (int)Math.Pow(2, 24) / 2;
                                int _decimalMinimum = (int)Math.Pow(2, 24) - 1;

                                _signal.DigitalMinimum = _decimalMinimumOffset - _decimalMaximumOffset;
                                _signal.DigitalMaximum = _decimalMinimum - _decimalMaximumOffset;
                            }
                            else
                            {
                                // The cast applies to the negated power, so (int)-16777216 / 2 =
                                // −8388608; the maximum is 16777216 / 2 = 8388608.
                                _signal.DigitalMinimum = (int)-Math.Pow(2, 24) / 2;
                                _signal.DigitalMaximum = (int)Math.Pow(2, 24) / 2;
                            }

                            bdfSignals.Add(_signal);
                        }
                    }
                    else
                    {
                        List<Electrode> electrodes = args.Service.ConnectService.GetConnect().ActiveElectrodes;

                        foreach (var electrode in electrodes)
                        {
                            BDFSignal _signal = new BDFSignal();

                            CalculateSignalParameters(args.ConversionMode,
                                (double)electrode.PhysicMax,
                                (double)electrode.PhysicMin,
                                electrode.LogicMax,
                                electrode.LogicMin,
                                24,
                                args.CustomRange,
                                out double physicMax,
                                out double physicMin);

                            _signal.PhysicalMaximum = physicMax;
                            _signal.PhysicalMinimum = physicMin;

                            if (multiExamInfo.ResolutionBits == 16)
                            {
                                int _decimalMinimumOffset = 0;
                                int _decimalMaximumOffset = (int)Math.Pow(2, 24) / 2;
                                int _decimalMinimum = (int)Math.Pow(2, 24) - 1;

                                _signal.DigitalMinimum = _decimalMinimumOffset - _decimalMaximumOffset;
                                _signal.DigitalMaximum = _decimalMinimum - _decimalMaximumOffset;
                            }
                            else
                            {
                                // The electrode branch uses the raw logic limits, as
                                // Create24EdfFile does.
                                _signal.DigitalMinimum = electrode.LogicMin;
                                _signal.DigitalMaximum = electrode.LogicMax;
                            }

                            bdfSignals.Add(_signal);
                        }
                    }

                    result.NumberOfSignals = bdfSignals.Count;
                    result.PhysicalRangeMax = Convert.ToDecimal(bdfSignals[0].PhysicalMaximum * Math.Pow(10, -6));
                    result.PhysicalRangeMin = Convert.ToDecimal(bdfSignals[0].PhysicalMinimum * Math.Pow(10, -6));
                    // With the 16-bit-study limits −8388608 and 8388607 this gives 16777215.
                    result.DigitalRangeMax = Math.Abs(bdfSignals[0].DigitalMinimum) + bdfSignals[0].DigitalMaximum;
                    result.DigitalRangeMin = 0;
                    result.PhysicalResolution = (Math.Abs(result.PhysicalRangeMax) + Math.Abs(result.PhysicalRangeMin))
                        / (Math.Abs(result.DigitalRangeMax) + Math.Abs(result.DigitalRangeMin));
                    result.DigitalResolution = 24;
                    result.NumberOfSections = args.Intervals.Count;

                    foreach (Interval section in args.Intervals)
                    {
                        result.NumberOfSamples += (ulong)args.Service.GetTraceDataService(args.WindowID).GetTotalSamples(
                            section.Start, section.Duration);
                    }

                    // Three bytes per 24-bit sample, header not included. 1,000,000 samples and 20
                    // signals give 60,000,000 bytes.
                    result.FileSize = result.NumberOfSamples * (ulong)result.NumberOfSignals * 3;
                    result.Successful = true;
                }
                catch (Exception ex)
                {
                    throw ex;
                }
            }
            catch (Exception ex)
            {
                log.Error(ex);
                result.Reasoning = ex;
                result.Successful = false;
            }

            log.Trace($"Estimate24EdfFileAsync End");
            return result;
        }

        /// <summary>
        /// Writes the selected montage lines as a fixed-width text table. It opens with a patient
        /// and recording header line, then rows of cutoff frequencies, units and electrode labels.
        /// For each second of each interval it writes one row per sample at the main sampling
        /// frequency, with one 12-character column per line. Data comes unfiltered from the trace
        /// data service one second at a time. EstimateAsciiFile uses the same column widths to
        /// predict the size.
        /// </summary>
        public static ExportResult CreateAsciiFile(AsciiExportArguments args)
        {
            log.Trace($"CreateAsciiFile Begin. " +
                $"filePath = \"{args.FilePath}\", service = \"{args.Service?.ToString() ?? "null"}\", montageID = \"{args.MontageID}\", " +
                $"matrixID = \"{args.MatrixID}\", " +
                $"derivationIDs = \"{(args.DerivationIDs != null ? $"List<long>({args.DerivationIDs.Count})" : "null")}\", " +
                $"intervals = \"{(args.Intervals != null ? $"List<Interval>({args.Intervals.Count})" : "null")}\".");

            ExportResult result = new ExportResult()
            {
                Successful = false,
                Files = new List<string>() { args.FilePath },
                Arguments = args
            };

            try
            {
                List<MontageLine> montageLines = new List<MontageLine>();
                Montage montage = args.Service
                    .GetMontageService(args.WindowID)
                    .GetMontage(args.MontageID);
                MultiExamInfoTrace multiExamInfo = args.Service.GetMultiExamInfoTrace();
                VisitContext visitContext = args.Service.VisitContext;

                // Variables use in the loop to make progress.
                int i = 0;

                if (args.Intervals == null || args.Intervals.Count == 0)
                {
                    args.Intervals = new List<Interval>()
                    {
                        new Interval(multiExamInfo.RecordingBegin, multiExamInfo.RecordingEnd)
                    };
                }

                // The montage check comes after the default interval is set, so a missing montage
                // still leaves args.Intervals filled in.
                if (montage == null)
                {
                    result.Successful = false;
                    result.Reasoning = new Exception(String.Format("Montage {0} not found.", args.MontageID));
                    return result;
                }

                // Passing false keeps lines with zero sampling frequency or with IsNotPresent set,
                // so the table includes every requested line.
                SelectSpecificMontageLines(montage, args.DerivationIDs, ref montageLines, false);

                // FileMode.Create replaces an existing file. The StreamWriter uses its default
                // UTF-8 encoding.
                using (StreamWriter file = new StreamWriter(File.Open(args.FilePath, FileMode.Create)))
                {
                    try
                    {
                        // Header line: last and first name, birth date, and RecordingEnd under
                        // "Date", both dates in the current culture's long date pattern ("D"). It
                        // also gives the montage's notch state and the main sampling frequency.
                        file.WriteLine("{0} {1} {2:D} Notch {3} Sampling Rate {4}Hz Date {5:D}",
                            visitContext.PatientLastName,
                            visitContext.PatientFirstName,
                            visitContext.PatientBirthDate,
                            (montage.IsNotchEnabled) ? "ON" : "OFF",
                            multiExamInfo.MainSamplingFrequency,
                            multiExamInfo.RecordingEnd);
                        // A blank line follows. Each header row then starts with a 16-space column
                        // matching the width of the time stamps below, followed by two spaces and
                        // one right-aligned 10-character value per line.
                        file.WriteLine();
                        file.Write("{0,-16}", "");
                        foreach (var line in montageLines)
                        {
                            // High-pass cutoffs with two decimals in the current culture's number
                            // format. "N2" also adds group separators, for example 1,000.00.
                            file.Write("  {0,10:N2}", line.HighPassCutoffFrequency);
                        }
                        file.WriteLine();
                        file.Write("{0,-16}", "");
                        foreach (var line in montageLines)
                        {
                            file.Write("  {0,10:N2}", line.LowPassCutoffFrequency);
                        }
                        file.WriteLine();
                        file.Write("{0,-16}", "");
                        // Unit row. A unit not listed writes nothing, so the rest of that row sits
                        // 12 characters left of its columns.
                        foreach (var line in montageLines)
                        {
                            switch (line.UnitOfMeasure)
                            {
                                case UnitOfMeasure.Adimensional:
                                    file.Write("  {0,10}", "N/A");
                                    break;
                                case UnitOfMeasure.BeatPerMinute:
                                    file.Write("  {0,10}", "BPM");
                                    break;
                                case UnitOfMeasure.CelsiusDegree:
                                    file.Write("  {0,10}", "C");
                                    break;
                                case UnitOfMeasure.CmH2O:
                                    file.Write("  {0,10}", "cmH20");
                                    break;
                                case UnitOfMeasure.MicroVolt:
                                    file.Write("  {0,10}", "uV");
                                    break;
                                case UnitOfMeasure.MmHg:
                                    file.Write("  {0,10}", "mmHg");
                                    break;
                                case UnitOfMeasure.Percent:
                                    file.Write("  {0,10}", "%");
                                    break;
                                default:
                                    break;
                            }
                        }
                        file.WriteLine();
                        file.WriteLine();
                        // Two label rows, inverting electrode names first and non-inverting names
                        // second, so each column shows its derivation.
                        file.Write("{0,-16}", "");
                        foreach (var line in montageLines)
                        {
                            file.Write("  {0,10}", line.ElectrodeInv.NotInvertingInputLabel);
                        }
                        file.WriteLine();
                        file.Write("{0,-16}", "");
                        foreach (var line in montageLines)
                        {
                            file.Write("  {0,10}", line.ElectrodeNotInv.NotInvertingInputLabel);
                        }
                        file.WriteLine();

                        foreach (Interval section in args.Intervals)
                        {
                            double from = ((double)i / (double)args.Intervals.Count) * 100;
                            double to = (i + 1) * (100d / args.Intervals.Count);

                            // One block per second. As in the EDF exports, a partial final second
                            // still gets a full block.
                            for (DateTime index = section.Start; index < section.End; index += TimeSpan.FromSeconds(1))
                            {
                                // Unfiltered mounted data for this second. Every selected line
                                // must appear in lineDatas, because First throws when a line is
                                // missing.
                                List<LineData> lineDatas = args.Service.GetTraceDataService(args.WindowID)
                                    .GetUnfilteredMountedLineData(montage.ID, args.MatrixID, index, TimeSpan.FromSeconds(1));
                                // Time stamp in 24-hour HH:mm:ss, padded to 16 characters so the
                                // values line up under the header columns.
                                file.Write("{0,-16:HH:mm:ss}", index);

                                // MainSamplingFrequency rows per second. A line sampled more
                                // slowly prints 0 for rows past its own count: at a main rate of
                                // 256 Hz, a 128 Hz line prints 128 values and then 128 zeros. A
                                // faster line prints only its first main-rate values.
                                for (int j = 0; j < multiExamInfo.MainSamplingFrequency; j++)
                                {
                                    foreach (var line in montageLines)
                                    {
                                        LineData lineData = lineDatas.First(l => l.MontageLine.ID == line.ID);

                                        if (j < (int)lineData.MontageLine.SamplingFrequency)
                                            file.Write("  {0,10:N2}", lineData.Data[j]);
                                        else
                                            file.Write("  {0,10:N2}", 0);
                                    }

                                    // Every row except the last of the second ends with a newline
                                    // and a blank 16-character time column. The last row is closed
                                    // by the WriteLine after the loop.
                                    if (j < multiExamInfo.MainSamplingFrequency - 1)
                                    {
                                        file.WriteLine();
                                        file.Write("{0,-16}", "");
                                    }
                                }

                                file.WriteLine();
                                double actualProgress = (double)(index.Ticks - section.Start.Ticks) / (double)section.Duration.Ticks;
                                args.Progress?.Invoke((int)Math.Round((actualProgress *
                                    (to - from)) + from));
                            }
                            // Flushes after each interval, so finished sections reach the file
                            // before the next interval is fetched.
                            file.Flush();
                            i++;
                        }

                        file.Flush();
                        result.Successful = true;
                    }
                    catch (Exception ex)
                    {
                        throw ex;
                    }
                    finally
                    {
                        file.Flush();
                        file.Dispose();
                    }
                }
            }
            catch (Exception ex)
            {
                log.Error(ex);
                result.Reasoning = ex;
                result.Successful = false;
            }

            log.Trace($"CreateAsciiFile End");
            return result;
        }

        /// <summary>
        /// Predicts the ASCII export's byte size from the same fixed column widths as
        /// CreateAsciiFile. The range fields come from the first electrode of the connect
        /// configuration, and sample counts from the trace data service. Nothing is written.
        /// </summary>
        public static EstimationResult EstimateAsciiFile(AsciiExportArguments args)
        {
            log.Trace($"EstimateAsciiFile Begin. " +
                $"filePath = \"{args.FilePath}\", service = \"{args.Service?.ToString() ?? "null"}\", montageID = \"{args.MontageID}\", " +
                $"matrixID = \"{args.MatrixID}\", " +
                $"derivationIDs = \"{(args.DerivationIDs != null ? $"List<long>({args.DerivationIDs.Count})" : "null")}\", " +
                $"intervals = \"{(args.Intervals != null ? $"List<Interval>({args.Intervals.Count})" : "null")}\".");

            EstimationResult result = new EstimationResult()
            {
                Successful = false,
                Files = new List<string>() { args.FilePath },
                Arguments = args
            };

            try
            {
                List<MontageLine> montageLines = new List<MontageLine>();
                Montage montage = args.Service
                    .GetMontageService(args.WindowID)
                    .GetMontage(args.MontageID);
                MultiExamInfoTrace multiExamInfo = args.Service.GetMultiExamInfoTrace();
                VisitContext visitContext = args.Service.VisitContext;

                if (args.Intervals == null || args.Intervals.Count == 0)
                {
                    args.Intervals = new List<Interval>()
                    {
                        new Interval(multiExamInfo.RecordingBegin, multiExamInfo.RecordingEnd)
                    };
                }

                if (montage == null)
                {
                    result.Successful = false;
                    result.Reasoning = new Exception(String.Format("Montage {0} not found.", args.MontageID));
                    return result;
                }

                SelectSpecificMontageLines(montage, args.DerivationIDs, ref montageLines, false);

                // The size is the sum of three parts: the header line, the header rows and the
                // per-second data blocks.
                long _tempFileSize = 0;

                /* Header of ASCII file */
                _tempFileSize += Encoding.ASCII.GetByteCount(String.Format("{0} {1} {2:D} Notch {3} Sampling Rate {4}Hz Date {5:D}",
                    visitContext.PatientLastName,
                    visitContext.PatientFirstName,
                    visitContext.PatientBirthDate,
                    (montage.IsNotchEnabled) ? "ON" : "OFF",
                    multiExamInfo.MainSamplingFrequency,
                    multiExamInfo.RecordingEnd)) + 4;
                // The header line's ASCII byte count plus 4 covers its own line break and the
                // blank line after it, assuming two-character line breaks. Five header rows
                // follow, each 16 + 12·n + 2 bytes (time column, 12 per line, line break), plus 2
                // for the blank row. With 20 lines: (16 + 240 + 2) · 5 + 2 = 1292.
                _tempFileSize += ((16 + (montageLines.Count * 12) + 2) * 5) + 2;
                // Each second writes MainSamplingFrequency rows of the same width. 20 lines at 256
                // Hz give 258 · 256 = 66048 bytes per second.
                long _samplesSizePerSecond = (16 + (12 * montageLines.Count) + 2) * multiExamInfo.MainSamplingFrequency;

                foreach (var section in args.Intervals)
                {
                    // Durations are rounded up to whole seconds by adding the missing fraction:
                    // 10.5 s gives 10.5 + 0.5 = 11, and a whole 10.0 s gives 10 + 1 = 11.
                    double _trimmedExam = section.Duration.TotalSeconds - Math.Truncate(section.Duration.TotalSeconds);
                    _tempFileSize += _samplesSizePerSecond * (long)(section.Duration.TotalSeconds + (1.0 - _trimmedExam));
                }

                // Ranges come from Electrodes[0] of the connect configuration, not from the
                // selected montage lines.
                Connect _connect = args.Service.ConnectService.GetConnect();

                // A LogicMin of 0 is used as is. Otherwise the minimum becomes LogicMin +
                // (LogicGnd − LogicMin), which is LogicGnd, and the maximum 2·LogicMax + LogicGnd.
                // Example: −32768, 32767 and ground 0 give 0 and 65534.
                if (_connect.Electrodes[0].LogicMin == 0)
                {
                    result.DigitalRangeMin = _connect.Electrodes[0].LogicMin;
                    result.DigitalRangeMax = _connect.Electrodes[0].LogicMax;
                }
                else
                {
                    result.DigitalRangeMin = _connect.Electrodes[0].LogicMin + (_connect.Electrodes[0].LogicGnd - _connect.Electrodes[0].LogicMin);
                    result.DigitalRangeMax = _connect.Electrodes[0].LogicMax + ((_connect.Electrodes[0].LogicGnd) +
                        _connect.Electrodes[0].LogicMax);
                }

                foreach (var section in args.Intervals)
                {
                    result.NumberOfSamples += (ulong)args.Service.GetTraceDataService(args.WindowID).GetTotalSamples(
                        section.Start, section.Duration);
                }

                result.FileSize = (ulong)_tempFileSize;
                result.NumberOfSections = args.Intervals.Count;
                result.NumberOfSignals = montageLines.Count;
                // Physical limits in decimal, scaled by 10^-6 as in the other estimates.
                result.PhysicalRangeMax = _connect.Electrodes[0].PhysicMax * 
                    (decimal)Math.Pow(10, -6);
                result.PhysicalRangeMin = _connect.Electrodes[0].PhysicMin * 
                    (decimal)Math.Pow(10, -6);
                // Same span-over-span resolution as the other estimates. A zero digital span
                // throws DivideByZeroException and marks the estimate failed.
                result.PhysicalResolution = (Math.Abs(result.PhysicalRangeMax) + Math.Abs(result.PhysicalRangeMin))
                    / (Math.Abs(result.DigitalRangeMax) + Math.Abs(result.DigitalRangeMin));
                result.DigitalResolution = args.Service.GetMultiExamInfoTrace().ResolutionBits;
                result.Successful = true;
            }
            catch (Exception ex)
            {
                log.Error(ex);
                result.Reasoning = ex;
                result.Successful = false;
            }

            log.Trace($"EstimateAsciiFile End");
            return result;
        }

        /// <summary>
        /// Collects the events that lie strictly inside any requested interval and match the
        /// requested definition IDs. It then sorts them if asked and writes them as text or as a
        /// spreadsheet. The writer's returned path is stored back in args.FilePath and in
        /// result.Files.
        /// </summary>
        public static ExportResult CreateEventFile(EventExportArguments args)
        {
            log.Trace($"CreatEventFile Begin. " +
                $"filePath = \"{args.FilePath}\", service = \"{args.Service?.ToString() ?? "null"}\", type = \"{args.FileType}\", " +
                $"intervals = \"{(args.Intervals != null ? $"List<Interval>({args.Intervals.Count})" : "null")}\", sortmode = \"{(ExportSortModes)args.SortMode}\".");

            ExportResult result = new ExportResult()
            {
                Successful = false,
                Files = new List<string>() { args.FilePath },
                Arguments = args
            };

            try
            {
                // Matches are kept in the order GetAllEvents returns them, which is also the
                // output order when no sort mode applies.
                List<EventMarker> events = new List<EventMarker>();
                MultiExamInfoTrace multiExamInfo = args.Service.GetMultiExamInfoTrace();
                VisitContext visitContext = args.Service.VisitContext;

                if (args.Intervals == null || args.Intervals.Count == 0)
                {
                    args.Intervals = new List<Interval>()
                    {
                        new Interval(multiExamInfo.RecordingBegin, multiExamInfo.RecordingEnd)
                    };
                }

                args.Service.EventService.GetAllEvents().ForEach(e =>
                {
                    // Comparisons are strict: an event that begins exactly at an interval's start
                    // or ends exactly at its end is left out. An event inside two overlapping
                    // intervals is still added only once, because Any stops at the first match.
                    if (args.Intervals.Any(i => e.Begin > i.Start && e.End < i.End))
                    {
                        // Check if we are interested in this event.
                        if (args.DefinitionIDs == null || args.DefinitionIDs.Count == 0 || args.DefinitionIDs.Contains(e.EventDefinition.ID))
                            events.Add(e);
                    }
                });

                // ByDefinition orders by definition name with string.CompareTo, which is
                // culture-sensitive; ByTime orders by Begin. List.Sort is not stable, so events
                // with equal keys may change places. Any other mode keeps the event service's
                // order.
                switch ((ExportSortModes)args.SortMode)
                {
                    case ExportSortModes.ByDefinition:
                        events.Sort((x, y) => x.EventDefinition.Name.CompareTo(y.EventDefinition.Name));
                        break;
                    case ExportSortModes.ByTime:
                        events.Sort((x, y) => x.Begin.CompareTo(y.Begin));
                        break;
                }

                // An unrecognised file type writes nothing, but the result still reports success
                // with the original path.
                switch ((ExportFileTypes)args.FileType)
                {
                    case ExportFileTypes.TxtFile:
                        args.FilePath = CreateTextEventFile(args.FilePath, events);
                        break;
                    case ExportFileTypes.ExcelFile:
                        args.FilePath = CreateExcelEventFile(args.FilePath, events);
                        break;
                    default:
                        break;
                }

                result.Files = new List<string>() { args.FilePath };
                result.Successful = true;
            }
            catch (Exception ex)
            {
                log.Error(ex);
                result.Reasoning = ex;
                result.Successful = false;
            }

            log.Trace($"CreateEventFile End");
            return result;
        }

        /// <summary>
        /// Writes a header and one row per event in 20-character left-aligned columns. Begin and
        /// end use the long time pattern ("T"). The duration is a TimeSpan in general short format
        /// ("g"), so 90 s shows as 0:01:30. Definition name and text follow. Longer values are not
        /// cut and push later columns to the right. FileMode.Create replaces an existing file.
        /// </summary>
        private static string CreateTextEventFile(string filePath, List<EventMarker> events)
        {
            using (StreamWriter file = new StreamWriter(File.Open(filePath, FileMode.Create)))
            {
                try
                {
                    file.WriteLine("{0,-20}{1,-20}{2,-20}{3,-20}{4,-20}", "Start from:", "Time end:", "Duration:", "Definition:", "Comment");

                    foreach (var _event in events)
                    {
                        file.WriteLine("{0,-20:T}{1,-20:T}{2,-20:g}{3,-20}{4,-20}", _event.Begin, _event.End, _event.End - _event.Begin, _event.EventDefinition.Name, _event.Text);
                    }
                }
                catch (Exception ex)
                {
                    throw ex;
                }
                finally
                {
                    file.Flush();
                    file.Dispose();
                }
            }

            return filePath;
        }

        /// <summary>
        /// Builds a one-sheet workbook named "Events" with a header row and one row per event.
        /// Every cell is stored as a string, so dates and durations appear exactly as ToString
        /// gives them in the current culture. Events whose CreatedDate is DateTime.MinValue get
        /// "N/A" in the four audit columns instead of creation and update details.
        /// </summary>
        private static string CreateExcelEventFile(string filePath, List<EventMarker> events)
        {
            using (SpreadsheetDocument document = SpreadsheetDocument.Create(filePath, DocumentFormat.OpenXml.SpreadsheetDocumentType.Workbook))
            {
                try
                {
                    WorkbookPart workbookpart = document.AddWorkbookPart();
                    workbookpart.Workbook = new DocumentFormat.OpenXml.Spreadsheet.Workbook();

                    WorksheetPart worksheetPart = workbookpart.AddNewPart<WorksheetPart>();
                    worksheetPart.Worksheet = new DocumentFormat.OpenXml.Spreadsheet.Worksheet();

                    // Give the worksheet some width
                    Columns columns = new Columns(
                                new Column() { Min = 1, Max = 3, Width = 20, CustomWidth = true },
                                new Column() { Min = 4, Max = 4, Width = 50, CustomWidth = true },
                                new Column() { Min = 5, Max = 5, Width = 100, CustomWidth = true },
                                new Column() { Min = 6, Max = 6, Width = 20, CustomWidth = true },
                                new Column() { Min = 7, Max = 7, Width = 30, CustomWidth = true },
                                new Column() { Min = 8, Max = 8, Width = 20, CustomWidth = true },
                                new Column() { Min = 9, Max = 9, Width = 30, CustomWidth = true }
                                );

                    // The columns must come before SheetData in the worksheet XML, so they are
                    // appended before SheetData is added below. The widths cover columns 1 to 9,
                    // one per header cell.
                    worksheetPart.Worksheet.Append(columns);

                    // The sheet entry links the workbook to the worksheet part through the part's
                    // relationship ID.
                    Sheets sheets = workbookpart.Workbook.AppendChild(new Sheets());
                    Sheet sheet = new Sheet()
                    {
                        Id = workbookpart.GetIdOfPart(worksheetPart),
                        SheetId = 1,
                        Name = "Events"
                    };

                    sheets.Append(sheet);
                    SheetData sheetData = worksheetPart.Worksheet.AppendChild(new SheetData());

                    Row row = new Row(new Cell
                    {
                        CellValue = new CellValue("Begin"),
                        DataType = CellValues.String
                    },
                                        new Cell
                                        {
                                            CellValue = new CellValue("End"),
                                            DataType = CellValues.String
                                        },
                                        new Cell
                                        {
                                            CellValue = new CellValue("Duration"),
                                            DataType = CellValues.String
                                        },
                                        new Cell
                                        {
                                            CellValue = new CellValue("Definition"),
                                            DataType = CellValues.String
                                        },
                                        new Cell
                                        {
                                            CellValue = new CellValue("Text"),
                                            DataType = CellValues.String
                                        },
                                        new Cell
                                        {
                                            CellValue = new CellValue("Created Date"),
                                            DataType = CellValues.String
                                        },
                                        new Cell
                                        {
                                            CellValue = new CellValue("Created By"),
                                            DataType = CellValues.String
                                        },
                                        new Cell
                                        {
                                            CellValue = new CellValue("Updated Date"),
                                            DataType = CellValues.String
                                        },
                                        new Cell
                                        {
                                            CellValue = new CellValue("Updated By"),
                                            DataType = CellValues.String
                                        });
                    sheetData.AppendChild(row);

                    foreach (var _event in events)
                    {
                        if (_event.CreatedDate == DateTime.MinValue)
                        {
                            sheetData.AppendChild(new Row(new Cell
                            {
                                CellValue = new CellValue(_event.Begin.ToString()),
                                DataType = CellValues.String
                            },
                                        new Cell
                                        {
                                            CellValue = new CellValue(_event.End.ToString()),
                                            DataType = CellValues.String
                                        },
                                        new Cell
                                        {
                                            CellValue = new CellValue((_event.End - _event.Begin).ToString()),
                                            DataType = CellValues.String
                                        },
                                        new Cell
                                        {
                                            CellValue = new CellValue(_event.EventDefinition.Name),
                                            DataType = CellValues.String
                                        },
                                        new Cell
                                        {
                                            CellValue = new CellValue(_event.Text),
                                            DataType = CellValues.String
                                        },
                                        new Cell
                                        {
                                            CellValue = new CellValue("N/A"),
                                            DataType = CellValues.String
                                        },
                                        new Cell
                                        {
                                            CellValue = new CellValue("N/A"),
                                            DataType = CellValues.String
                                        },
                                        new Cell
                                        {
                                            CellValue = new CellValue("N/A"),
                                            DataType = CellValues.String
                                        },
                                        new Cell
                                        {
                                            CellValue = new CellValue("N/A"),
                                            DataType = CellValues.String
                                        }));
                        }
                        else
                        {
                            // Otherwise the creation and update dates are written through
                            // ToString, and the creator and updater names as stored.
                            sheetData.AppendChild(new Row(new Cell
                            {
                                CellValue = new CellValue(_event.Begin.ToString()),
                                DataType = CellValues.String
                            },
                                        new Cell
                                        {
                                            CellValue = new CellValue(_event.End.ToString()),
                                            DataType = CellValues.String
                                        },
                                        new Cell
                                        {
                                            CellValue = new CellValue((_event.End - _event.Begin).ToString()),
                                            DataType = CellValues.String
                                        },
                                        new Cell
                                        {
                                            CellValue = new CellValue(_event.EventDefinition.Name),
                                            DataType = CellValues.String
                                        },
                                        new Cell
                                        {
                                            CellValue = new CellValue(_event.Text),
                                            DataType = CellValues.String
                                        },
                                        new Cell
                                        {
                                            CellValue = new CellValue(_event.CreatedDate.ToString()),
                                            DataType = CellValues.String
                                        },
                                        new Cell
                                        {
                                            CellValue = new CellValue(_event.CreatedBy),
                                            DataType = CellValues.String
                                        },
                                        new Cell
                                        {
                                            CellValue = new CellValue(_event.UpdatedDate.ToString()),
                                            DataType = CellValues.String
                                        },
                                        new Cell
                                        {
                                            CellValue = new CellValue(_event.UpdatedBy),
                                            DataType = CellValues.String
                                        }));
                        }
                    }

                    // Saves the worksheet part. Disposing the document at the end of the using
                    // block writes the package to filePath.
                    worksheetPart.Worksheet.Save();
                }
                catch (Exception ex)
                {
                    throw ex;
                }
                finally
                {
                    document.Dispose();
                }
            }

            return filePath;
        }

        /// <summary>
        /// Runs the same interval and definition filter as CreateEventFile and reports the number
        /// of matching events. No size is estimated and no file is written.
        /// </summary>
        public static EstimationResult EstimateEventFile(EventExportArguments args)
        {
            log.Trace($"EstimateEventFile Begin. " +
                $"filePath = \"{args.FilePath}\", service = \"{args.Service?.ToString() ?? "null"}\", type = \"{args.FileType}\", " +
                $"intervals = \"{(args.Intervals != null ? $"List<Interval>({args.Intervals.Count})" : "null")}\", sortmode = \"{(ExportSortModes)args.SortMode}\".");

            EstimationResult result = new EstimationResult()
            {
                Successful = false,
                Files = new List<string>() { args.FilePath },
                Arguments = args
            };

            try
            {
                List<EventMarker> events = new List<EventMarker>();
                MultiExamInfoTrace multiExamInfo = args.Service.GetMultiExamInfoTrace();
                VisitContext visitContext = args.Service.VisitContext;

                if (args.Intervals == null || args.Intervals.Count == 0)
                {
                    args.Intervals = new List<Interval>()
                    {
                        new Interval(multiExamInfo.RecordingBegin, multiExamInfo.RecordingEnd)
                    };
                }

                args.Service.EventService.GetAllEvents().ForEach(e =>
                {
                    if (args.Intervals.Any(i => e.Begin > i.Start && e.End < i.End))
                    {
                        // Check if we are interested in this event.
                        if (args.DefinitionIDs == null || args.DefinitionIDs.Count == 0 || args.DefinitionIDs.Contains(e.EventDefinition.ID))
                            events.Add(e);
                    }
                });

                // Here NumberOfSamples counts events, not signal samples.
                result.NumberOfSamples = (ulong)events.Count;
                result.Successful = true;
            }
            catch (Exception ex)
            {
                log.Error(ex);
                result.Reasoning = ex;
                result.Successful = false;
            }

            log.Trace($"EstimateEventFile End");
            return result;
        }

        /// <summary>
        /// Exports analyser trend and index values for every requested interval, as text or as a
        /// spreadsheet, using the first archived analyser protocol found. With no archived protocol
        /// it throws FileNotFoundException, which the catch turns into a failed result.
        /// </summary>
        public static ExportResult CreateAnalyserFile(AnalyzerExportArguments args)
        {
            log.Trace($"ExportAnalyserFile Begin. " +
                $"filePath = \"{args.FilePath}\", service = \"{args.Service?.ToString() ?? "null"}\", type = \"{args.FileType}\", " +
                $"intervals = \"{(args.Intervals != null ? $"List<Interval>({args.Intervals.Count})" : "null")}\".");

            ExportResult result = new ExportResult()
            {
                Successful = false,
                Files = new List<string>() { args.FilePath },
                Arguments = args
            };

            try
            {
                MultiExamInfoTrace multiExamInfo = args.Service.GetMultiExamInfoTrace();

                // Exam info.
                VisitContext visitInfo = args.Service.VisitContext;

                // Find returns the first protocol whose ArchivedStatusType is Archived, in the
                // order GetAllAnalyserProtocols supplies them.
                AnalyserProtocol _analyserProtocol = args.Service.AnalyserService.GetAllAnalyserProtocols().Find(p => p.ArchivedStatusType ==
                    ArchivedStatusType.Archived);

                if (_analyserProtocol == null)
                {
                    throw new FileNotFoundException("No archived analyser files found.");
                }

                Guid _analyserProtocolID = _analyserProtocol.ID;

                if (args.Intervals == null || args.Intervals.Count == 0)
                {
                    args.Intervals = new List<Interval>()
                    {
                        new Interval(multiExamInfo.RecordingBegin, multiExamInfo.RecordingEnd)
                    };
                }

                // An unknown file type writes nothing but still reports success with the original
                // path, as in CreateEventFile.
                switch ((ExportFileTypes)args.FileType)
                {
                    case ExportFileTypes.TxtFile:
                        args.FilePath = CreateTextExportAnalyserFile(args, _analyserProtocolID);
                        break;
                    case ExportFileTypes.ExcelFile:
                        args.FilePath = CreateExcelExportAnalyserFile(args, _analyserProtocolID);
                        break;
                    default:
                        break;
                }

                result.Files = new List<string>() { args.FilePath };
                result.Successful = true;
            }
            catch (Exception ex)
            {
                log.Error(ex);
                result.Reasoning = ex;
                result.Successful = false;
            }

            log.Trace($"ExportAnalyserFile End");
            return result;
        }

        /// <summary>
        /// Writes a fixed-width table with one 22-character column per trend or index found in the
        /// protocol's cell definitions. Two header rows give the trend type or index name, then the
        /// trend channel alias. Data follows per grand epoch, one row per sample position.
        /// columnOrder is filled while the first header row is written and fixes how each epoch's
        /// data is sorted, so values sit under their headings.
        /// </summary>
        private static string CreateTextExportAnalyserFile(AnalyzerExportArguments args, Guid analyserProtocolID)
        {
            List<AnalyserTrendDefinition> trendDefinitions = args.Service.AnalyserService.GetAllTrendFromProtocolID(analyserProtocolID);
            List<AnalyserIndexDefinition> indexDefinitions = args.Service.AnalyserService.GetAllIndexFromProtocolID(analyserProtocolID);
            AnalyserProtocol analyserProtocol = args.Service.AnalyserService.GetAnalyserProtocolByID(analyserProtocolID);
            List<Guid> columnOrder = new List<Guid>();

            using (StreamWriter file = new StreamWriter(File.Open(args.FilePath, FileMode.Create)))
            {
                try
                {
                    // Variables use in the loop to make progress.
                    int i = 0;

                    file.Write("{0,-16}", "");
                    foreach (var cellDefinition in analyserProtocol.CellDefinitions)
                    {
                        foreach (Guid trendID in cellDefinition.TrendDefinitionIDs)
                        {
                            // Definitions referenced by a cell but missing from the protocol's
                            // lists are skipped and get no column in either header row.
                            int trendIndex = trendDefinitions.FindIndex(t => t.ID == trendID);
                            if (trendIndex >= 0)
                            {
                                file.Write("  {0, 20}", trendDefinitions[trendIndex].TrendType.ToString());
                                columnOrder.Add(trendID);
                            }
                        }

                        foreach (Guid indexID in cellDefinition.IndexDefinitionIDs)
                        {
                            int indexIndex = indexDefinitions.FindIndex(t => t.ID == indexID);
                            if (indexIndex >= 0)
                            {
                                file.Write("  {0, 20}", indexDefinitions[indexIndex].Name);
                                columnOrder.Add(indexID);
                            }
                        }
                    }
                    file.WriteLine();
                    // Second header row: channel alias for trends and blank for indexes, so the
                    // columns keep the same positions as in the first row.
                    file.Write("{0,-16}", "");
                    foreach (var cellDefinition in analyserProtocol.CellDefinitions)
                    {
                        foreach (Guid trendID in cellDefinition.TrendDefinitionIDs)
                        {
                            int trendIndex = trendDefinitions.FindIndex(t => t.ID == trendID);
                            if (trendIndex >= 0)
                                file.Write("  {0, 20}", trendDefinitions[trendIndex].Channel.Alias);
                        }

                        foreach (Guid indexID in cellDefinition.IndexDefinitionIDs)
                        {
                            if (indexDefinitions.FindIndex(t => t.ID == indexID) >= 0)
                                file.Write("  {0, 20}", "");
                        }
                    }
                    file.WriteLine();

                    foreach (Interval section in args.Intervals)
                    {
                        double from = ((double)i / (double)args.Intervals.Count) * 100;
                        double to = (i + 1) * (100d / args.Intervals.Count);

                        // Steps by GrandEpochPeriod. With a zero period, index never advances.
                        for (DateTime index = section.Start; index < section.End; index += analyserProtocol.GrandEpochPeriod)
                        {
                            // Data for one epoch, reordered to columnOrder. Entries with no
                            // matching ID are dropped by Sort.
                            List<AnalyserTrendData> trendDatas = Sort(args.Service.AnalyserService.GetAnalyserData(analyserProtocolID, index, analyserProtocol.GrandEpochPeriod), columnOrder);
                            // Only Values[0] of each entry is written, and maxSamples is its
                            // greatest length. An empty trendDatas makes Max throw
                            // InvalidOperationException, which ends the export as a failure.
                            int maxSamples = trendDatas.Max(s => s.Values[0].Length);
                            file.Write("{0,-16:HH:mm:ss}", index);

                            // One row per sample index. Shorter entries get blank 22-character
                            // cells so later columns stay aligned: lengths 4 and 2 give rows 0–3,
                            // with the second column blank in rows 2 and 3.
                            for (int j = 0; j < maxSamples; j++)
                            {
                                foreach (var trendData in trendDatas)
                                {
                                    if (j < trendData.Values[0].Length)
                                        file.Write("  {0,20:N2}", trendData.Values[0][j]);
                                    else
                                        file.Write("  {0,20}", "");
                                }

                                // A newline and a blank time column between rows, the same layout
                                // as CreateAsciiFile.
                                if (j < maxSamples - 1)
                                {
                                    file.WriteLine();
                                    file.Write("{0,-16}", "");
                                }
                            }

                            file.WriteLine();
                            double actualProgress = (double)(index.Ticks - section.Start.Ticks) / (double)section.Duration.Ticks;
                            args.Progress?.Invoke((int)Math.Round((actualProgress *
                                (to - from)) + from));
                        }
                        file.Flush();
                        i++;
                    }

                    file.Flush();
                }
                catch (Exception ex)
                {
                    throw ex;
                }
                finally
                {
                    file.Flush();
                    file.Close();
                }
            }

            return args.FilePath;
        }

        /// <summary>
        /// Spreadsheet version of the analyser export, on a sheet named "Analyser Data". The header
        /// rows and column order match the text file. Each epoch then gets one row per sample
        /// position; the first cell holds the epoch time on the first row and is empty on the rest.
        /// Values are stored as numeric cells with a six-decimal format. After writing, the package
        /// is validated and each error is logged without failing the export.
        /// </summary>
        private static string CreateExcelExportAnalyserFile(AnalyzerExportArguments args, Guid analyserProtocolID)
        {
            List<AnalyserTrendDefinition> trendDefinitions = args.Service.AnalyserService.GetAllTrendFromProtocolID(analyserProtocolID);
            List<AnalyserIndexDefinition> indexDefinitions = args.Service.AnalyserService.GetAllIndexFromProtocolID(analyserProtocolID);
            AnalyserProtocol analyserProtocol = args.Service.AnalyserService.GetAnalyserProtocolByID(analyserProtocolID);
            List<Guid> columnOrder = new List<Guid>();

            // Variables use in the loop to make progress.
            int i = 0;

            using (SpreadsheetDocument document = SpreadsheetDocument.Create(args.FilePath, DocumentFormat.OpenXml.SpreadsheetDocumentType.Workbook))
            {
                try
                {
                    WorkbookPart workbookpart = document.AddWorkbookPart();
                    workbookpart.Workbook = new DocumentFormat.OpenXml.Spreadsheet.Workbook();

                    WorksheetPart worksheetPart = workbookpart.AddNewPart<WorksheetPart>();
                    worksheetPart.Worksheet = new DocumentFormat.OpenXml.Spreadsheet.Worksheet();

                    // Number style with six decimals for the values.
                    WorkbookStylesPart stylesPart = workbookpart.AddNewPart<WorkbookStylesPart>();
                    // The stylesheet holds one font, fill, border and cell format. Cell format 0
                    // uses custom number format 1000 ("0.000000"), and numeric cells pick it
                    // through StyleIndex 0. Ids below 164 are reserved for built-in formats, so a
                    // custom id must be higher. Each Count is set from the child count after
                    // appending.
                    stylesPart.Stylesheet = new Stylesheet();

                    stylesPart.Stylesheet.NumberingFormats = new NumberingFormats();
                    stylesPart.Stylesheet.NumberingFormats.Append(new NumberingFormat()
                    {
                        NumberFormatId = 1000,
                        FormatCode = "0.000000"
                    });

                    stylesPart.Stylesheet.Fonts = new Fonts();
                    stylesPart.Stylesheet.Fonts.Append(new Font()
                    {
                        FontName = new FontName() { Val = "Calibri" },
                        FontSize = new FontSize() { Val = 11 }
                    });
                    stylesPart.Stylesheet.Fonts.Count = (uint)stylesPart.Stylesheet.Fonts.ChildElements.Count;

                    stylesPart.Stylesheet.Fills = new Fills();
                    stylesPart.Stylesheet.Fills.Append(new Fill()
                    {
                        PatternFill = new PatternFill() { PatternType = PatternValues.None }
                    });
                    stylesPart.Stylesheet.Fills.Count = (uint)stylesPart.Stylesheet.Fills.ChildElements.Count;

                    stylesPart.Stylesheet.Borders = new Borders();
                    stylesPart.Stylesheet.Borders.Append(new Border()
                    {
                        LeftBorder = new LeftBorder(),
                        RightBorder = new RightBorder(),
                        TopBorder = new TopBorder(),
                        BottomBorder = new BottomBorder(),
                        DiagonalBorder = new DiagonalBorder()
                    });
                    stylesPart.Stylesheet.Borders.Count = (uint)stylesPart.Stylesheet.Borders.ChildElements.Count;

                    stylesPart.Stylesheet.CellFormats = new CellFormats();
                    stylesPart.Stylesheet.CellFormats.Append(new CellFormat()
                    {
                        FontId = 0,
                        BorderId = 0,
                        FillId = 0,
                        NumberFormatId = 1000,
                        ApplyNumberFormat = true
                    });
                    stylesPart.Stylesheet.CellFormats.Count = (uint)stylesPart.Stylesheet.CellFormats.ChildElements.Count;

                    stylesPart.Stylesheet.CellStyles = new CellStyles();
                    stylesPart.Stylesheet.CellStyles.Append(new CellStyle()
                    {
                        Name = "Custom",
                        BuiltinId = 0,
                        FormatId = 0
                    });
                    stylesPart.Stylesheet.CellStyles.Count = (uint)stylesPart.Stylesheet.CellStyles.ChildElements.Count;
                    stylesPart.Stylesheet.Save();

                    // Give the worksheet some width
                    Columns columns = new Columns(new Column() { Min = 1, Max = 1, Width = 20, CustomWidth = true });
                    // After the time column, one 20-wide column is added per cell definition. A
                    // cell definition with several trends or indexes still adds only one width
                    // entry, so its extra columns keep the default width.
                    for (uint column = 0; column < analyserProtocol.CellDefinitions.Count; column++)
                    {
                        columns.Append(new Column() { Min = column + 2, Max = column + 2, Width = 20, CustomWidth = true });
                    }

                    worksheetPart.Worksheet.Append(columns);

                    Sheets sheets = workbookpart.Workbook.AppendChild(new Sheets());
                    Sheet sheet = new Sheet()
                    {
                        Id = workbookpart.GetIdOfPart(worksheetPart),
                        SheetId = 1,
                        Name = "Analyser Data"
                    };

                    sheets.Append(sheet);
                    SheetData sheetData = worksheetPart.Worksheet.AppendChild(new SheetData());

                    // Each row begins with an empty string cell that fills the time column.
                    Row row = new Row(new Cell
                    {
                        CellValue = new CellValue(""),
                        DataType = CellValues.String
                    });

                    foreach (var cellDefinition in analyserProtocol.CellDefinitions)
                    {
                        foreach (Guid trendID in cellDefinition.TrendDefinitionIDs)
                        {
                            int trendIndex = trendDefinitions.FindIndex(t => t.ID == trendID);
                            if (trendIndex >= 0)
                            {
                                row.Append(new Cell
                                {
                                    CellValue = new CellValue(trendDefinitions[trendIndex].TrendType.ToString()),
                                    DataType = CellValues.String
                                });
                                columnOrder.Add(trendID);
                            }
                        }

                        foreach (Guid indexID in cellDefinition.IndexDefinitionIDs)
                        {
                            int indexIndex = indexDefinitions.FindIndex(t => t.ID == indexID);
                            if (indexIndex >= 0)
                            {
                                row.Append(new Cell
                                {
                                    CellValue = new CellValue(indexDefinitions[indexIndex].Name),
                                    DataType = CellValues.String
                                });
                                columnOrder.Add(indexID);
                            }
                        }
                    }
                    sheetData.AppendChild(row);

                    row = new Row(new Cell
                    {
                        CellValue = new CellValue(""),
                        DataType = CellValues.String
                    });

                    foreach (var cellDefinition in analyserProtocol.CellDefinitions)
                    {
                        foreach (Guid trendID in cellDefinition.TrendDefinitionIDs)
                        {
                            int trendIndex = trendDefinitions.FindIndex(t => t.ID == trendID);
                            if (trendIndex >= 0)
                            {
                                row.Append(new Cell
                                {
                                    CellValue = new CellValue(trendDefinitions[trendIndex].Channel.Alias),
                                    DataType = CellValues.String
                                });
                            }
                        }

                        foreach (Guid indexID in cellDefinition.IndexDefinitionIDs)
                        {
                            if (indexDefinitions.FindIndex(t => t.ID == indexID) >= 0)
                            {
                                row.Append(new Cell
                                {
                                    CellValue = new CellValue(""),
                                    DataType = CellValues.String
                                });
                            }
                        }
                    }
                    sheetData.AppendChild(row);

                    foreach (Interval section in args.Intervals)
                    {
                        double from = ((double)i / (double)args.Intervals.Count) * 100;
                        double to = (i + 1) * (100d / args.Intervals.Count);

                        for (DateTime index = section.Start; index < section.End; index += analyserProtocol.GrandEpochPeriod)
                        {
                            // The first row of each epoch carries the epoch start as text, from
                            // DateTime.ToString in the current culture.
                            row = new Row(new Cell
                            {
                                CellValue = new CellValue(index.ToString()),
                                DataType = CellValues.String
                            });

                            List<AnalyserTrendData> trendDatas = Sort(args.Service.AnalyserService.GetAnalyserData(analyserProtocolID, index, analyserProtocol.GrandEpochPeriod), columnOrder);
                            int maxSamples = trendDatas.Max(s => s.Values[0].Length);

                            // Each sample index becomes its own row, and after appending a new row
                            // with an empty first cell is started. The row left over after the
                            // last sample is replaced by the next epoch's row and never appended.
                            // If maxSamples is 0, the epoch's time row is not appended either.
                            for (int j = 0; j < maxSamples; j++)
                            {
                                foreach (var trendData in trendDatas)
                                {
                                    if (j < trendData.Values[0].Length)
                                    {
                                        // Values are formatted with the invariant culture, so the
                                        // stored number always uses a period as its decimal
                                        // separator, as spreadsheet XML expects.
                                        row.Append(new Cell
                                        {
                                            DataType = CellValues.Number,
                                            CellValue = new CellValue(trendData.Values[0][j].ToString(CultureInfo.InvariantCulture)),
                                            StyleIndex = 0
                                        });
                                    }
                                    else
                                    {
                                        row.Append(new Cell
                                        {
                                            CellValue = new CellValue(""),
                                            DataType = CellValues.String
                                        });
                                    }
                                }

                                sheetData.AppendChild(row);
                                row = new Row(new Cell
                                {
                                    CellValue = new CellValue(""),
                                    DataType = CellValues.String
                                });
                            }

                            double actualProgress = (double)(index.Ticks - section.Start.Ticks) / (double)section.Duration.Ticks;
                            args.Progress?.Invoke((int)Math.Round((actualProgress *
                                (to - from)) + from));
                        }

                        i++;
                    }

                    // Validation covers the whole package, but errors are only logged, so the file
                    // is returned whatever they report.
                    foreach (ValidationErrorInfo error in new OpenXmlValidator().Validate(document))
                    {
                        log.Error(error.ToString());
                    }

                    // Saves the worksheet. The styles part was saved earlier, and the package is
                    // written when the document is disposed.
                    worksheetPart.Worksheet.Save();
                }
                catch (Exception ex)
                {
                    throw ex;
                }
                finally
                {
                    document.Dispose();
                }
            }

            return args.FilePath;
        }

        /// <summary>
        /// Does no analysis: the result reports success with the target path and leaves every
        /// numeric field at its default.
        /// </summary>
        public static EstimationResult EstimateAnalyserFile(AnalyzerExportArguments args)
        {
            log.Trace($"EstimateAnalyserFile Begin. " +
                $"filePath = \"{args.FilePath}\", service = \"{args.Service?.ToString() ?? "null"}\", type = \"{args.FileType}\", " +
                $"intervals = \"{(args.Intervals != null ? $"List<Interval>({args.Intervals.Count})" : "null")}\".");

            EstimationResult result = new EstimationResult()
            {
                Successful = false,
                Files = new List<string>() { args.FilePath },
                Arguments = args
            };

            try
            {
                result.Successful = true;
            }
            catch (Exception ex)
            {
                log.Error(ex);
                result.Reasoning = ex;
                result.Successful = false;
            }

            log.Trace($"EstimateAnalyserFile End");
            return result;
        }

        /// <summary>
        /// Reorders analyser data to match order. For each ID, the first entry whose index or trend
        /// definition has that ID is appended. Entries matching no ID are dropped, IDs without data
        /// are skipped, and an ID listed twice adds the same entry twice. Example: order [B, A, C]
        /// and input [A, B] give [B, A].
        /// </summary>
        public static List<AnalyserTrendData> Sort(this List<AnalyserTrendData> input, List<Guid> order)
        {
            List<AnalyserTrendData> sorted = new List<AnalyserTrendData>();

            foreach (Guid id in order)
            {
                AnalyserTrendData trendData = input.FirstOrDefault(t =>
                    (t.IndexDefinition != null && t.IndexDefinition.ID == id) ||
                    (t.TrendDefinition != null && t.TrendDefinition.ID == id));

                if (trendData != null)
                    sorted.Add(trendData);
            }

            return sorted;
        }

        /// <summary>
        /// Derives the physical limits written for a signal. MaximumEegRange keeps the electrode's
        /// per-step resolution but stretches it over 2^iRes steps centred on zero. CustomRange
        /// gives ±|iCustomRange|. Every other mode returns the electrode's limits unchanged.
        /// iLogMax, iLogMin and iRes matter only in the first mode, and iCustomRange only in the
        /// second.
        /// </summary>
        private static void CalculateSignalParameters(ExportEdfConversionModes mode, double iPhyMax, double iPhyMin, int iLogMax, int iLogMin, uint iRes, decimal iCustomRange, out double oPhyMax, out double oPhyMin)
        {
            switch (mode)
            {
                case ExportEdfConversionModes.MaximumEegRange:
                    // Example for 16 bits: PhysicMax 3200, PhysicMin −3200, LogicMax 32767 and
                    // LogicMin −32768 give a span of 6400, a logic span of 65536 and a resolution
                    // of 0.09765625, so the output is again ±3200. With iRes 24 the same input
                    // gives 16777216 · 0.09765625 = 1638400, which is ±819200.
                    double physicRange = iPhyMax + Math.Abs(iPhyMin);
                    // Adding 1 counts both end values, since −32768..32767 holds 65536 distinct
                    // steps.
                    int logicRange = iLogMax + Math.Abs(iLogMin) + 1;
                    double resolution = physicRange / logicRange;
                    physicRange = Math.Pow(2, iRes) * resolution;
                    oPhyMin = -(physicRange / 2);
                    oPhyMax = physicRange / 2;
                    break;
                case ExportEdfConversionModes.CustomRange:
                    // The sign of the custom value is ignored: −500 and 500 both give −500..500.
                    oPhyMin = (double)-Math.Abs(iCustomRange);
                    oPhyMax = (double)Math.Abs(iCustomRange);
                    break;
                default:
                    oPhyMin = iPhyMin;
                    oPhyMax = iPhyMax;
                    break;
            }
        }

        /// <summary>
        /// Appends to derivations instead of replacing it, so each caller passes a fresh list. A
        /// null montage leaves the list untouched. Without IDs, every montage line is taken. With
        /// IDs, only lines whose ID is listed are taken, in montage order rather than the order of
        /// derivationIDs, and unknown IDs are ignored. When excludeNotPreset is true, lines with
        /// SamplingFrequency 0 or with IsNotPresent set are dropped as well.
        /// </summary>
        private static void SelectSpecificMontageLines(Montage montage, List<long> derivationIDs, ref List<MontageLine> derivations, bool excludeNotPreset = true)
        {
            if (montage == null)
                return;

            if (derivationIDs == null || derivationIDs.Count == 0)
            {
                derivations.AddRange(montage.MontageLines
                    .Where(m => !excludeNotPreset || (m.SamplingFrequency != 0 && !m.IsNotPresent)));
                return;
            }

            derivations.AddRange(montage.MontageLines
                .Where(m => derivationIDs.Contains(m.ID))
                .Where(m => !excludeNotPreset || (m.SamplingFrequency != 0 && !m.IsNotPresent)));
        }
    }
}
