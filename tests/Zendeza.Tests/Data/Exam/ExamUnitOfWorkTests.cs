/*
 * Exercises MultiExamEegUnitOfWork on traces built by TraceFixture. One test joins two trace files
 * into one visit and reads a window that straddles the file boundary, both as decoded values and
 * as raw logic values. Another saves, renames and removes an archived montage inside a trace
 * across separate units of work. The third zeroes the channel count in a trace header and then
 * updates the event context. Visit and Use keep the set-up of each step to one line.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Xunit;
using Zendeza.Data.Eeg4;
using Zendeza.Data.Eeg4.Structures;
using Zendeza.Data.Exam;
using Zendeza.Domain.ComplexTypes;
using Zendeza.Domain.Core.Common.Types;
using Zendeza.Domain.Entities;
using Zendeza.Framework.Utility;
using Zendeza.Tests.Data.Eeg;

namespace Zendeza.Tests.Data.Exam
{
    public class ExamUnitOfWorkTests
    {
        /// <summary>
        /// Each path becomes one exam with no video files, in the order given.
        /// </summary>
        private static VisitContext Visit(params string[] traces) =>
            new VisitContext { ExamFiles = traces.Select(t => new ExamContext { PathFileEeg = t, ListPathFileVideo = new List<string>() }).ToList() };

        /// <summary>
        /// Disposes the unit of work even when the job throws, and returns the job's result so it
        /// can be checked after disposal.
        /// </summary>
        private static T Use<T>(VisitContext visit, FileOpenMode mode, Func<MultiExamEegUnitOfWork, T> job)
        {
            var unitOfWork = new MultiExamEegUnitOfWork(visit, mode);
            try { return job(unitOfWork); }
            finally { unitOfWork.Dispose(); }
        }

        [Fact]
        public void ExamOfTwoTracesReadsOneWindowAcrossBoth()
        {
            var dir = TraceFixture.NewDir();
            var first = TraceFixture.Create(dir);
            var second = Path.Combine(dir, "eeg_0002.trc");
            // The derived file's section starts 2 seconds after the first file's second section
            // begins, exactly where that 2-second section ends.
            var join = TraceFixture.SecondSection.AddSeconds(2);
            using (var source = new EegFileContext4(first))
            using (var derived = source.CreateDuplicatedHeader(second))
            {
                derived.AppendSection(join);
                derived.AppendDecodedData(TraceFixture.Data(1000, 512));
                derived.SaveChanges();
            }

            Use(Visit(first, second), FileOpenMode.ReadOnly, unitOfWork =>
            {
                // Two sections come from the first file and one from the second.
                Assert.Equal(3, unitOfWork.SectionRepository.GetAll().Count);
                // The window runs from join - 1 s to join + 1 s. At 256 Hz its first half is the
                // last 256 samples of the second section (indexes 768-1023) and its second half is
                // the first 256 of the derived section (indexes 1000-1255). Each channel expects
                // the two runs concatenated.
                var expected = TraceFixture.Data(768, 256).Zip(TraceFixture.Data(1000, 256), (a, b) => a.Concat(b).ToArray()).ToList();
                Assert.Equal(expected, unitOfWork.RawDataRepository.GetDecodedByInterval(join.AddSeconds(-1), TimeSpan.FromSeconds(2)));
                var raw = unitOfWork.RawDataRepository.GetByInterval(join.AddSeconds(-1), TimeSpan.FromSeconds(2));
                // Raw values are logic units around a ground of 32768. v / Lsb recovers Value's
                // integer step count, so -160 steps becomes 32608.
                Assert.Equal(expected.Select(c => c.Select(v => 32768 + (int)Math.Round(v / TraceFixture.Lsb)).ToArray()), raw);
                return 0;
            });
        }

        [Fact]
        public void ArchivedMontageIsSavedUpdatedAndRemovedInTheTrace()
        {
            // The trace is created once and reopened by each Use below, so every step sees only
            // what the previous Commit wrote.
            var visit = Visit(TraceFixture.Create(TraceFixture.NewDir()));
            var montage = new Zendeza.Domain.Entities.Montage { Name = "Bipolar", BaseTime = new BaseTime(TimeSpan.FromSeconds(10)), MasterGain = 70m };
            montage.MontageLines.Add(new MontageLine { InvNotInvElectrodeIDs = Tuple.Create(2L, 1L), Gain = 50m, HighPassCutoffFrequency = 0.5m, LowPassCutoffFrequency = 30m });
            Use(visit, FileOpenMode.Edit, u => { u.ArchivedMontageRepository.Add(montage); u.Commit(); return 0; });

            Use(visit, FileOpenMode.Edit, u =>
            {
                var loaded = u.ArchivedMontageRepository.GetAll().Single();
                var line = loaded.MontageLines.Single();
                Assert.Equal(("Bipolar", 70m, 2L, 1L, 50m, 0.5m, 30m), (loaded.Name, loaded.MasterGain, line.InvNotInvElectrodeIDs.Item1, line.InvNotInvElectrodeIDs.Item2, line.Gain, line.HighPassCutoffFrequency, line.LowPassCutoffFrequency));
                loaded.Name = "Transverse";
                u.ArchivedMontageRepository.Update(loaded);
                u.Commit();
                return 0;
            });

            Use(visit, FileOpenMode.Edit, u =>
            {
                var loaded = u.ArchivedMontageRepository.GetAll().Single();
                Assert.Equal("Transverse", loaded.Name);
                u.ArchivedMontageRepository.Remove(loaded);
                u.Commit();
                return 0;
            });

            // Use returns the collection here, and it is checked after the unit of work has been
            // disposed.
            Assert.Empty(Use(visit, FileOpenMode.ReadOnly, u => u.ArchivedMontageRepository.GetAll()));
        }

        [Fact]
        public void TraceWithoutChannelsStillTakesTheSavedEventFile()
        {
            var path = TraceFixture.Create(TraceFixture.NewDir());
            // Rewrites only the Channels field of the header at offset 0, leaving the areas and
            // samples as the fixture wrote them.
            using (var stream = new SafeStream(path, FileMode.Open, FileAccess.ReadWrite, FileShare.Read))
            {
                var helper = new SerializationHelper<Header4>(stream);
                var header = helper.SafeRead(0);
                header.Channels = 0;
                helper.SafeWrite(header, 0);
            }
            var visit = Visit(path);
            // No assertion follows: the test passes as long as opening the zero-channel trace and
            // calling UpdateEventContext complete without throwing.
            Use(visit, FileOpenMode.ReadOnly, u =>
            {
                var exam = visit.ExamFiles[0];
                u.UpdateEventContext(exam, Path.ChangeExtension(path, ".evt"), exam.PathFileEvents);
                return 0;
            });
        }
    }
}
