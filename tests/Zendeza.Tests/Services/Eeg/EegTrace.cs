/*
 * Builds a two-channel type 4 trace file on disk for service tests and opens it as an exam. Create
 * writes the header, the area descriptors, two electrode records and the connect record through a
 * raw stream. It closes that stream and only then opens EegFileContext4 on the file to append a
 * section and the decoded samples. Open wraps the file in a visit with one exam and no video
 * files.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using Zendeza.Data.Common4.Structures;
using Zendeza.Data.Eeg4;
using Zendeza.Data.Eeg4.Structures;
using Zendeza.Data.Exam;
using Zendeza.Domain.ComplexTypes;
using Zendeza.Domain.Core.Common.Types;
using Zendeza.Framework.Utility;

namespace Zendeza.Tests.Services
{
    /// <summary>
    /// A type 4 trace with Fp1 (ID 1) and Fp2 (ID 2) at 256 Hz in one section, made with the project's own
    /// structures and writers (header areas, connect, then samples appended through EegFileContext4).
    /// </summary>
    internal static class EegTrace
    {
        /// <summary>
        /// Sample rate written into the header; callers size their sample arrays with it.
        /// </summary>
        public const int Fs = 256;
        /// <summary>
        /// Start of the single section; the header acquisition time encodes the same moment.
        /// </summary>
        public static readonly DateTime Start = new DateTime(2024, 3, 5, 10, 20, 30);

        /// <summary>
        /// A fresh temp directory per call, so tests don't share files.
        /// </summary>
        public static string NewDir() => Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "svc" + Guid.NewGuid().ToString("N"))).FullName;

        public static double[] Sine(double hz, int n) => Enumerable.Range(0, n).Select(i => 100 * Math.Sin(2 * Math.PI * hz * i / Fs)).ToArray();

        public static string Create(string dir, double[] fp1, double[] fp2)
        {
            // The file layer needs a UserManagerService in the static container. One with logon
            // disabled is registered only when none is there yet, so repeated calls don't register
            // it twice.
            if (!IocServiceContainer.HasService<UserManagerService>())
                IocServiceContainer.RegisterService(UserManagerService.DisableLogon());
            var path = Path.Combine(dir, "eeg_0001.trc");
            // Header areas in file order with their byte sizes; LABCOD holds 639 electrode slots
            // followed by the connect record.
            var areas = new (string, int)[]
            {
                ("ORDER", 512), ("LABCOD", 639 * Marshal.SizeOf<Electrode4>() + Marshal.SizeOf<Connect4>()), ("TRONCA", 800),
                ("NOTE", 1000 * Marshal.SizeOf<Note4>()), ("IMPED_B", 512), ("IMPED_E", 512), ("TRIGGER", 8192 * 6), ("FLAG", 800),
                ("EVENT A", 864), ("EVENT B", 864), ("HISTORY", 512 + 30 * Marshal.SizeOf<Montage4>()), ("DVIDEO", 1024 * 16),
                ("AVERAGE", 128), ("MONTAGE", 30 * Marshal.SizeOf<Montage4>()), ("BRAINIMG", 204800)
            };
            // Areas start right after the header and follow one another: each descriptor's offset
            // is the previous offset plus the previous size. The final offset becomes DataOffset,
            // where samples begin.
            uint offset = (uint)Marshal.SizeOf<Header4>();
            var d = areas.Select(a => { var r = new Descriptor4(a.Item1, offset, (uint)a.Item2); offset += (uint)a.Item2; return r; }).ToArray();
            // Multiplexer 4 equals Channels times SampleSizeByte, 2 * 2.
            var header = new Header4
            {
                FileHeading = "* ZENDEZA  Brain-Quick file *", FileVersion = 4, AcquisitionDatetime = new DateTime4(5, 3, 124, 10, 20, 30),
                Channels = 2, SampleSizeByte = 2, Multiplexer = 4, SamplingFrequency = Fs, DataOffset = offset, DigitalVideoOffset = uint.MaxValue,
                DescOrder = d[0], DescElectrode = d[1], DescReduction = d[2], DescNote = d[3], DescImpedanceBegin = d[4], DescImpedanceEnd = d[5],
                DescTrigger = d[6], DescFlag = d[7], DescEventA = d[8], DescEventB = d[9], DescAsRecordedMontages = d[10],
                DescDigitalVideo = d[11], DescAverageAnalysis = d[12], DescArchivedMontages = d[13], DescBrainImage = d[14]
            };
            header.PatientData.Day = 15;
            header.PatientData.Month = 6;
            header.PatientData.Year = 1980;
            using (var stream = new SafeStream(path, FileMode.Create, FileAccess.ReadWrite, FileShare.Read))
            {
                // Pre-sizes the file to the end of the last area, so every write below lands
                // inside it.
                stream.SetLength(offset);
                new SerializationHelper<Header4>(stream).SafeWrite(header, 0);
                var electrodes = new SerializationHelper<Electrode4>(stream);
                // Electrode records go into LABCOD slots 1 and 2, leaving slot 0 unused; their
                // acquisition positions are 0 and 1.
                for (int i = 1; i <= 2; i++)
                    electrodes.SafeWrite(new Electrode4
                    {
                        Active = true, CombinedType = 1, NotInvertingInputLabel = i == 1 ? "Fp1" : "Fp2", InvertingInputLabel = "G2", Description = "EEG",
                        LogicMin = 0, LogicGnd = 32768, LogicMax = 65535, PhysicMin = -3200, PhysicMax = 3200, AcquirePosition = i - 1
                    }, d[1].Offset + i * Marshal.SizeOf<Electrode4>());
                // The connect record sits after the 639 electrode slots, matching the LABCOD size
                // above.
                new SerializationHelper<Connect4>(stream).SafeWrite(new Connect4 { Description = "two channels", ImageFrameRatioX = 1, ImageFrameRatioY = 1 },
                    d[1].Offset + 639 * Marshal.SizeOf<Electrode4>());
                stream.SafeWrite(d[0].Offset, new byte[] { 1, 0, 2, 0 }, 4);
            }
            // Opened only after the raw stream is disposed, so the header written above is read
            // from disk.
            using (var context = new EegFileContext4(path, null, FileOpenMode.CreateNew))
            {
                // One section starting at Start, then both sample arrays appended to it;
                // SaveChanges commits the two.
                context.AppendSection(Start);
                context.AppendDecodedData(new List<double[]> { fp1, fp2 });
                context.SaveChanges();
            }
            return path;
        }

        /// <summary>
        /// Visit with a single exam that points at the trace and has no video files, opened in the
        /// given mode.
        /// </summary>
        public static MultiExamEegUnitOfWork Open(string path, FileOpenMode mode) =>
            new MultiExamEegUnitOfWork(new VisitContext { ExamFiles = new List<ExamContext> { new ExamContext { PathFileEeg = path, ListPathFileVideo = new List<string>() } } }, mode);
    }
}
