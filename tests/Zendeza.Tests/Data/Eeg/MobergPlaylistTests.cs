/*
 * Builds a recording folder with a patient.info file and a binary playlist, then checks two
 * things. The EEG context factory must read the playlist's valid records as video segments and
 * open the recording read-only. The multi-exam unit of work must open the same recording as an
 * exam.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Xunit;
using Zendeza.Data.Eeg;
using Zendeza.Data.Exam;
using Zendeza.Domain.ComplexTypes;
using Zendeza.Domain.Core.Common.Types;

namespace Zendeza.Tests.Data.Eeg
{
    public class MobergPlaylistTests
    {
        /// <summary>
        /// Base time, in Unix seconds, for the playlist records.
        /// </summary>
        private const long t0 = 1700000000;

        /// <summary>A patient.info with a playlist.mbg beside it: two video segments and one invalid record.</summary>
        private static string Recording()
        {
            var dir = TraceFixture.NewDir();
            var patientInfo = Path.Combine(dir, "patient.info");
            File.WriteAllText(patientInfo, "patient");
            // After the six-character tag and a uint 2, three records follow, each a uint number
            // and two long Unix-second times; the third record has zero times.
            using (var writer = new BinaryWriter(File.Create(dir + "\\playlist.mbg")))
            {
                writer.Write("MBGPL2".ToCharArray());
                writer.Write(2u);
                foreach (var r in new[] { Tuple.Create(1u, t0, t0 + 60), Tuple.Create(2u, t0 + 60, t0 + 150), Tuple.Create(3u, 0L, 0L) })
                {
                    writer.Write(r.Item1);
                    writer.Write(r.Item2);
                    writer.Write(r.Item3);
                }
            }
            return patientInfo;
        }

        [Fact]
        public void PlaylistIsReadIntoVideoSegments()
        {
            using (var context = EegDataContextFactory.CreateEegDataContext(Recording(), new string[0], FileOpenMode.ReadOnly))
            {
                var videos = context.Videos;
                // Only two of the three records become videos; the one with zero times is left
                // out.
                Assert.Equal(2, videos.Count);
                Assert.Equal(DateTimeOffset.FromUnixTimeSeconds(t0 + 60).LocalDateTime, videos[1].Begin);
                // Record 2 runs from t0 + 60 to t0 + 150, which gives 90 seconds, and its file
                // name pads the number to five digits.
                Assert.Equal(TimeSpan.FromSeconds(90), videos[1].Duration);
                Assert.EndsWith("Segment00002.avi", videos[1].Source.ToString());
                Assert.True(context.IsReadOnly);
            }
        }

        [Fact]
        public void RecordingOpensAsAnExamWithItsVideos()
        {
            var visit = new VisitContext { ExamFiles = new List<ExamContext> { new ExamContext { PathFileEeg = Recording(), ListPathFileVideo = new List<string>() } } };
            var unitOfWork = new MultiExamEegUnitOfWork(visit, FileOpenMode.ReadOnly);
            try
            {
                Assert.Equal(2, unitOfWork.VideoRepository.GetAll().Count);
                Assert.Equal("Moberg CNS", unitOfWork.ConnectRepository.Get().Description);
                // Opening read-only also marks the visit itself read-only.
                Assert.True(visit.IsReadOnly);
            }
            finally { unitOfWork.Dispose(); }
        }
    }
}
