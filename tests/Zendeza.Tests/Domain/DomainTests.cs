/*
 * Tests for the recording-domain types: montages, recording setups (Connect), source matrices,
 * analyser protocols, section time mapping, gain and time-base text, ADC conversion, visit
 * contexts and event markers. Most tests share Setup(), a headbox with a G2 ground electrode (ID
 * 0) and three monopolar electrodes, one of them inactive. The acquire positions (Fp1 2, F3 1, C3
 * 3) differ from ID order, so assertions can show which ordering each type uses.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Xunit;
using Zendeza.Domain.ComplexTypes;
using Zendeza.Domain.Entities;
using Zendeza.Domain.ExtensionMethods;
using Zendeza.Domain.Types;

namespace Zendeza.Tests.Domain
{
    public class DomainTests
    {
        /// <summary>
        /// Each electrode is referenced to G2 at 256 Hz, and its logical range -32768..32767 maps
        /// to the physical range -3200..3200.
        /// </summary>
        static Electrode Mono(long id, string label, int position, bool active = true) => new Electrode
        {
            ID = id, Active = active, Type = ElectrodeType.Monopolar, NotInvertingInputLabel = label, InvertingInputLabel = "G2",
            SampleFrequency = 256, AcquirePosition = position, LogicMin = -32768, LogicMax = 32767, PhysicMin = -3200, PhysicMax = 3200
        };

        static Connect Setup() => new Connect("headbox", new List<Electrode>
        {
            new Electrode { ID = 0, Type = ElectrodeType.G2, NotInvertingInputLabel = "G2", InvertingInputLabel = "G2" },
            Mono(1, "Fp1", 2), Mono(2, "F3", 1), Mono(3, "C3", 3, active: false),
        });

        [Fact]
        public void MontageLineFromTwoElectrodes()
        {
            // With an average reference, a line paired with the ground electrode ID 0 is labelled
            // with "AVG" (see "Fp1 AVG" below).
            var montage = new Montage { ReferenceType = ReferenceType.AVG };
            // IDs 1 and 2 are Fp1 and F3. This first line becomes a bipolar EEG derivation
            // labelled "Fp1 F3" and takes the electrodes' 256 Hz rate.
            montage.MontageLines.Add(new MontageLine { InvNotInvElectrodeIDs = Tuple.Create(1L, 2L) });
            montage.MontageLines.Add(new MontageLine { InvNotInvElectrodeIDs = Tuple.Create(1L, 0L) });
            // ID 9 is not in the setup, and the assertion further down shows such a line ends up
            // as an InvReference derivation.
            montage.MontageLines.Add(new MontageLine { InvNotInvElectrodeIDs = Tuple.Create(1L, 9L) });
            // Connect resolves the IDs against the setup, and every derived property asserted
            // below depends on it having run.
            montage.Connect(Setup());

            var bipolar = montage.MontageLines[0];
            Assert.Equal(DerivationType.InvNotInv, bipolar.DerivationType);
            Assert.Equal(ChannelType.Eeg, bipolar.ChannelType);
            Assert.Equal("Fp1 F3", bipolar.LabelDerivation);
            Assert.Equal(UnitOfMeasure.MicroVolt, bipolar.UnitOfMeasure);
            Assert.True(bipolar.CanApplyFilter && bipolar.CanLinkToMasterGain);
            Assert.Equal(256, bipolar.SamplingFrequency);
            Assert.Equal("Fp1 AVG", montage.MontageLines[1].LabelDerivation);
            Assert.Equal(DerivationType.InvReference, montage.MontageLines[2].DerivationType);

            // Clone copies the lines deeply: they are distinct objects but compare equal by value.
            var clone = (Montage)montage.Clone();
            Assert.NotSame(montage.MontageLines[0], clone.MontageLines[0]);
            Assert.Equal(montage.MontageLines, clone.MontageLines);
        }

        [Fact]
        public void RecordingSetupActiveElectrodesAndMultiViewEquality()
        {
            var connect = Setup();
            // Only F3 and Fp1 are returned: the inactive C3 and the G2 ground drop out. F3
            // (position 1) comes before Fp1 (position 2).
            Assert.Equal(new[] { "F3", "Fp1" }, connect.ActiveElectrodes.Select(e => e.NotInvertingInputLabel));
            var copy = (Connect)connect.Clone();
            Assert.True(connect.Equals(copy) && connect.EqualsForMultiView(copy));
            // Electrodes[1] is the copy's Fp1. Renaming it changes only the clone, and that alone
            // breaks multi-view equality.
            copy.Electrodes[1].NotInvertingInputLabel = "Fp2";
            Assert.False(connect.EqualsForMultiView(copy));
        }

        [Fact]
        public void SrcMatrixConnectedWithIdentityWeights()
        {
            var matrix = new SrcMatrix();
            // The matrix lists Fp1 then F3, which is ID order rather than acquire order. It starts
            // as an identity: weight 1 in a line's own column and 0 elsewhere.
            matrix.Connect(Setup());
            Assert.True(matrix.IsConnected);
            Assert.Equal(new[] { "Fp1", "F3" }, matrix.Lines.Select(l => l.ElectrodeName));
            for (int i = 0; i < matrix.Lines.Count; i++)
                Assert.Equal(matrix.Lines.Select((l, j) => j == i ? 1f : 0f), matrix.Lines[i].MatrixWeights.Select(w => w.Weight));

            var sized = new SrcMatrix();
            // SetDimension sizes the matrix without any setup: 3 lines of 3 weights each.
            sized.SetDimension(3);
            Assert.All(sized.Lines, l => Assert.Equal(3, l.MatrixWeights.Count));
        }

        [Fact]
        public void AnalyserProtocolClonedStaysCompatible()
        {
            var trend = new AnalyserTrendDefinition
            {
                ID = Guid.NewGuid(), Name = "Delta", TrendType = AnalyserTrendType.AbsolutePower,
                Channel = new AnalyserChannel(1, 2) { ID = Guid.NewGuid() },
                CalculationParameters = new AnalyserCalculationParameters { EpochFft = TimeSpan.FromSeconds(60), FrequencyBand = new FrequencyBand("Delta", 0.5m, 4m, true) },
            };
            var cell = new AnalyserCellDefinition { ID = Guid.NewGuid(), TrendDefinitions = new List<AnalyserTrendDefinition> { trend }, IndexDefinitions = new List<AnalyserIndexDefinition>() };
            var protocol = new AnalyserProtocol { ID = Guid.NewGuid(), Name = "P", CellDefinitions = { cell } };
            // Connect binds channel (1, 2) of the trend to the Fp1 and F3 electrodes.
            protocol.Connect(Setup());

            Assert.Equal(new[] { "Fp1", "F3" }, trend.Channel.Electrodes.Select(e => e.NotInvertingInputLabel));
            // 256 Hz times a 60 s FFT epoch gives 15360 samples.
            Assert.Equal(256 * 60, trend.NumberOfSamplesInEpoch);
            // A 300 s period holds 300 / 60 = 5 epochs.
            Assert.Equal(5, trend.CalculationParameters.EpochsInPeriod(300));
            Assert.True(protocol.Compatible(protocol.Clone()));
            // The cell holds trends and no index definitions, so its type becomes Trends.
            cell.SetCellType();
            Assert.Equal(AnalyserCellType.Trends, cell.CellType);
        }

        [Fact]
        public void AnalyserProtocolWithABandlessTrendIsArranged()
        {
            var bsr = new AnalyserTrendDefinition
            {
                ID = Guid.NewGuid(), Name = "BSR", TrendType = AnalyserTrendType.BsrMean,
                Channel = new AnalyserChannel(1, 2) { ID = Guid.NewGuid() },
                CalculationParameters = new AnalyserCalculationParameters { EpochFft = TimeSpan.FromSeconds(60), BsrThreshold = 5 },
            };
            var cell = new AnalyserCellDefinition { ID = Guid.NewGuid(), TrendDefinitions = new List<AnalyserTrendDefinition> { bsr }, IndexDefinitions = new List<AnalyserIndexDefinition>() };
            var protocol = new AnalyserProtocol { ID = Guid.NewGuid(), Name = "P", CellDefinitions = { cell } };

            // The BSR trend has no frequency band. Arranging leaves the protocol with no bands at
            // all and keeps the trend's channel.
            protocol.ArrangeChannelDefinitions();
            protocol.ArrangeFrequencyBandsDefinitions();

            Assert.Empty(protocol.AllFrequencyBands);
            Assert.NotNull(bsr.Channel);
        }

        [Fact]
        public void AbsoluteAndRelativeTimeOverSections()
        {
            var start = new DateTime(2024, 1, 1, 10, 0, 0);
            // The first section runs from start to start+10 min at relative zero. The second runs
            // from start+1 h to start+1 h 5 min and begins at relative 10 min.
            var sections = new List<Section>
            {
                new Section(start, start.AddMinutes(10), TimeSpan.Zero),
                new Section(start.AddHours(1), start.AddHours(1).AddMinutes(5), TimeSpan.FromMinutes(10)),
            };
#pragma warning disable CS0612
            // Relative 12 min lies 2 min into the second section, so it maps to start+1 h 2 min.
            // ToRelative maps that back to 12 min.
            Assert.Equal(start.AddHours(1).AddMinutes(2), sections.ToAbsolute(TimeSpan.FromMinutes(12)));
            Assert.Equal(TimeSpan.FromMinutes(12), sections.ToRelative(start.AddHours(1).AddMinutes(2)));
            // Relative 2 h lies past every section and is clamped to the second section's end,
            // start+1 h 5 min.
            Assert.Equal(start.AddHours(1).AddMinutes(5), sections.ToAbsolute(TimeSpan.FromHours(2)));
            // start+30 min falls in the gap between the sections, so there is no relative time and
            // ToRelative throws.
            Assert.Throws<InvalidOperationException>(() => sections.ToRelative(start.AddMinutes(30)));
#pragma warning restore CS0612
        }

        [Fact]
        public void GainTimeBaseAndUnitText()
        {
            // 2500 µV/cm is shown in mV as 2.5, formatted with the current culture, while 70 stays
            // in µV.
            Assert.Equal(2.5m.ToString() + " mV/cm", new Gain(2500).ToString());
            Assert.Equal("70 µV/cm", new Gain(70).ToString());
            Assert.Equal("10 sec", new BaseTime().ToString());
            Assert.True(new BaseTime(TimeSpan.FromSeconds(5)).CompareTo(new BaseTime(TimeSpan.FromSeconds(10))) < 0);
            Assert.Equal("µV", UnitOfMeasure.MicroVolt.GetString());
        }

        [Fact]
        public void RawSamplesToPhysicalAndBack()
        {
            var electrode = Mono(1, "Fp1", 1);
            var converter = new ElectrodeAdcConverter(electrode.LogicMin, electrode.LogicMax, 0, electrode.PhysicMin, electrode.PhysicMax, UnitOfMeasure.MicroVolt, 0, 0);
            // The logical range spans 65536 levels, so both the converter and the electrode report
            // 16 bits.
            Assert.Equal(16, converter.ResolutionBits);
            Assert.Equal(16, electrode.GetResolutionBits());
            // 1024 levels come out as exactly 100.0 µV, a step of 6400 / 65536 = 0.09765625 µV.
            // ProcessBack then returns the original integers.
            double[] physical = converter.Process(new[] { 0, 1024, -2048 });
            Assert.Equal(100.0, physical[1], 6);
            Assert.Equal(new[] { 0, 1024, -2048 }, converter.ProcessBack(physical));
        }

        [Fact]
        public void VisitAndExamComparison()
        {
            // Builds a visit for patient 7 with one exam context per ID. Each context gets a file
            // ID of ten times the exam ID and a path named after the ID.
            VisitContext Visit(params int[] exams) => new VisitContext
            {
                PatientId = 7, PatientFirstName = "Ada", PatientLastName = "Byron",
                ExamFiles = exams.Select(e => new ExamContext { ExamId = e, ExamFileId = e * 10, PathFileEeg = "EEG_" + e + ".trc" }).ToList(),
            };
            var visit = Visit(3, 5, 3);
            // Exams 3, 5, 3 give "3,5": ExamIds drops the repeated 3.
            Assert.Equal("3,5", visit.ExamIds);
            Assert.Equal("Ada Byron", visit.PatientFullName);
            // Two visits built separately compare equal with ==, and Contains finds one through
            // the other.
            Assert.True(visit == Visit(3, 5, 3));
            Assert.Contains(Visit(3, 5, 3), new List<VisitContext> { visit });
            // Visit(3, 5) is not equal to Visit(3, 5, 3): the duplicate still counts for equality,
            // even though ExamIds hides it.
            Assert.False(visit.Equals((object)Visit(3, 5)));
            var exams = new HashSet<ExamContext> { new ExamContext { ExamId = 3, PathFileEeg = @"C:\EEG\Exam.trc" } };
            // ExamContext equality and hashing ignore the case of PathFileEeg, so the differently
            // cased path is found in the HashSet.
            Assert.Contains(new ExamContext { ExamId = 3, PathFileEeg = @"c:\eeg\exam.TRC" }, exams);
        }

        [Fact]
        public void EventDefinitionTreeAndMarkerOverlap()
        {
            var category = new EventCategoryDefinition(Guid.NewGuid(), "General", "");
            var sub = new EventSubCategoryDefinition(Guid.NewGuid(), "Annotation", "") { CategoryDefinition = category };
            var definition = new EventMarkerDefinition(Guid.NewGuid(), "Spike", "") { SubCategoryDefinition = sub };
            // The sub-category is assigned a second time. Single() below shows the definition is
            // still registered only once under it, and the sub-category once under its category.
            definition.SubCategoryDefinition = sub;
            Assert.Same(definition, category.SubCategoryDefinitions.Single().EventMarkerDefinitions.Single());

            var t = new DateTime(2024, 1, 1);
            var a = new EventMarker(definition, t, t.AddSeconds(2)) { ID = Guid.NewGuid(), InvNotInvElectrodeIDs = Tuple.Create(1L, 2L) };
            // a spans t to t+2 s. A marker at t+1 s overlaps it; one from t+3 s to t+4 s does not.
            Assert.True(a.Intersect(new EventMarker(definition, t.AddSeconds(1), "x")));
            Assert.False(a.Intersect(new EventMarker(definition, t.AddSeconds(3), t.AddSeconds(4))));
            a.Connect(Setup());
            // The derivation label joins the electrode names with a hyphen, unlike the space a
            // montage line uses.
            Assert.Equal("Fp1-F3", a.DerivationLabel);
            Assert.True(new EventMarker(a).Equals(a));
        }
    }
}
