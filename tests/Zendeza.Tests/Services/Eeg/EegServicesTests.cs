/*
 * Unit tests for the EEG analysis services: trend processors run on synthetic electrode data,
 * re-referencing by average, linked-ear and source matrices, montage line mounting, and conversion
 * of mounted values back to ADC counts. Each test builds monopolar electrodes with the Eeg helper
 * and turns plain sample arrays into electrode data with RawDataConverter.MakeElectrodeData. It
 * then checks the processed numbers against values that follow from the inputs. Signals are flat,
 * constant, or 100-amplitude sines at 256 Hz, so the expected powers, means and peaks can be
 * worked out by hand. Several tests also check that processing leaves the input data unchanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xunit;
using Zendeza.Domain.ComplexTypes;
using Zendeza.Domain.Entities;
using Zendeza.Domain.Types;
using Zendeza.Services.Eeg;
using Zendeza.Services.Eeg.Analyser.AnalyserProcessors;
using Zendeza.Services.Eeg.ComplexType;
using Zendeza.Services.Eeg.Reference;

namespace Zendeza.Tests.Services
{
    public class EegServicesTests
    {
        /// <summary>
        /// Sample rate shared by every electrode and generated signal, so 4 * Fs samples make four
        /// seconds.
        /// </summary>
        private const int Fs = 256;

        /// <summary>
        /// Monopolar electrode referred to G2 and included in the average reference. Its logic
        /// range 0..65535 with ground 32768 maps to -3200..3200 physical units, the same ranges the
        /// ConvertBack test relies on.
        /// </summary>
        private static Electrode Eeg(long id, string label) => new Electrode
        {
            ID = id, Active = true, Type = ElectrodeType.Monopolar, NotInvertingInputLabel = label, InvertingInputLabel = "G2",
            SampleFrequency = Fs, LogicMin = 0, LogicMax = 65535, LogicGnd = 32768, PhysicMin = -3200, PhysicMax = 3200, IsInAvg = true
        };

        /// <summary>
        /// Sine of amplitude 100 sampled at Fs. For 10 Hz over 4 * Fs samples this is exactly 40
        /// whole cycles, so its power sits inside the 8–12 Hz band.
        /// </summary>
        private static double[] Sine(double hz, int n) => Enumerable.Range(0, n).Select(i => 100 * Math.Sin(2 * Math.PI * hz * i / Fs)).ToArray();

        /// <summary>
        /// Single-electrode trend over 2-second FFT epochs, using the given reference and the band
        /// inf..sup in Hz.
        /// </summary>
        private static AnalyserTrendDefinition Trend(AnalyserTrendType type, Electrode electrode, ReferenceType reference, decimal inf, decimal sup) =>
            new AnalyserTrendDefinition
            {
                ID = Guid.NewGuid(), TrendType = type,
                Channel = new AnalyserChannel(electrode) { IsPresent = true },
                CalculationParameters = new AnalyserCalculationParameters
                {
                    EpochFft = TimeSpan.FromSeconds(2), ReferenceType = reference,
                    FrequencyBand = new FrequencyBand { Inf = inf, Sup = sup }
                }
            };

        [Fact]
        public void AnalyserPeriodPutsTheBandPowerOfASineInItsBand()
        {
            var fp1 = Eeg(1, "Fp1");
            var fp2 = Eeg(2, "Fp2");
            // Three trends on Fp1: alpha with the average reference, alpha with G2, and 18–25 Hz
            // with G2. The assertions below read the results in this order.
            var cell = new AnalyserCellDefinition
            {
                TrendDefinitions = new List<AnalyserTrendDefinition>
                {
                    Trend(AnalyserTrendType.AbsolutePower, fp1, ReferenceType.AVG, 8, 12),
                    Trend(AnalyserTrendType.AbsolutePower, fp1, ReferenceType.G2, 8, 12),
                    Trend(AnalyserTrendType.AbsolutePower, fp1, ReferenceType.G2, 18, 25)
                },
                IndexDefinitions = new List<AnalyserIndexDefinition>()
            };
            // A single grand epoch of 4 seconds covers all 4 * Fs samples, and the test reads the
            // first value of each trend.
            var protocol = new AnalyserProtocol { GrandEpochPeriod = TimeSpan.FromSeconds(4), CellDefinitions = new List<AnalyserCellDefinition> { cell } };
            // Fp1 carries the 10 Hz sine and Fp2 is flat.
            var data = RawDataConverter.MakeElectrodeData(new List<Electrode> { fp1, fp2 }, new List<double[]> { Sine(10, 4 * Fs), new double[4 * Fs] });

            var values = new AnalyserProcessor(protocol, null, 50).ProcessPeriod(data).Select(t => t.Values[0][0]).ToList();

            // One result per trend definition.
            Assert.Equal(3, values.Count);
            // With the G2 reference the 10 Hz sine puts almost all its power in 8–12 Hz and next
            // to none in 18–25 Hz.
            Assert.True(values[1] > 1000 * values[2], $"alpha {values[1]} beta {values[2]}");
            // the average reference (mean of Fp1 and the flat Fp2) halves the sine: a quarter of the power,
            // and it must not leak into the next trend, which reads the raw data again
            Assert.InRange(values[0] / values[1], 0.2, 0.3);
            // The sine array handed to MakeElectrodeData must still hold its original samples
            // after the AVG trend has re-referenced them.
            Assert.Equal(Sine(10, 4 * Fs), data[0].Data);
        }

        [Fact]
        public void ReferenceCalculatorReReferencesACopyOfTheElectrodeData()
        {
            // A1 and A2 are flagged as the ear electrodes that the A1A2 reference averages.
            var a1 = Eeg(1, "A1"); a1.IsA1 = true;
            var a2 = Eeg(2, "A2"); a2.IsA2 = true;
            var cz = Eeg(3, "Cz");
            // A1 = 10, A2 = 30 and Cz = 80 on both samples, so every reference result can be
            // computed by hand.
            var data = RawDataConverter.MakeElectrodeData(new List<Electrode> { a1, a2, cz },
                new List<double[]> { new[] { 10.0, 10 }, new[] { 30.0, 30 }, new[] { 80.0, 80 } });

            // The average of all three is (10 + 30 + 80) / 3 = 40, so Cz becomes 80 - 40 = 40.
            var avg = ReferenceCalculator.ProcessReference(ReferenceType.AVG, data, Guid.Empty);
            // The linked-ear reference is (10 + 30) / 2 = 20, so Cz becomes 60 and A1 becomes -10.
            var a1a2 = ReferenceCalculator.ProcessReference(ReferenceType.A1A2, data, Guid.Empty);
            // Source matrix with one line, for Cz: 1 * 80 - 0.5 * 10 - 0.5 * 30 = 80 - 5 - 15 =
            // 60.
            var matrix = new SrcMatrix { ID = Guid.NewGuid(), Lines = new List<SrcMatrixLine>
            {
                new SrcMatrixLine(3) { ElectrodeID = 3, MatrixWeights = new List<WeighedElectrode> { new WeighedElectrode(3, 1), new WeighedElectrode(1, -0.5f), new WeighedElectrode(2, -0.5f) } }
            } };
            // The static calculator must be given the matrix before ProcessReference looks it up
            // by ID.
            ReferenceCalculator.InitializeMatrixes(new List<SrcMatrix> { matrix });
            var src = ReferenceCalculator.ProcessReference(ReferenceType.SRC, data, matrix.ID);

            Assert.Equal(new[] { 40.0, 40 }, avg[2].Data);
            Assert.Equal(new[] { 60.0, 60 }, a1a2[2].Data);
            Assert.Equal(new[] { -10.0, -10 }, a1a2[0].Data);
            Assert.Equal(new[] { 60.0, 60 }, src[2].Data);
            // A1 has no line in the matrix and keeps its value of 10.
            Assert.Equal(new[] { 10.0, 10 }, src[0].Data);
            // None of the three calls changed the input: the original Cz samples are still 80.
            Assert.Equal(new[] { 80.0, 80 }, data[2].Data);
        }

        [Fact]
        public void BsrMeanOfAGroupIsTheMeanOverElectrodesAndEpochs()
        {
            var fp1 = Eeg(1, "Fp1");
            var fp2 = Eeg(2, "Fp2");
            // Group channel over Fp1 and Fp2, with a burst-suppression threshold of 5 and a
            // minimum duration of 500 ms.
            var trend = new AnalyserTrendDefinition
            {
                ID = Guid.NewGuid(), TrendType = AnalyserTrendType.BsrMean,
                Channel = new AnalyserChannel(new List<Electrode> { fp1, fp2 }, "all") { IsPresent = true },
                CalculationParameters = new AnalyserCalculationParameters
                {
                    EpochFft = TimeSpan.FromSeconds(2), ReferenceType = ReferenceType.G2, BsrThreshold = 5, BsrDuration = TimeSpan.FromMilliseconds(500)
                }
            };
            // both electrodes flat: every epoch is fully suppressed, so the mean equals the single-epoch value
            var data = RawDataConverter.MakeElectrodeData(new List<Electrode> { fp1, fp2 }, new List<double[]> { new double[4 * Fs], new double[4 * Fs] });
            // BsrMax runs over the same channel and parameters, so it differs from the BsrMean
            // trend only in how epoch values are combined; the 4-second period holds two 2-second
            // epochs.
            var max = AnalyserProcessor.GetAnalyserTrendProcessor(new AnalyserTrendDefinition
            {
                ID = Guid.NewGuid(), TrendType = AnalyserTrendType.BsrMax, Channel = trend.Channel, CalculationParameters = trend.CalculationParameters
            }, TimeSpan.FromSeconds(4), null, 50).Process(data).Values[0][0];

            var mean = AnalyserProcessor.GetAnalyserTrendProcessor(trend, TimeSpan.FromSeconds(4), null, 50).Process(data).Values[0][0];

            // A fully suppressed signal must give a non-zero value, otherwise equal results would
            // prove nothing.
            Assert.True(max > 0);
            Assert.Equal(max, mean, 6);
        }

        [Fact]
        public void CfmAndSignalOfAGroupSkipOnlyTheElectrodeMissingFromTheData()
        {
            var fp1 = Eeg(1, "Fp1");
            var fp2 = Eeg(2, "Fp2");
            // Only Fp2 is recorded; Fp1 belongs to the group but has no data.
            var data = RawDataConverter.MakeElectrodeData(new List<Electrode> { fp2 }, new List<double[]> { Sine(10, 4 * Fs) });
            // Runs one trend type on the Fp1+Fp2 group over a 4-second period, with a CFM
            // threshold of 300.
            AnalyserTrendData Run(AnalyserTrendType type) => AnalyserProcessor.GetAnalyserTrendProcessor(new AnalyserTrendDefinition
            {
                ID = Guid.NewGuid(), TrendType = type,
                Channel = new AnalyserChannel(new List<Electrode> { fp1, fp2 }, "all") { IsPresent = true },
                CalculationParameters = new AnalyserCalculationParameters { EpochFft = TimeSpan.FromSeconds(2), ReferenceType = ReferenceType.G2, CfmThreshold = 300 }
            }, TimeSpan.FromSeconds(4), null, 50).Process(data);

            var cfm = Run(AnalyserTrendType.Cfm).Values[0];

            // A 100-amplitude sine spans 200 from trough to peak, and both values must reflect Fp2
            // alone.
            Assert.InRange(cfm[0], 190, 201);
            Assert.InRange(cfm[1], 190, 201);
            // The sine peaks at 100, and the group maximum must come from Fp2's samples.
            Assert.InRange(Run(AnalyserTrendType.SignalValueMax).Values[0][0], 50, 101);
        }

        [Fact]
        public void GroupMeansCountOnlyRecordedElectrodesAndADerivationIsFilteredOnce()
        {
            var fp1 = Eeg(1, "Fp1");
            var fp2 = Eeg(2, "Fp2");
            // A 10 Hz sine offset by 40, run through the 1–30 Hz filter set below.
            var signal = Sine(10, 4 * Fs).Select(v => v + 40).ToArray();
            // Runs one trend over 4 s on the given channel and recorded electrodes, with the G2
            // reference, a 1–30 Hz filter and the 8–12 Hz band. SignalValueMean is the default
            // type.
            double Run(AnalyserChannel channel, List<Electrode> recorded, List<double[]> data, AnalyserTrendType type = AnalyserTrendType.SignalValueMean) => AnalyserProcessor.GetAnalyserTrendProcessor(new AnalyserTrendDefinition
            {
                ID = Guid.NewGuid(), TrendType = type, Channel = channel,
                CalculationParameters = new AnalyserCalculationParameters { EpochFft = TimeSpan.FromSeconds(2), ReferenceType = ReferenceType.G2, HighPassFilter = 1, LowPassFilter = 30, FrequencyBand = new FrequencyBand { Inf = 8, Sup = 12 } }
            }, TimeSpan.FromSeconds(4), null, 50).Process(RawDataConverter.MakeElectrodeData(recorded, data)).Values[0][0];

            // Reference value: Fp2 as a single channel.
            double alone = Run(new AnalyserChannel(fp2) { IsPresent = true }, new List<Electrode> { fp2 }, new List<double[]> { signal });
            Assert.NotEqual(0, alone, 3);
            // The group also lists the unrecorded Fp1, yet its mean must equal Fp2 alone, so only
            // recorded electrodes are counted.
            Assert.Equal(alone, Run(new AnalyserChannel(new List<Electrode> { fp1, fp2 }, "all") { IsPresent = true }, new List<Electrode> { fp2 }, new List<double[]> { signal }), 6);
            // The same check, this time for absolute power in 8–12 Hz.
            double power = Run(new AnalyserChannel(fp2) { IsPresent = true }, new List<Electrode> { fp2 }, new List<double[]> { signal }, AnalyserTrendType.AbsolutePower);
            Assert.True(power > 0);
            Assert.Equal(power, Run(new AnalyserChannel(new List<Electrode> { fp1, fp2 }, "all") { IsPresent = true }, new List<Electrode> { fp2 }, new List<double[]> { signal }, AnalyserTrendType.AbsolutePower), 6);
            // the derivation Fp2 - Fp1 with a flat Fp1 is the signal itself, through its own filter once
            Assert.Equal(alone, Run(new AnalyserChannel(fp2, fp1) { IsPresent = true }, new List<Electrode> { fp1, fp2 }, new List<double[]> { new double[4 * Fs], signal }), 6);
        }

        [Fact]
        public void TachogramOfABlockShorterThanTwoSecondsIsZero()
        {
            var ecg = Eeg(1, "ECG");
            var data = RawDataConverter.MakeElectrodeData(new List<Electrode> { ecg }, new List<double[]> { Sine(1, Fs) });
            // Runs a trend over a 1-second period, shorter than two seconds.
            double Run(AnalyserTrendType type) => AnalyserProcessor.GetAnalyserTrendProcessor(new AnalyserTrendDefinition
            {
                ID = Guid.NewGuid(), TrendType = type, Channel = new AnalyserChannel(ecg) { IsPresent = true },
                CalculationParameters = new AnalyserCalculationParameters { EpochFft = TimeSpan.FromSeconds(2), ReferenceType = ReferenceType.G2 }
            }, TimeSpan.FromSeconds(1), null, 50).Process(data).Values[0][0];

            // Both tachogram trends must return 0 for such a block.
            Assert.Equal(0, Run(AnalyserTrendType.TachogramMean_bpm));
            Assert.Equal(0, Run(AnalyserTrendType.TachogramMin_sec));
        }

        [Fact]
        public void SourceDerivationSkipsAWeightOfAnElectrodeThatIsNotRecorded()
        {
            var fp1 = Eeg(1, "Fp1");
            var fp2 = Eeg(2, "Fp2");
            // A NotPresent electrode as the inverting input, so the line shows Fp1 alone under the
            // SRC reference.
            var reference = new Electrode { ID = 4, Active = false, Type = ElectrodeType.NotPresent };
            // Fp1's matrix line also weighs electrode 9, which is not among the recorded
            // electrodes.
            var matrix = new SrcMatrix { ID = Guid.NewGuid(), Lines = new List<SrcMatrixLine>
            {
                new SrcMatrixLine(1) { ElectrodeID = 1, MatrixWeights = new List<WeighedElectrode> { new WeighedElectrode(1, 1), new WeighedElectrode(2, -0.5f), new WeighedElectrode(9, -0.5f) } }
            } };
            var line = new MontageLine();
            line.Connect(reference, fp1, ReferenceType.SRC);
            var montage = new Montage { ReferenceType = ReferenceType.SRC };
            montage.MontageLines.Add(line);
            var mounter = new LineMounter();
            // The mounter and the static calculator are each given the matrix before use.
            mounter.InitializeMatrixes(new List<SrcMatrix> { matrix });
            ReferenceCalculator.InitializeMatrixes(new List<SrcMatrix> { matrix });
            var data = new List<double[]> { new[] { 10.0, 10 }, new[] { 30.0, 30 } };

            // With Fp1 = 10 and Fp2 = 30: 1 * 10 - 0.5 * 30 = -5. The term for electrode 9 is
            // skipped, so both paths give -5.
            var lines = mounter.Process(montage, matrix.ID, data, new List<Electrode> { fp1, fp2 });
            var src = ReferenceCalculator.ProcessReference(ReferenceType.SRC, RawDataConverter.MakeElectrodeData(new List<Electrode> { fp1, fp2 }, data), matrix.ID);

            Assert.Equal(-5.0, lines[0][0]);
            Assert.Equal(new[] { -5.0, -5 }, src[0].Data);
        }

        [Fact]
        public void LineMounterMountsBipolarReferentialAndGeneratedMarkerLines()
        {
            var fp1 = Eeg(1, "Fp1");
            var fp2 = Eeg(2, "Fp2");
            // Marker electrode whose generated line reaches PhysicMax, 3200, on the marker sample.
            var marker = new Electrode { ID = 3, Active = false, Type = ElectrodeType.Marker, SampleFrequency = Fs, PhysicMax = 3200 };
            var reference = new Electrode { ID = 4, Active = false, Type = ElectrodeType.NotPresent };
            var active = new List<Electrode> { fp1, fp2 };
            // Connects inv as the inverting input and notInv as the non-inverting one; the line
            // value is notInv minus inv.
            MontageLine Line(Electrode inv, Electrode notInv)
            {
                var line = new MontageLine();
                line.Connect(inv, notInv, ReferenceType.AVG);
                return line;
            }
            var montage = new Montage { ReferenceType = ReferenceType.AVG };
            montage.MontageLines.AddRange(new[] { Line(fp1, fp2), Line(reference, fp1), Line(marker, fp1) });
            // One second of constant samples: Fp1 = 10 and Fp2 = 30.
            var data = new List<double[]> { Enumerable.Repeat(10.0, Fs).ToArray(), Enumerable.Repeat(30.0, Fs).ToArray() };
            var begin = new DateTime(2024, 1, 1, 10, 0, 0);

            // A marker 500 ms after begin falls on sample Fs / 2 = 128.
            var lines = new LineMounter().Process(montage, Guid.Empty, data, active, begin, new List<DateTime> { begin.AddMilliseconds(500) });

            // Line(fp1, fp2) gives 30 - 10 = 20.
            Assert.Equal(20.0, lines[0][0]);
            // Fp1 against the average of 10 and 30: 10 - 20 = -10.
            Assert.Equal(-10.0, lines[1][0]);
            // Generated marker line: 50 before the marker, -50 after it, and PhysicMax on the
            // marker sample itself.
            Assert.Equal(50.0, lines[2][0]);
            Assert.Equal(-50.0, lines[2][Fs / 2 + 1]);
            Assert.Equal(3200.0, lines[2][Fs / 2]);
        }

        [Fact]
        public void ConvertBackTurnsMountedMicrovoltsIntoAdcValues()
        {
            var fp1 = Eeg(1, "Fp1");
            var line = new MontageLine();
            line.Connect(fp1, new Electrode { ID = 4, Active = false, Type = ElectrodeType.NotPresent }, ReferenceType.G2);
            // Converter with the same ranges as the Eeg helper, used only to turn ADC counts back
            // into microvolts.
            var converter = new ElectrodeAdcConverter(0, 65535, 32768, -3200, 3200, UnitOfMeasure.MicroVolt, 0, 0);

            // Mounted values of 0, 100 and -3200 µV on a G2 line of Fp1.
            var raw = RawDataConverter.ConvertBack(new List<LineData> { new LineData(line, new[] { 0.0, 100.0, -3200.0 }) });

            // 0 µV maps to the logic ground, 32768.
            Assert.Equal(32768, raw[0].Data[0]);
            // 100 µV comes back to within one decimal after subtracting ground and scaling by
            // KRawToDouble.
            Assert.Equal(100.0, (raw[0].Data[1] - 32768) * converter.KRawToDouble, 1);
            // -3200 µV, the physical minimum, maps to LogicMin 0.
            Assert.Equal(0, raw[0].Data[2]);
        }
    }
}
