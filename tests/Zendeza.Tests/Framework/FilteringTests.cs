/*
 * Tests the filter bank and single filters at 512 Hz. Inputs are sums of amplitude-10 sines plus a
 * DC offset. Each output frequency is measured with a single-bin DFT from the third second on,
 * after the filters have had two seconds to settle.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Numerics;
using Xunit;
using Zendeza.Framework.Filtering;
using Zendeza.Framework.Filtering.Types;

namespace Zendeza.Tests.Framework
{
    public class FilteringTests
    {
        const int Fs = 512;

        static double[] Signal(int samples, double offset, params double[] frequencies) =>
            Enumerable.Range(0, samples).Select(n => offset + frequencies.Sum(f => 10 * Math.Sin(2 * Math.PI * f * n / Fs))).ToArray();

        // Amplitude of one frequency over whole seconds of a signal, whatever its phase.
        static double Amplitude(double[] x, int start, double frequency)
        {
            var sum = Complex.Zero;
            for (int n = start; n < x.Length; n++)
                sum += x[n] * Complex.Exp(new Complex(0, -2 * Math.PI * frequency * n / Fs));
            // Correlating with e^(−iωn) and scaling by 2 / N gives the sine's amplitude whatever
            // its phase, e.g. 10 for a 10-amplitude sine over whole seconds.
            return 2 * sum.Magnitude / (x.Length - start);
        }

        [Theory]
        [InlineData(FilterType.Iir)]
        [InlineData(FilterType.Butterworth)]
        [InlineData(FilterType.KaiserFir)]
        public void FilterBankKeepsPassBandAndAttenuatesStopBands(FilterType type)
        {
            var bank = new FilterBank();
            // The bank runs a 30 Hz low cut-off and a 3 Hz high cut-off over a 50-offset signal
            // with 12 Hz and 90 Hz parts. 12 Hz must stay between 7 and 11, 90 Hz must fall below
            // 4, and the mean must fall below 5.
            bank.Initialize(new FilterBankSetting(Fs, type, 30, 3, 50, NotchType.Iir, false));
            var y = bank.Process(Signal(6 * Fs, 50, 12, 90));

            Assert.InRange(Amplitude(y, 2 * Fs, 12), 7, 11);
            Assert.True(Amplitude(y, 2 * Fs, 90) < 4, "low-pass stop band");
            Assert.True(Math.Abs(y.Skip(2 * Fs).Average()) < 5, "high-pass removes the offset");
        }

        [Fact]
        public void NotchRemovesMainsAndZeroFrequencyMeansNoNotch()
        {
            var bank = new FilterBank();
            // With FilterType.None and zero cut-offs only the notch acts: 50 Hz drops below 1
            // while 10 Hz stays near 10.
            bank.Initialize(new FilterBankSetting(Fs, FilterType.None, 0, 0, 50, NotchType.Iir, true));
            var y = bank.Process(Signal(4 * Fs, 0, 10, 50));
            Assert.True(Amplitude(y, 2 * Fs, 50) < 1);
            Assert.InRange(Amplitude(y, 2 * Fs, 10), 9, 11);

            var noNotch = new FilterBank();
            // A notch frequency of 0 with NotchType.None filters nothing, so the 50 Hz sine keeps
            // an amplitude between 9.9 and 10.1.
            noNotch.Initialize(new FilterBankSetting(Fs, FilterType.None, 0, 0, 0, NotchType.None, true));
            Assert.InRange(Amplitude(noNotch.Process(Signal(2 * Fs, 0, 50)), 0, 50), 9.9, 10.1);
        }

        [Fact]
        public void MultiLineFilterBankDropsSettlingSamples()
        {
            var bank = new MultiLineFilterBank();
            bank.Initialize(new List<FilterBankSetting>
            {
                new FilterBankSetting(Fs, FilterType.Iir, 30, 1, 50, NotchType.Iir, false),
                new FilterBankSetting(Fs, FilterType.Butterworth, 30, 1, 50, NotchType.Iir, true),
            });
            Assert.True(bank.TotalFiltersSettlingTime > TimeSpan.Zero);

            var input = Signal(4 * Fs, 100, 10);
            var output = bank.ProcessWithSettlingTime(new List<double[]> { input, (double[])input.Clone() });

            // Each output line is shorter than its input by the settling time plus the delay,
            // converted to samples at 512 Hz and rounded.
            var settling = (int)Math.Round((bank.TotalFiltersSettlingTime + bank.TotalFiltersDelay).TotalSeconds * Fs);
            Assert.All(output, line => Assert.Equal(input.Length - settling, line.Length));
            // Only settled samples are left: the offset (100) is mostly gone from the very first ones.
            Assert.All(output, line => Assert.True(Math.Abs(line.Take(Fs / 10).Average()) < 20));
        }

        [Fact]
        public void IirLowPassFiltersOneSampleBlocks()
        {
            var bySample = new IirLowPass(Fs, 30);
            var byBlock = new IirLowPass(Fs, 30);
            var x = Signal(8, 5, 12);
            // Sample by sample must equal one-element blocks, so ProcessSamples carries the filter
            // state across calls.
            Assert.Equal(x.Select(bySample.ProcessSample).ToArray(), x.Select(v => byBlock.ProcessSamples(new[] { v })[0]).ToArray());
        }

        [Fact]
        public void NotchFiltersOneSampleBlocks()
        {
            var bySample = new NotchFilter(Fs, 50) { Enabled = true };
            var byBlock = new NotchFilter(Fs, 50) { Enabled = true };
            var x = Signal(8, 5, 50);
            Assert.Equal(x.Select(bySample.ProcessSample).ToArray(), x.Select(v => byBlock.ProcessSamples(new[] { v })[0]).ToArray());
        }

        [Fact]
        public void KaiserHighPassWithoutLowPassKeepsThePassBand()
        {
            var bank = new FilterBank();
            // A high-pass at 10 Hz with no low-pass leaves 40 Hz at an amplitude between 9 and 11.
            bank.Initialize(new FilterBankSetting(Fs, FilterType.KaiserFir, 0, 10, 50, NotchType.Iir, false));
            var y = bank.Process(Signal(6 * Fs, 50, 40));
            Assert.InRange(Amplitude(y, 2 * Fs, 40), 9, 11);
        }
    }
}
