/*
 * Tests the export writers (EDF+, BDF+, ASCII, event text and Excel, exchange trace files) and the
 * EDFFile, BDFFile and ExchangeFileStream classes they use. Every test instance builds its own
 * exam in a new directory: a two-section trace with two notes, copies of the shipped montage,
 * matrix and event-definition files, and the EventDefinitionSetupService singleton re-initialised
 * from that copy. A read-only EegService then gets montage and trace data services for window 1.
 * Most tests export Both, the first two seconds of each section, and read the output bytes or
 * lines back.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Spreadsheet;
using Xunit;
using Zendeza.Data.Eeg4;
using Zendeza.Domain.ComplexTypes;
using Zendeza.Domain.Core.Common.Types;
using Zendeza.Domain.Entities;
using Zendeza.EegReviewX.Services;
using Zendeza.Infrastructure.EegCommon;
using Zendeza.Infrastructure.EegCommon.Events;
using Zendeza.Services.Common;
using Zendeza.Services.Dto.Types;
using Zendeza.Services.Export;
using Zendeza.Services.Eeg.Event;
using Zendeza.Tests.Data.Eeg;
using Zendeza.Tests.Services.EegReviewX;

namespace Zendeza.Tests.Services
{
    /// <summary>
    /// Tests that reset the static EventDefinitionSetupService share this collection so they do not
    /// run in parallel.
    /// </summary>
    [Collection("EventDefinitionSetupService")]
    public class ExportTests
    {
        private static readonly DateTime Start = TraceFixture.Start;
        private static readonly DateTime Second = TraceFixture.SecondSection;
        private readonly string dir = TraceFixture.NewDir();
        private readonly EegService service;

        /// <summary>
        /// A new list is built on each read, so one test cannot alter another's intervals.
        /// </summary>
        private static List<Interval> Both => new List<Interval> { new Interval(Start, Start.AddSeconds(2)), new Interval(Second, Second.AddSeconds(2)) };

        public ExportTests()
        {
            var eeg = TraceFixture.Create(dir);
            using (var context = new EegFileContext4(eeg, null, FileOpenMode.Edit))
            {
                // "late" is added before "early", so the event exports prove they sort by time,
                // not by insertion order.
                context.EventMarkers.Add(new EventMarker(EventMarkerDefinitionPredefined.DefinitionNote, Second.AddSeconds(1), "late") { EntityStatus = EntityStatus.New });
                context.EventMarkers.Add(new EventMarker(EventMarkerDefinitionPredefined.DefinitionNote, Start.AddSeconds(1), "early") { EntityStatus = EntityStatus.New });
                context.SaveChanges();
            }
            foreach (var name in new[] { EegService.SystemMontagesFileName, EegService.SystemMatrixesFileName, "systemEventDefinitions.xml" })
                File.Copy(Path.Combine(ExamFixture.DefaultSettingsFolder(), name), Path.Combine(dir, name));
            // Clearing the static context first makes Init load this test's copy rather than keep
            // an earlier test's definitions.
            EventDefinitionSetupService.eventDefinitionSettingsContext = null;
            EventDefinitionSetupService.Instance.Init(Path.Combine(dir, "systemEventDefinitions.xml"));
            var visit = new VisitContext
            {
                PatientFirstName = "Mario", PatientLastName = "Rossi", PatientBirthDate = new DateTime(1980, 6, 15), PatientCode1 = "P01", PatientSexMale = true,
                ExamFiles = new List<ExamContext> { new ExamContext { ExamCode = "E1", ExamTechnician = "Tec", ExamHospital = "H", PathFileEeg = eeg, ListPathFileVideo = new List<string>() } }
            };
            service = new EegService(1, visit, FileOpenMode.ReadOnly, dir, BrainQuickType.BrainQuick);
            // Exports that pass WindowID = 1 need window 1's montage and trace data services,
            // which are created here.
            service.CreateMontageAndTraceDataService(1);
        }

        /// <summary>
        /// Exactly one montage with two lines must exist, or Single throws.
        /// </summary>
        private Guid MontageId => service.GetMontageService(1).GetAllMontages().Single(m => m.MontageLines.Count == 2).ID;

        /// <summary>
        /// EDF header fields are fixed-width space-padded ASCII, so a field is read by offset and
        /// length and then trimmed.
        /// </summary>
        private static string Text(byte[] file, int offset, int length) => Encoding.ASCII.GetString(file, offset, length).Trim();

        [Fact]
        public void EdfPlusIsWrittenWithInvariantHeaderAndReadBack()
        {
            var path = Path.Combine(dir, "exam.edf");
            var culture = Thread.CurrentThread.CurrentCulture;
            // The Italian culture writes a comma as decimal separator, so "-100.5" with a dot
            // below shows the header ignores the current culture; finally restores the thread's
            // culture.
            Thread.CurrentThread.CurrentCulture = new CultureInfo("it-IT");
            try
            {
                var args = new EdfExportArguments { FilePath = path, Service = service, WindowID = 1, Intervals = Both, ConversionMode = ExportEdfConversionModes.CustomRange, CustomRange = 100.5m };
                Assert.True(ExportService.Create16EdfFile(args).Successful);
                var estimate = ExportService.Estimate16EdfFile(args);
                var file = File.ReadAllBytes(path);
                // The EDF header states its own length in bytes at offset 184, which gives the
                // start of the data records.
                int header = int.Parse(Text(file, 184, 8));

                Assert.Equal("P01 M 15-JUN-1980 Rossi_Mario", Text(file, 8, 80));
                Assert.StartsWith("Startdate 05-MAR-2024 E1 Tec H", Text(file, 88, 80));
                // Four data records, "EDF+D" because the two sections are not contiguous, and
                // three signals: two EEG and one annotation.
                Assert.Equal(("05.03.24", "10.20.30", "EDF+D", "4", "3"), (Text(file, 168, 8), Text(file, 176, 8), Text(file, 192, 44), Text(file, 236, 8), Text(file, 252, 4)));
                Assert.Equal(new[] { "EEG Fp1", "EEG Fp2", "EDF Annotations" }, Enumerable.Range(0, 3).Select(i => Text(file, 256 + 16 * i, 16)));
                // Per-signal fields are stored field by field across all signals, so with 3
                // signals the physical minimums start at 256 + 104 × 3; the custom range of 100.5
                // gives −100.5.
                Assert.Equal(new[] { "-100.5", "-100.5", "-1" }, Enumerable.Range(0, 3).Select(i => Text(file, 256 + 104 * 3 + 8 * i, 8)));
                Assert.Equal(new[] { "-32768", "-32768", "-32768" }, Enumerable.Range(0, 3).Select(i => Text(file, 256 + 120 * 3 + 8 * i, 8)));
                // Byte 2 × (256 + 3) past the header is sample 3 of the second signal in the first
                // record. A span of 201 (−100.5 to 100.5) is spread over 65536 digital steps, so
                // the value is scaled by 65536 / 201.
                Assert.Equal((short)Math.Round(TraceFixture.Value(1, 3) * 65536 / 201), BitConverter.ToInt16(file, header + 2 * (256 + 3)));
                // The estimate counts only signal data: file length less the header and 120 bytes
                // in each of the 4 records.
                Assert.Equal((ulong)file.Length - (ulong)header - 4 * 120, estimate.FileSize);

                var edf = new EDFFile();
                Assert.True(edf.StartRead(path));
                // Reading back gives the custom minimum, 256 samples per record and the birth date
                // from the patient field.
                Assert.Equal((-100.5, 256u, new DateTime(1980, 6, 15)), (edf.Signals[0].PhysicalMinimum, edf.Signals[0].Samples, edf.PatientID.Birthdate));
                edf.EndRead();
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = culture;
            }
        }

        [Fact]
        public void EdfOfAReferentialMontageTakesTheRangesOfTheRecordedElectrodes()
        {
            var path = Path.Combine(dir, "montage.edf");
            var args = new EdfExportArguments { FilePath = path, Service = service, WindowID = 1, MontageID = MontageId, Intervals = Both };
            Assert.True(ExportService.Create16EdfFile(args).Successful);
            Assert.True(ExportService.Estimate16EdfFile(args).Successful);

            var file = File.ReadAllBytes(path);
            // Physical min and max, then digital min and max, of the first signal: the montage
            // export takes ±3200 and the full 16-bit range.
            Assert.Equal(new[] { "-3200", "3200", "-32768", "32767" }, new[] { 104, 112, 120, 128 }.Select(field => Text(file, 256 + field * 3, 8)));
        }

        [Fact]
        public void BdfPlusStartsWithBiosemiAndHas24BitSamples()
        {
            var path = Path.Combine(dir, "exam.bdf");
            Assert.True(ExportService.Create24EdfFile(new EdfExportArguments { FilePath = path, Service = service, WindowID = 1, Intervals = Both }).Successful);

            var file = File.ReadAllBytes(path);
            // A BDF file opens with byte 0xFF followed by "BIOSEMI" instead of EDF's version
            // field.
            Assert.Equal(new byte[] { 0xFF, (byte)'B', (byte)'I', (byte)'O', (byte)'S', (byte)'E', (byte)'M', (byte)'I' }, file.Take(8));
            int header = int.Parse(Text(file, 184, 8));
            // Samples are 3 bytes, low byte first; they are packed into the top 24 bits and
            // shifted right arithmetically to extend the sign, so bytes 00 00 80 give 0x80000000
            // >> 8 = −8388608.
            int sample = (file[header + 2] << 24 | file[header + 1] << 16 | file[header] << 8) >> 8;
            // The ±3200 range (6400 wide) is spread over 2^24 levels.
            Assert.Equal((int)Math.Round(TraceFixture.Value(0, 0) * (1 << 24) / 6400), sample);
            Assert.True(new BDFFile().StartRead(path));
        }

        [Fact]
        public void BdfAndEdfStartWriteCanBeRetriedAfterItFailed()
        {
            var bdf = new BDFFile { Signals = new List<BDFSignal> { new BDFSignal { Label = "Fp1", Samples = 4 } } };
            var edf = new EDFFile { Signals = new List<EDFSignal> { new EDFSignal { Label = "Fp1", Samples = 4 } } };

            // Without a recording time StartWrite fails; after setting it, the same objects start,
            // write and end, so a failed start leaves them usable.
            Assert.False(bdf.StartWrite(Path.Combine(dir, "retry.bdf")));
            Assert.False(edf.StartWrite(Path.Combine(dir, "retry.edf")));
            bdf.RecordingDateTime = edf.RecordingDateTime = Start;

            Assert.True(bdf.StartWrite(Path.Combine(dir, "retry.bdf")) && bdf.EndWrite());
            Assert.True(edf.StartWrite(Path.Combine(dir, "retry.edf")) && edf.EndWrite());
        }

        [Fact]
        public void BdfAndEdfWriteDataRecordsWritesWholeRecordsWithTheirAnnotation()
        {
            var bdfPath = Path.Combine(dir, "records.bdf");
            var edfPath = Path.Combine(dir, "records.edf");
            var bdf = new BDFFile { RecordingDateTime = Start, Signals = new List<BDFSignal> { new BDFSignal { Label = "Fp1", Samples = 4 } } };
            var edf = new EDFFile { RecordingDateTime = Start, Signals = new List<EDFSignal> { new EDFSignal { Label = "Fp1", Samples = 4 } } };
            Assert.True(bdf.StartWrite(bdfPath) && bdf.StartWriteDataRecords());
            Assert.True(edf.StartWrite(edfPath) && edf.StartWriteDataRecords());

            // a record of a wrong length is refused whole, and the batch reports it
            Assert.False(bdf.WriteDataRecords(new List<List<int[]>> { new List<int[]> { new int[3] }, new List<int[]> { new[] { 1, 2, 3, 4 } } }));
            Assert.False(edf.WriteDataRecords(new List<List<short[]>> { new List<short[]> { new short[3] }, new List<short[]> { new short[] { 1, 2, 3, 4 } } }));
            Assert.True(bdf.WriteDataRecords(new List<List<int[]>> { new List<int[]> { new[] { 5, 6, 7, 8 } } }));
            Assert.True(edf.WriteDataRecords(new List<List<short[]>> { new List<short[]> { new short[] { 5, 6, 7, 8 } } }));
            Assert.True(bdf.EndWriteDataRecords() && bdf.EndWrite() && edf.EndWriteDataRecords() && edf.EndWrite());

            var bdfFile = File.ReadAllBytes(bdfPath);
            var edfFile = File.ReadAllBytes(edfPath);
            // The 768-byte header is 256 + 256 × 2 signals; each of the two records written holds
            // 4 data samples and 60 annotation samples, 3 bytes each in BDF and 2 in EDF.
            Assert.Equal(768 + 2 * (4 * 3 + 60 * 3), bdfFile.Length);
            Assert.Equal(768 + 2 * (4 * 2 + 60 * 2), edfFile.Length);
            // A BDF record is 12 + 180 = 192 bytes, so 768 + 192 + 12 is the annotation of the
            // second record, which starts "+1", one second after the start; in EDF the record is
            // 128 bytes and its data 8.
            Assert.Equal("+1\u0014\u0014", Encoding.ASCII.GetString(bdfFile, 768 + 192 + 12, 4));
            Assert.Equal("+1\u0014\u0014", Encoding.ASCII.GetString(edfFile, 768 + 128 + 8, 4));

            // the files read back, with their default version and the unknown patient fields (X) in the header
            var bdfBack = new BDFFile();
            var edfBack = new EDFFile();
            Assert.True(bdfBack.StartRead(bdfPath) && bdfBack.EndRead());
            Assert.True(edfBack.StartRead(edfPath) && edfBack.EndRead());
            // The unknown birth date reads back as DateTime.MinValue.
            Assert.Equal(DateTime.MinValue, edfBack.PatientID.Birthdate);
        }

        [Fact]
        public void AsciiHasHeaderLabelsAndValues()
        {
            var path = Path.Combine(dir, "exam.txt");
            Assert.True(ExportService.CreateAsciiFile(new AsciiExportArguments { FilePath = path, Service = service, WindowID = 1, MontageID = MontageId, Intervals = Both }).Successful);

            var lines = File.ReadAllLines(path);
            Assert.StartsWith("Rossi Mario", lines[0]);
            Assert.Contains("Sampling Rate 256Hz", lines[0]);
            // the label rows: the lines' inverting electrodes, then their non-inverting ones (the raw lines' empty slot 0)
            Assert.Equal(new[] { "Fp1 Fp2", "" }, lines.Skip(6).Take(2).Select(l => string.Join(" ", l.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries))));
            var first = lines[8].Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            Assert.Equal(Start.ToString("HH:mm:ss"), first[0]);
            // Only magnitudes are compared, to two decimal places.
            Assert.Equal(Math.Abs(TraceFixture.Value(0, 0)), Math.Abs(double.Parse(first[1])), 2);
            // 8 header lines plus one row per sample: 2 intervals × 2 s × 256 Hz = 1024 rows.
            Assert.Equal(8 + 2 * 2 * 256, lines.Length);
        }

        [Fact]
        public void EventsAreExportedToTextAndExcelSortedByTime()
        {
            var txt = Path.Combine(dir, "events.txt");
            var xlsx = Path.Combine(dir, "events.xlsx");
            Assert.True(ExportService.CreateEventFile(new EventExportArguments { FilePath = txt, Service = service, FileType = ExportFileTypes.TxtFile, SortMode = ExportSortModes.ByTime, Intervals = Both }).Successful);
            Assert.True(ExportService.CreateEventFile(new EventExportArguments { FilePath = xlsx, Service = service, FileType = ExportFileTypes.ExcelFile, SortMode = ExportSortModes.ByTime }).Successful);

            // After the header line the note text starts at character 80 of each fixed-width line.
            Assert.Equal(new[] { "early", "late" }, File.ReadAllLines(txt).Skip(1).Select(l => l.Substring(80).Trim()));
            using (var document = SpreadsheetDocument.Open(xlsx, false))
            {
                var rows = document.WorkbookPart.WorksheetParts.Single().Worksheet.Descendants<Row>().Select(r => r.Elements<Cell>().Select(c => c.CellValue.Text).ToList()).ToList();
                // The Excel export is given no intervals yet lists both notes; column 4 is the
                // text, under its header "Text".
                Assert.Equal(new[] { "Text", "early", "late" }, rows.Select(r => r[4]));
            }
            // Both notes fall within Both, so the estimate counts 2 events.
            Assert.Equal(2ul, ExportService.EstimateEventFile(new EventExportArguments { Service = service, Intervals = Both }).NumberOfSamples);
        }

        [Fact]
        public void ExchangeFileSizeOfTenHoursOf64DerivationsDoesNotOverflow()
        {
            // 64 derivations × 9,216,000 samples × 8 bytes is 4,718,592,000 bytes, beyond the
            // 32-bit unsigned range; with the 20613 header bytes the total is 4,718,612,613.
            Assert.Equal(20613UL + 64UL * 256 * 36000 * 8, ExchangeFileStream.EstimateFileSize(64, 256 * 36000));
        }

        [Fact]
        public void ExchangeDataRunsToTheLongestDerivation()
        {
            var file = new ExchangeFileStream(Path.Combine(dir, "data.mxt"));
            file.DerivationNumber = 2;
            // The derivation count is set before ClearData, which prepares storage for that many
            // derivations.
            file.ClearData();
            Assert.True(file.WriteData(new List<double[]> { new[] { 1.0 }, new[] { 2.0, 3.0 } }));
            Assert.True(file.ReadData(out var data, 0, 2));
            file.Dispose();
            // The shorter derivation is padded with 0 up to the longest one's two samples.
            Assert.Equal(new[] { new[] { 1.0, 0 }, new[] { 2.0, 3.0 } }, data);
        }

        [Fact]
        public void ExchangeFilesHaveOneDistinctNamePerInterval()
        {
            var result = ExportService.CreateExchangeTraceFileList(new ExchangeExportArguments { FolderPath = dir, Service = service, WindowID = 1, MontageID = MontageId, Intervals = Both });

            Assert.True(result.Successful);
            // Two intervals give two files with distinct names.
            Assert.Equal(2, result.Files.Distinct().Count());
            // Each file begins with the exchange signature and names the montage line "Fp1 - …".
            Assert.All(result.Files, f => Assert.StartsWith("ZENDEZA_EXCHANGE_TRACE", Encoding.ASCII.GetString(File.ReadAllBytes(f), 0, 22)));
            Assert.All(result.Files, f => Assert.Contains("Fp1 - ", Encoding.ASCII.GetString(File.ReadAllBytes(f))));
            var estimate = ExportService.EstimateExchangeTraceFileList(new ExchangeExportArguments { FolderPath = dir, Service = service, WindowID = 1, MontageID = MontageId, Intervals = Both });
            Assert.True(estimate.Successful);
            // The estimate equals the summed size of the files actually written.
            Assert.Equal((ulong)result.Files.Sum(f => new FileInfo(f).Length), estimate.FileSize);
        }
    }
}
