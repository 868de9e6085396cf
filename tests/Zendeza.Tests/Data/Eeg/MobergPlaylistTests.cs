using System;
using System.IO;
using System.Linq;
using Xunit;
using Zendeza.Data.Eeg;
using Zendeza.Domain.Core.Common.Types;

namespace Zendeza.Tests.Data.Eeg
{
    public class MobergPlaylistTests
    {
        [Fact]
        public void PlaylistIsReadIntoVideoSegments()
        {
            var dir = TraceFixture.NewDir();
            var patientInfo = Path.Combine(dir, "patient.info");
            File.WriteAllText(patientInfo, "patient");
            long t0 = 1700000000;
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

            using (var context = EegDataContextFactory.CreateEegDataContext(patientInfo, new string[0], FileOpenMode.ReadOnly))
            {
                var videos = context.Videos;
                Assert.Equal(2, videos.Count);
                Assert.Equal(DateTimeOffset.FromUnixTimeSeconds(t0 + 60).LocalDateTime, videos[1].Begin);
                Assert.Equal(TimeSpan.FromSeconds(90), videos[1].Duration);
                Assert.EndsWith("Segment00002.avi", videos[1].Source.ToString());
                Assert.True(context.IsReadOnly);
            }
        }
    }
}
