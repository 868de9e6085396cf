/*
 * Checks the spectral tools on synthetic signals: PSD from the FFT, band parameters, detrending
 * and tapering, cross-spectrum and coherence. It also checks R–R intervals measured by Tachogram
 * on pulse trains.
 */
using System;
using System.Linq;
using Xunit;
using Zendeza.Framework.Calculations.Analysis;
using Zendeza.Framework.Calculations.Fourier;

namespace Zendeza.Tests.Framework
{
    public class AnalysisTests
    {
        static double[] Sine(int n, int fs, double f, double a) =>
            Enumerable.Range(0, n).Select(i => a * Math.Sin(2 * Math.PI * f * i / fs)).ToArray();

        [Fact]
        public void PsdOfSinePeaksAtItsFrequencyAndKeepsItsPower()
        {
            const int fs = 250, n = 500; // 2 s epoch, not a power of two
            var x = Sine(n, fs, 10, 10);
            // With 250 Hz and 500 samples the PSD bins are 250 / 500 = 0.5 Hz apart.
            var psd = Psd.Process(new Fft(n).DftOttimaTab(x), fs);
            Assert.Equal(Psd.PsdArrayLength(n), psd.Length);

            // Arguments are the PSD, its length, the 0.5 Hz resolution and the 1–40 Hz band. Item1
            // is the band power, Item2 the peak frequency and Item6 the percentage of power inside
            // the band.
            var p = FrequencyParameters.Process(psd, psd.Length, (double)fs / n, 1, 40);
            Assert.Equal(10, p.Item2, 6);              // peak frequency
            // A sine of amplitude 10 has power 10² / 2 = 50.
            Assert.Equal(50, p.Item1, 3);              // band power = A^2/2
            Assert.InRange(p.Item6, 99.9, 100.0);     // all of it in the band

            var tapered = (double[])x.Clone();
            Detrending.Process(tapered, n);
            Tapering.Process(tapered, n);
            var taperedPsd = Psd.Process(new Fft(n).DftOttimaTab(tapered), fs);
            // After detrending and tapering, the peak still sits at 10 Hz.
            Assert.Equal(10, FrequencyParameters.Process(taperedPsd, taperedPsd.Length, 0.5, 1, 40).Item2, 6);
        }

        [Fact]
        public void CrossSpectrumOfASignalWithItselfIsItsPsd()
        {
            const int fs = 256, n = 512;
            var x = Sine(n, fs, 7, 3).Zip(Sine(n, fs, 20, 1), (a, b) => a + b).ToArray();
            var spectrum = new Fft(n).DftOttimaTab(x);

            var psd = Psd.Process(spectrum, fs);
            // A spectrum crossed with itself equals its PSD bin by bin. Coherence over 5–25 Hz, at
            // 256 / 512 = 0.5 Hz resolution, is therefore 1.
            var cross = Psd.ProcessCrossSpectrum(spectrum, spectrum, fs);
            for (int k = 0; k < psd.Length; k++)
                Assert.Equal(psd[k], cross[k], 9);
            Assert.Equal(1, Coherence.Process(psd, psd, cross, 0.5, 5, 25), 9);
        }

        // Spikes at the given sample positions, 3 samples wide.
        static double[] PulseTrain(int n, params int[] peaks)
        {
            var x = new double[n];
            foreach (var p in peaks)
            {
                x[p - 1] = 500; x[p] = 1000; x[p + 1] = 500;
            }
            return x;
        }

        /// <summary>
        /// Peak positions are first plus a cyclic running sum of intervals. Peaks(100, 8, 205, 256)
        /// gives 100, 305, 561, 766, 1022, 1227, 1483, 1688: seven intervals, four of 205 and three
        /// of 256.
        /// </summary>
        static int[] Peaks(int first, int count, params int[] intervals) =>
            Enumerable.Range(0, count).Select(i => first + Enumerable.Range(0, i).Sum(j => intervals[j % intervals.Length])).ToArray();

        [Fact]
        public void TachogramMeasuresRrIntervalsOfEachChannelOnItsOwn()
        {
            const int fs = 256, n = 8 * fs;
            var slow = PulseTrain(n, Peaks(100, 8, 205, 256));   // 0.80 s and 1.00 s
            // Fifteen peaks 128 samples apart end at 100 + 14 × 128 = 1892, inside the 2048-sample
            // signal.
            var fast = PulseTrain(n, Peaks(100, 15, 128));       // 0.50 s

            var first = new Tachogram();
            var second = new Tachogram();
            // At 256 Hz the two Init arguments truncate to 12 and 76 samples.
            first.Init((int)(0.05 * fs), (int)(0.3 * fs));
            second.Init((int)(0.05 * fs), (int)(0.3 * fs));
            first.Process(slow, Rectify.Process(slow, n), n, 0, fs);
            second.Process(fast, Rectify.Process(fast, n), n, 0, fs);

            // Minimum is 205 / 256 ≈ 0.80 s, maximum 256 / 256 = 1.00 s, and the average is (4 ×
            // 205 + 3 × 256) / 7 / 256.
            Assert.Equal(205.0 / fs, first.Min, 2);
            Assert.Equal(1.0, first.Max, 2);
            Assert.Equal((4 * 205.0 + 3 * 256.0) / 7 / fs, first.Avg, 2);
            // The second instance only ever sees the 0.5 s train, so separate Tachogram objects
            // keep separate results.
            Assert.Equal(0.5, second.Min, 2);
            Assert.Equal(0.5, second.Max, 2);
        }
    }
}
