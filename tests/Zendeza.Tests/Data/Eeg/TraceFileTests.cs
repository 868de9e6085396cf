/*
 * Exercises the format-4 trace file end to end on files built by TraceFixture. It covers header
 * fields, the viewer-export checksum, and the section, video and as-recorded montage tables. It
 * also covers markers, archived montages, the brain image, electrode flags, video numbers and the
 * edit lock, all written back through MultiEegContext or EegFileContext4. Most tests open one file
 * several times in turn, writing in one open and checking in the next. Several tests patch header
 * tables directly through SafeStream at offsets read from Header4.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using Xunit;
using Zendeza.Data.Common4.Helpers;
using Zendeza.Data.Common4.Structures;
using Zendeza.Data.Eeg;
using Zendeza.Data.Eeg.Helpers;
using Zendeza.Data.Eeg.Repositories;
using Zendeza.Data.Eeg4;
using Zendeza.Data.Eeg4.Structures;
using Zendeza.Domain.ComplexTypes;
using Zendeza.Domain.Core.Common.Types;
using Zendeza.Domain.Entities;
using Zendeza.Domain.Types;
using Zendeza.Framework.Utility;
using Zendeza.Infrastructure.EegCommon.Events;

namespace Zendeza.Tests.Data.Eeg
{
    public class TraceFileTests
    {
        /// <summary>
        /// Opens a MultiEegContext on one trace, in Edit mode by default, and disposes it in
        /// finally so the file is released even when an assertion fails; the next With on the same
        /// path needs that, since an Edit open locks the file.
        /// </summary>
        private static void With(string path, Action<MultiEegContext> act, FileOpenMode mode = FileOpenMode.Edit, string[] videos = null)
        {
            var context = new MultiEegContext(new[] { path }, videos ?? new string[0], mode);
            try { act(context); }
            finally { context.Dispose(); }
        }

        /// <summary>
        /// Reads the Header4 structure from offset 0, sharing read and write access so another open
        /// handle does not block it.
        /// </summary>
        private static Header4 ReadHeader(string path)
        {
            using (var stream = new SafeStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                return new SerializationHelper<Header4>(stream).SafeRead(0);
        }

        /// <summary>
        /// Overwrites the 2-byte ViewerCode field in place; Marshal.OffsetOf gives its file offset
        /// because the header starts at byte 0.
        /// </summary>
        private static void WriteViewerCode(string path, ushort code)
        {
            using (var stream = new SafeStream(path, FileMode.Open, FileAccess.ReadWrite, FileShare.Read))
                stream.SafeWrite((long)Marshal.OffsetOf<Header4>("ViewerCode"), BitConverter.GetBytes(code), 2);
        }

        [Fact]
        public void HeaderGivesTypePatientAndRecordingDate()
        {
            var path = TraceFixture.Create(TraceFixture.NewDir());

            var header = new EegHeader(path);

            // The header object and the static helper must report the same file type.
            Assert.Equal((EegFileType)4, header.EegFileType);
            Assert.Equal((EegFileType)4, EegHeaderHelper.GetZendezaFileType(path));
            Assert.True(EegHeader.IsEeg4(path) && EegHeader.IsZendezaFile(path));
            Assert.Equal(TraceFixture.Start, header.RecordingDate);
            Assert.Equal("Rossi", header.PatientData.LastName);
            Assert.Equal(new DateTime(1980, 6, 15), header.PatientData.BirthDate);
        }

        [Fact]
        public void ViewerExportWritesChecksumThatUnlocksOnlyMatchingCode()
        {
            var dir = TraceFixture.NewDir();
            var header = new EegHeader(TraceFixture.Create(dir));
            // The name is built from the first three letters of the last name and then of the
            // first name, then the birth date as day, month and year, then the recording start,
            // ending in .vwr.
            var name = header.ExportViewerFileName("Mario", "Rossi");
            Assert.Equal("RosMar15061980-05032024102030.vwr", name);
            var export = Path.Combine(dir, name);
            header.CreateExportViewerFile(export, true);

            new EegHeader(export).WriteExportViewerChecksum();

            // The checksum is the sum of the character codes of those six letters plus the birth
            // day, month and two-digit year: 15 + 6 + 80.
            int expected = 'R' + 'o' + 's' + 'M' + 'a' + 'r' + 15 + 6 + 80;
            Assert.Equal(expected, ReadHeader(export).PatientData.ViewerChecksum);
            // A ViewerCode with bit 0x8000 set and the checksum in the low bits lets the export
            // open; a code one higher makes the constructor throw InvalidDataException.
            WriteViewerCode(export, (ushort)(0x8000 | expected));
            Assert.Equal("Mario", new EegHeader(export).PatientData.FirstName);
            WriteViewerCode(export, (ushort)(expected + 1));
            Assert.Throws<InvalidDataException>(() => new EegHeader(export));
        }

        [Fact]
        public void ReadsSectionsConnectVideosAndAsRecordedMontages()
        {
            var dir = TraceFixture.NewDir();
            var path = TraceFixture.Create(dir);
            var header = ReadHeader(path);
            var montage = new Montage { Name = "Longitudinal", BaseTime = new BaseTime(TimeSpan.FromSeconds(15)), MasterGain = 70 };
            montage.MontageLines.Add(new MontageLine { InvNotInvElectrodeIDs = Tuple.Create(2L, 1L), Gain = 70 });
            using (var stream = new SafeStream(path, FileMode.Open, FileAccess.ReadWrite, FileShare.Read))
            {
                // In the video table, 1000 and 5000 come back as a begin one second after the
                // start and a five-second duration, and 3 ties the entry to video_3.avi; only one
                // video is read from the four ints.
                stream.SafeWrite(header.DescDigitalVideo.Offset, new[] { 1000, 5000, 3, 0 }.SelectMany(BitConverter.GetBytes).ToArray(), 16);
                // In the montage start table, 0 and 600 give the two montages' starting points,
                // and the uint.MaxValue entry yields no third montage; the encoded Montage4
                // records follow 512 bytes later, back to back.
                stream.SafeWrite(header.DescAsRecordedMontages.Offset, new[] { 0u, 600u, uint.MaxValue }.SelectMany(BitConverter.GetBytes).ToArray(), 12);
                var helper = new SerializationHelper<Montage4>(stream);
                helper.SafeWrite(Montage4Helper.EncodeMontage(montage), header.DescAsRecordedMontages.Offset + 512);
                // The same montage is encoded again with only its name changed.
                montage.Name = "Transverse";
                helper.SafeWrite(Montage4Helper.EncodeMontage(montage), header.DescAsRecordedMontages.Offset + 512 + Marshal.SizeOf<Montage4>());
            }
            var video = Path.Combine(dir, "video_3.avi");

            With(path, context =>
            {
                Assert.Equal(new[] { TraceFixture.Start, TraceFixture.SecondSection }, context.Sections.Select(s => s.StartTime));
                Assert.Equal(TraceFixture.SecondSection.AddSeconds(2), context.RecordingEnd);
                Assert.Equal(new[] { "Fp1", "Fp2" }, context.Connect.ActiveElectrodes.Select(e => e.NotInvertingInputLabel));
                Assert.Equal("two channels", context.Connect.Description);
                var v = context.Videos.Single();
                Assert.Equal(TraceFixture.Start.AddSeconds(1), v.Begin);
                Assert.Equal(TimeSpan.FromSeconds(5), v.Duration);
                Assert.Equal(new Uri(video), v.Source);
                var asRecorded = context.AsRecordedMontages;
                Assert.Equal(new[] { "Longitudinal", "Transverse" }, asRecorded.Select(m => m.Name));
                // Offset 600 lands 88 samples after the second section's start, converted to ticks
                // with the fixture's sampling rate.
                Assert.Equal(TraceFixture.SecondSection.AddTicks(88 * TimeSpan.TicksPerSecond / TraceFixture.Fs), asRecorded[1].StartingTime);
                Assert.Equal(Tuple.Create(2L, 1L), asRecorded[0].MontageLines.Single().InvNotInvElectrodeIDs);
                Assert.Equal(TimeSpan.FromSeconds(15), asRecorded[0].BaseTime.TimeInterval);
            }, FileOpenMode.ReadOnly, new[] { video });
        }

        [Fact]
        public void InternalMarkersAddedMovedAndDeletedAreSeenAfterReopening()
        {
            var path = TraceFixture.Create(TraceFixture.NewDir());
            With(path, context =>
            {
                var repository = new InternalEventRepository(context);
                // One note goes in the first section and one red-flag pair in the second; both are
                // saved before the reopen that moves and deletes them.
                repository.Add(new EventMarker(EventMarkerDefinitionPredefined.DefinitionNote, TraceFixture.Start.AddSeconds(1), "first"));
                repository.Add(new EventMarker(EventMarkerDefinitionPredefined.DefinitionRedFlagPair, TraceFixture.SecondSection.AddSeconds(0.5), TraceFixture.SecondSection.AddSeconds(1)));
                context.SaveChanges();
            });
            With(path, context =>
            {
                var repository = new InternalEventRepository(context);
                Assert.Equal(2, repository.GetAll().Count);
                var note = repository.GetAll().Single(e => e.Text == "first");
                Assert.Equal(TraceFixture.Start.AddSeconds(1), note.Begin);
                // Moving the note into the second section through Update and removing the pair
                // must both hold after the next reopen.
                note.Begin = TraceFixture.SecondSection.AddSeconds(1.5);
                repository.Update(note);
                repository.Remove(repository.GetAll().Single(e => e.EventDefinition.ID == EventMarkerDefinitionPredefined.DefinitionRedFlagPair.ID));
                context.SaveChanges();
            });
            With(path, context =>
            {
                var marker = context.EventMarkers.Single();
                Assert.Equal("first", marker.Text);
                Assert.Equal(TraceFixture.SecondSection.AddSeconds(1.5), marker.Begin);
            });
        }

        [Fact]
        public void ArchivedMontagesAreSavedModifiedAndDeleted()
        {
            var path = TraceFixture.Create(TraceFixture.NewDir());
            With(path, context =>
            {
                var repository = new ArchivedMontageRepository(context);
                foreach (var name in new[] { "Banana", "Cross" })
                {
                    // OrderNumber takes the count before each add, which gives 0 and 1.
                    var montage = new Montage { Name = name, BaseTime = new BaseTime(TimeSpan.FromSeconds(20)), MasterGain = 50, OrderNumber = repository.GetAll().Count };
                    montage.MontageLines.Add(new MontageLine { InvNotInvElectrodeIDs = Tuple.Create(1L, 2L), Gain = 50 });
                    repository.Add(montage);
                }
                context.SaveChanges();
            });
            With(path, context =>
            {
                var repository = new ArchivedMontageRepository(context);
                Assert.Equal(new[] { "Banana", "Cross" }, repository.GetAll().Select(m => m.Name));
                // Index 1 is Cross, so only Banana remains to be renamed.
                repository.Remove(repository.GetAll()[1]);
                context.SaveChanges();
                Assert.Single(repository.GetAll());
            });
            With(path, context =>
            {
                var repository = new ArchivedMontageRepository(context);
                var banana = repository.GetAll().Single();
                banana.Name = "Banana 2";
                repository.Update(banana);
                context.SaveChanges();
            });
            With(path, context =>
            {
                var montage = new ArchivedMontageRepository(context).GetAll().Single();
                Assert.Equal("Banana 2", montage.Name);
                Assert.Equal(TimeSpan.FromSeconds(20), montage.BaseTime.TimeInterval);
                Assert.Equal(Tuple.Create(1L, 2L), montage.MontageLines.Single().InvNotInvElectrodeIDs);
            });
        }

        [Fact]
        public void BrainImageIsStoredAndCleared()
        {
            var path = TraceFixture.Create(TraceFixture.NewDir());
            var jpeg = new byte[] { 0xFF, 0xD8, 0xFF, 0xE0, 1, 2, 3 };
            With(path, context =>
            {
                Assert.Null(context.BrainImage);
                // Only the first jpeg.Length bytes of what comes back are compared. The electrode
                // list is checked too, since the image write must leave the connect data as it
                // was.
                new BrainImageRepository(context).Update(new BrainImage { ImageData = jpeg, FrameOffsetX = 12, FrameRatioX = 2, FrameRatioY = 1 });
                context.SaveChanges();
            });
            With(path, context =>
            {
                var image = context.BrainImage;
                Assert.Equal(jpeg, image.ImageData.Take(jpeg.Length));
                Assert.Equal(12, image.FrameOffsetX);
                Assert.Equal(2, image.FrameRatioX);
                Assert.Equal(new[] { "Fp1", "Fp2" }, context.Connect.ActiveElectrodes.Select(e => e.NotInvertingInputLabel));
                // Saving three zero bytes as the image makes BrainImage read back as null.
                image.ImageData = new byte[3];
                new BrainImageRepository(context).Update(image);
                context.SaveChanges();
            });
            With(path, context => Assert.Null(context.BrainImage));
        }

        [Fact]
        public void ConnectMapAndAverageFlagsAreSaved()
        {
            var path = TraceFixture.Create(TraceFixture.NewDir());
            With(path, context =>
            {
                // The electrode at index 2 gets its average and map flags and its map coordinates
                // changed; Update is given the whole connect.
                var fp2 = context.Connect.Electrodes[2];
                fp2.IsInAvg = false;
                fp2.IsInMap = true;
                fp2.MapLatitude = 45;
                fp2.MapLongitude = 90;
                new ConnectRepository(context).Update(context.Connect);
                context.SaveChanges();
            });
            With(path, context =>
            {
                var fp2 = context.Connect.Electrodes[2];
                Assert.False(fp2.IsInAvg);
                Assert.True(fp2.IsInMap && fp2.MapLatitude == 45 && fp2.MapLongitude == 90);
                // The neighbouring electrode keeps its flag, and the active list and description
                // are untouched by the save.
                Assert.True(context.Connect.Electrodes[1].IsInAvg);
                Assert.Equal(new[] { "Fp1", "Fp2" }, context.Connect.ActiveElectrodes.Select(e => e.NotInvertingInputLabel));
                Assert.Equal("two channels", context.Connect.Description);
            }, FileOpenMode.ReadOnly);
        }

        [Fact]
        public void TraceOpenForEditingIsLockedWithTheMachineName()
        {
            var path = TraceFixture.Create(TraceFixture.NewDir());
            // The lock records the machine name cut to 15 characters.
            var machine = new string(Environment.MachineName.Take(15).ToArray());
            using (var editor = new EegFileContext4(path, null, FileOpenMode.Edit))
            using (var reader = new EegFileContext4(path))
            {
                Assert.False(editor.IsReadOnly);
                Assert.True(reader.IsReadOnly);
                Assert.Equal(machine, reader.LockingCpuName);
            }
            using (var reader = new EegFileContext4(path))
                Assert.Equal(string.Empty, reader.LockingCpuName);
        }

        [Fact]
        public void VideoNumberTableIsReadAndRewritten()
        {
            var path = TraceFixture.Create(TraceFixture.NewDir());
            Assert.Empty(EegHeader.ReadVideoFileNumbers(path));

            EegHeader.WriteVideoFileNumbers(path, new List<int> { 3, 7, 9 });
            // The second write replaces the table rather than adding to it, so 9 drops out.
            EegHeader.WriteVideoFileNumbers(path, new List<int> { 3, 7 });

            Assert.Equal(new[] { 3, 7 }, EegHeader.ReadVideoFileNumbers(path));
            Assert.True(EegHeader.IsVideoAssociated(path, 7));
            Assert.False(EegHeader.IsVideoAssociated(path, 9));
            // Reading the table from a .vwr path throws InvalidDataException.
            Assert.Throws<InvalidDataException>(() => EegHeader.ReadVideoFileNumbers(Path.ChangeExtension(path, ".vwr")));
        }

        [Fact]
        public void DerivedTraceHasDuplicatedHeaderNewSectionAndAppendedData()
        {
            var dir = TraceFixture.NewDir();
            var dest = Path.Combine(dir, "eeg_0002.trc");
            var begin = TraceFixture.Start.AddMinutes(10);
            using (var source = new EegFileContext4(TraceFixture.Create(dir)))
            {
                // Ten samples are expressed as ticks, 10 * TicksPerSecond / Fs.
                Assert.Equal(TraceFixture.Data(0, 10), source.GetDecodedData(TraceFixture.Start, TimeSpan.FromTicks(10 * TimeSpan.TicksPerSecond / TraceFixture.Fs)));
                // The derived file copies the source header, including the patient, then gets its
                // own section starting ten minutes in and 256 decoded samples.
                using (var derived = source.CreateDuplicatedHeader(dest))
                {
                    derived.AppendSection(begin);
                    derived.AppendDecodedData(TraceFixture.Data(100, 256));
                    derived.SaveChanges();
                }
            }

            using (var derived = new EegFileContext4(dest))
            {
                Assert.Equal("Mario", derived.EegInfo.PatientData.FirstName);
                Assert.Equal(begin, derived.RecordingBegin);
                // The 256 appended samples end the recording one second after its begin.
                Assert.Equal(begin.AddSeconds(1), derived.RecordingEnd);
                Assert.Equal(TraceFixture.Data(100, 256), derived.GetDecodedData(begin, TimeSpan.FromSeconds(1)));
                var raw = derived.GetRawData(begin, TimeSpan.FromSeconds(1));
                // Raw values are offset by 32768: channel 1's first raw sample is the fixture's
                // sample 100 divided by Lsb and rounded, plus 32768.
                Assert.Equal(32768 + (int)Math.Round(TraceFixture.Value(1, 100) / TraceFixture.Lsb), raw[1][0]);
            }
        }

        [Fact]
        public void WindowPastTheLastSectionEndsInZerosWhenTheCacheIsReused()
        {
            using (var trace = new EegFileContext4(TraceFixture.Create(TraceFixture.NewDir())))
            {
                var cache = trace.GetDecodedData(TraceFixture.SecondSection, TimeSpan.FromSeconds(2));
                // The first result is passed back as the cache. The window starts one second into
                // the second section, which ends two seconds in, so the window's second half lies
                // past the recording.
                var last = trace.GetDecodedData(TraceFixture.SecondSection.AddSeconds(1), TimeSpan.FromSeconds(2), cache);

                // Each channel expects the fixture's data from index Samples + 256, followed by
                // 256 zeros for the part past the end.
                var expected = TraceFixture.Data(TraceFixture.Samples + 256, 256).Select(c => c.Concat(new double[256]).ToArray()).ToList();
                Assert.Equal(expected, last);
            }
        }

        [Fact]
        public void FullSectionTableKeepsItsLastSection()
        {
            var path = TraceFixture.Create(TraceFixture.NewDir());
            var header = ReadHeader(path);
            using (var stream = new SafeStream(path, FileMode.Open, FileAccess.ReadWrite, FileShare.Read))
                stream.SafeWrite(header.DescReduction.Offset, Enumerable.Range(1, 100).SelectMany(i => new[] { (uint)i * 1000, (uint)i * 10 }).SelectMany(BitConverter.GetBytes).ToArray(), 800);

            using (var context = new EegFileContext4(path))
            {
                // The first section plus the 100 table entries gives 101 sections; the last starts
                // 100 * 1000 = 100000 samples after Start, so the first value of each pair is read
                // as a sample offset.
                Assert.Equal(101, context.Sections.Count);
                Assert.Equal(TraceFixture.Start.AddTicks(100000 * TimeSpan.TicksPerSecond / TraceFixture.Fs), context.Sections.Last().StartTime);
            }
        }

        [Fact]
        public void TraceOpensWithTwoVideosWithoutNumber()
        {
            var dir = TraceFixture.NewDir();
            var path = TraceFixture.Create(dir);
            // Two videos whose names carry no number still let the trace open with its two
            // sections.
            using (var context = new EegFileContext4(path, new[] { Path.Combine(dir, "a.avi"), Path.Combine(dir, "b.avi") }))
                Assert.Equal(2, context.Sections.Count);
        }

        [Fact]
        public void NoteAddedToLoadedNotesGetsItsOwnId()
        {
            var path = TraceFixture.Create(TraceFixture.NewDir());
            With(path, context =>
            {
                new InternalEventRepository(context).Add(new EventMarker(EventMarkerDefinitionPredefined.DefinitionNote, TraceFixture.Start.AddSeconds(1), "first"));
                context.SaveChanges();
            });
            With(path, context =>
            {
                new InternalEventRepository(context).Add(new EventMarker(EventMarkerDefinitionPredefined.DefinitionNote, TraceFixture.Start.AddSeconds(1.5), "second"));
                context.SaveChanges();
                // The second note, added after the first was loaded, must not reuse the first
                // note's ID.
                Assert.Equal(2, context.EventMarkers.Select(e => e.ID).Distinct().Count());
            });
        }

        [Fact]
        public void NoteMovedOutOfTheSectionsLeavesNoStaleRecord()
        {
            var path = TraceFixture.Create(TraceFixture.NewDir());
            With(path, context =>
            {
                var repository = new InternalEventRepository(context);
                repository.Add(new EventMarker(EventMarkerDefinitionPredefined.DefinitionNote, TraceFixture.Start.AddSeconds(1), "first"));
                repository.Add(new EventMarker(EventMarkerDefinitionPredefined.DefinitionNote, TraceFixture.Start.AddSeconds(1.5), "second"));
                context.SaveChanges();
            });
            using (var context = new EegFileContext4(path, null, FileOpenMode.Edit))
            {
                var first = context.EventMarkers.Single(e => e.Text == "first");
                // The test expects Start + 30 s to lie outside both sections. EntityStatus is set
                // by hand because the marker is edited on the context's list, not through a
                // repository.
                first.Begin = TraceFixture.Start.AddSeconds(30);
                first.EntityStatus = EntityStatus.Modified;
                context.SaveChanges();
            }
            // After the reopen only the second note remains, so the moved note leaves no record at
            // its old place.
            using (var context = new EegFileContext4(path))
                Assert.Equal(new[] { "second" }, context.EventMarkers.Select(e => e.Text));
        }

        [Fact]
        public void VideoBeginningOutsideTheSectionsDoesNotHideTheNextVideos()
        {
            var path = TraceFixture.Create(TraceFixture.NewDir());
            using (var context = new EegFileContext4(path, null, FileOpenMode.Edit))
            {
                // Video 2 begins at Start + 30 s, outside the sections; videos 1 and 3 must still
                // be read back.
                foreach (var v in new[] { new VideoInfo(TraceFixture.Start.AddSeconds(1), TimeSpan.FromSeconds(1), 1), new VideoInfo(TraceFixture.Start.AddSeconds(30), TimeSpan.FromSeconds(1), 2), new VideoInfo(TraceFixture.SecondSection.AddSeconds(1), TimeSpan.FromSeconds(1), 3) })
                {
                    v.EntityStatus = EntityStatus.New;
                    context.Videos.Add(v);
                }
                context.SaveChanges();
            }
            using (var context = new EegFileContext4(path))
                Assert.Equal(new long[] { 1, 3 }, context.Videos.Select(v => v.VideoNumber));
        }

        [Fact]
        public void ArchivedMontagesBeyondTheMaximumDoNotOverwriteTheBrainImage()
        {
            var path = TraceFixture.Create(TraceFixture.NewDir());
            var jpeg = new byte[] { 0xFF, 0xD8, 0xFF, 0xE0, 1, 2, 3 };
            With(path, context =>
            {
                new BrainImageRepository(context).Update(new BrainImage { ImageData = jpeg, FrameRatioX = 1, FrameRatioY = 1 });
                context.SaveChanges();
            });
            With(path, context =>
            {
                var repository = new ArchivedMontageRepository(context);
                // After the image is saved, 31 archived montages with OrderNumber 0 to 30 are
                // written.
                for (int i = 0; i < 31; i++)
                    repository.Add(new Montage { Name = "M" + i, BaseTime = new BaseTime(TimeSpan.FromSeconds(10)), MasterGain = 50, OrderNumber = i });
                context.SaveChanges();
            });
            // The image saved first must still read back unchanged after the montage write.
            With(path, context => Assert.Equal(jpeg, context.BrainImage.ImageData.Take(jpeg.Length)), FileOpenMode.ReadOnly);
        }
    }
}
