/*
 * Builds a small two-channel type 4 trace file on disk for tests. Create lays out the header and
 * every fixed area back to back. It writes the header, three electrode slots, the connect record
 * and the order bytes through SerializationHelper, then closes the stream and reopens the file
 * with EegFileContext4 to append two sections of samples. Value and Data produce those samples so
 * tests can recompute the exact values they expect to read back. The constants give the rate,
 * section length and conversion step that those tests share.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using Zendeza.Data.Common4.Structures;
using Zendeza.Data.Eeg4;
using Zendeza.Data.Eeg4.Structures;
using Zendeza.Domain.Core.Common.Types;
using Zendeza.Framework.Utility;

namespace Zendeza.Tests.Data.Eeg
{
    /// <summary>
    /// Seeds a type 4 trace with the project's own structures and writers: header, connect (Fp1, Fp2), order,
    /// then two sections of samples appended through EegFileContext4.
    /// </summary>
    internal static class TraceFixture
    {
        public const int Fs = 256;
        public const int Samples = 512;
        /// <summary>
        /// Size of one logic step: the electrodes below span 6400 physical units over logic 0 to
        /// 65535, so one step is 6400 / 65536 = 0.09765625.
        /// </summary>
        public const double Lsb = 6400.0 / 65536;
        public static readonly DateTime Start = new DateTime(2024, 3, 5, 10, 20, 30);
        /// <summary>
        /// Each section holds Samples / Fs = 2 seconds, so a second section starting 60 seconds
        /// after Start leaves a 58-second gap between the two.
        /// </summary>
        public static readonly DateTime SecondSection = Start.AddSeconds(60);

        /// <summary>
        /// Returns a freshly created, uniquely named folder under the temp path, so traces from
        /// different tests never collide.
        /// </summary>
        public static string NewDir()
        {
            var dir = Path.Combine(Path.GetTempPath(), "trc-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            return dir;
        }

        /// <summary>
        /// Every value is a whole multiple of Lsb, so converting to logic units and back is exact.
        /// For channel 1 and i = 3 it is (3 - 50 + 7) * 4 = -160 steps, or -15.625. The pattern
        /// repeats every 100 samples and, for the two channels Data uses, stays between -200 and
        /// 224 steps.
        /// </summary>
        public static double Value(int channel, int i) => ((i % 100) - 50 + channel * 7) * 4 * Lsb;

        /// <summary>
        /// Returns one array per channel (0 and 1), each holding the values for sample indexes from
        /// to from + count - 1. This is the shape AppendDecodedData takes and GetDecodedByInterval
        /// is compared against.
        /// </summary>
        public static List<double[]> Data(int from, int count) =>
            Enumerable.Range(0, 2).Select(c => Enumerable.Range(from, count).Select(i => Value(c, i)).ToArray()).ToList();

        public static string Create(string dir)
        {
            var path = Path.Combine(dir, "eeg_0001.trc");
            // Areas follow the header in this order. Each entry's index is the index of d used for
            // the matching header descriptor below, so inserting or reordering an entry means
            // changing those assignments too. LABCOD is sized for 639 electrode slots plus one
            // connect record.
            var areas = new List<Tuple<string, int>>
            {
                Tuple.Create("ORDER", 512), Tuple.Create("LABCOD", 639 * Marshal.SizeOf<Electrode4>() + Marshal.SizeOf<Connect4>()),
                Tuple.Create("TRONCA", 800), Tuple.Create("NOTE", 1000 * Marshal.SizeOf<Note4>()), Tuple.Create("IMPED_B", 512),
                Tuple.Create("IMPED_E", 512), Tuple.Create("TRIGGER", 8192 * 6), Tuple.Create("FLAG", 800),
                Tuple.Create("EVENT A", 864), Tuple.Create("EVENT B", 864), Tuple.Create("HISTORY", 512 + 30 * Marshal.SizeOf<Montage4>()),
                Tuple.Create("DVIDEO", 1024 * 16), Tuple.Create("AVERAGE", 128), Tuple.Create("MONTAGE", 30 * Marshal.SizeOf<Montage4>()),
                Tuple.Create("BRAINIMG", 204800)
            };
            // The Select advances offset by each area's size, and ToArray runs it immediately.
            // After this line offset is the first byte past the last area, and it becomes
            // DataOffset.
            uint offset = (uint)Marshal.SizeOf<Header4>();
            var d = areas.Select(a => { var r = new Descriptor4(a.Item1, offset, (uint)a.Item2); offset += (uint)a.Item2; return r; }).ToArray();

            var header = new Header4
            {
                FileHeading = "* ZENDEZA  Brain-Quick file *",
                FileVersion = 4,
                AcquisitionDatetime = new DateTime4(5, 3, 124, 10, 20, 30),
                Channels = 2, SampleSizeByte = 2, Multiplexer = 4, SamplingFrequency = Fs,
                DataOffset = offset, DigitalVideoOffset = uint.MaxValue,
                DescOrder = d[0], DescElectrode = d[1], DescReduction = d[2], DescNote = d[3], DescImpedanceBegin = d[4],
                DescImpedanceEnd = d[5], DescTrigger = d[6], DescFlag = d[7], DescEventA = d[8], DescEventB = d[9],
                DescAsRecordedMontages = d[10], DescDigitalVideo = d[11], DescAverageAnalysis = d[12],
                DescArchivedMontages = d[13], DescBrainImage = d[14]
            };
            header.PatientData.FirstName = "Mario";
            header.PatientData.LastName = "Rossi";
            header.PatientData.Day = 15;
            header.PatientData.Month = 6;
            header.PatientData.Year = 1980;

            using (var stream = new SafeStream(path, FileMode.Create, FileAccess.ReadWrite, FileShare.Read))
            {
                // Sizing the stream to DataOffset first reserves every area, including those never
                // written below, before any record goes in.
                stream.SetLength(offset);
                new SerializationHelper<Header4>(stream).SafeWrite(header, 0);
                var electrodes = new SerializationHelper<Electrode4>(stream);
                // slot 0, the not-present electrode, carries the headbox's ranges as in a recording (the export dialogs read them)
                electrodes.SafeWrite(new Electrode4 { LogicMin = 0, LogicGnd = 32768, LogicMax = 65535, PhysicMin = -3200, PhysicMax = 3200 }, d[1].Offset);
                // Slots 1 and 2 carry the two channels; each slot sits at the LABCOD offset plus
                // its index times the electrode record size.
                for (int i = 1; i <= 2; i++)
                {
                    electrodes.SafeWrite(new Electrode4
                    {
                        Active = true, CombinedType = 1, NotInvertingInputLabel = i == 1 ? "Fp1" : "Fp2", InvertingInputLabel = "G2",
                        Description = "EEG", LogicMin = 0, LogicGnd = 32768, LogicMax = 65535, PhysicMin = -3200, PhysicMax = 3200,
                        AcquirePosition = i - 1
                    }, d[1].Offset + i * Marshal.SizeOf<Electrode4>());
                }
                // The connect record goes right after the 639 electrode slots, which is the end of
                // the LABCOD area.
                new SerializationHelper<Connect4>(stream).SafeWrite(new Connect4 { Description = "two channels", ImageFrameRatioX = 1, ImageFrameRatioY = 1 },
                    d[1].Offset + 639 * Marshal.SizeOf<Electrode4>());
                // Only the first four bytes of the 512-byte ORDER area are written here.
                stream.SafeWrite(d[0].Offset, new byte[] { 1, 0, 2, 0 }, 4);
            }

            // The stream above is closed before this context opens the same path, so the header
            // and areas are already on disk when appending starts.
            using (var context = new EegFileContext4(path, null, FileOpenMode.CreateNew))
            {
                // Samples 0-511 go in the first section and 512-1023 in the second, so the sample
                // index keeps counting across the gap and tests can address either section by
                // index.
                context.AppendSection(Start);
                context.AppendDecodedData(Data(0, Samples));
                context.AppendSection(SecondSection);
                context.AppendDecodedData(Data(Samples, Samples));
                context.SaveChanges();
            }
            return path;
        }
    }
}
