/*
 * Shared base for the frequency-analysis trend processors. It stores the trend definition and
 * grand epoch period, derives epoch timing values from the FFT epoch length and sample count, and
 * owns one Fft sized to N. ProcessEpoch runs optional detrending and tapering on one epoch,
 * transforms it and returns its PSD. The cross-spectrum variants do the same for two signals and
 * add Psd.ProcessCrossSpectrum. Subclasses implement Process and call these helpers once per
 * epoch, while ProcessMock builds placeholder output without signal data.
 */
using Zendeza.Domain.ComplexTypes;
using Zendeza.Domain.Entities;
using Zendeza.Domain.Types;
using Zendeza.Framework.Calculations;
using Zendeza.Framework.Calculations.Analysis;
using Zendeza.Framework.Calculations.Fourier;
using Zendeza.Services.Eeg.Analyser.Types;
using Zendeza.Services.Eeg.ComplexType;
using System;
using System.Collections.Generic;
using System.Numerics;

namespace Zendeza.Services.Eeg.Analyser.AnalyserProcessors
{
    abstract class AnalyserFrequencyAnalysisProcessorBase : IAnalyserTrendProcessor
    {
        public AnalyserTrendDefinition TrendDefinition;

        public TimeSpan GrandEpochPeriod;

        /// <summary>
        /// Set from GetCalculationType at construction; the subclasses use it to choose between
        /// returning the whole spectrum and returning one value.
        /// </summary>
        public AnalyserCalculationType CalculationType;
        public int N;
        public double Tp;
        public double T;
        public double F;
        public double Fp;
        private Fft fft;

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="AnalyserFrequencyAnalysisProcessorBase"/> class.
        /// </summary>
        /// <param name="trendDefinition">The trend definition.</param>
        /// <param name="grandEpochPeriod">The grand epoch period.</param>
        public AnalyserFrequencyAnalysisProcessorBase(AnalyserTrendDefinition trendDefinition, TimeSpan grandEpochPeriod)
        {
            TrendDefinition = trendDefinition;
            GrandEpochPeriod = grandEpochPeriod;

            // N is the sample count of one FFT epoch and also sizes the Fft instance.
            N = trendDefinition.NumberOfSamplesInEpoch;
            Tp = trendDefinition.CalculationParameters.EpochFft.TotalSeconds;
            // T = Tp / N, F = 1 / Tp and Fp = 1 / T; for example, Tp 2 s and N 512 give T ≈ 0.0039
            // s, F 0.5 and Fp 256.
            T = Tp / (float)N;
            F = 1 / Tp;
            Fp = 1 / T;

            fft = new Fft(N);
            CalculationType = trendDefinition.GetCalculationType();
        }

        #endregion

        /// <summary>
        /// Processes the specified electrode data list.
        /// </summary>
        /// <param name="electrodeDataList">The electrode data list.</param>
        /// <returns></returns>
        public abstract AnalyserTrendData Process(List<ElectrodeData> electrodeDataList);

        /// <summary>
        /// Static, so the mock counter is shared by every processor instance of every derived type.
        /// </summary>
        public static double currVal = 0;

        /// <summary>
        /// Processes the epoch.
        /// </summary>
        /// <param name="x">The x.</param>
        /// <param name="N">The n.</param>
        /// <returns></returns>
        public double[] ProcessEpoch(double[] x, int N)
        {

            // Detrending and tapering return nothing here, so any effect reaches the FFT only
            // through x. The subclasses pass an epoch copied with ToArray, leaving the filtered
            // signal untouched.
            if (TrendDefinition.CalculationParameters.Detrending)
            {
                Detrending.Process(x, N);
            }
            if (TrendDefinition.CalculationParameters.Tapering)
            {
                Tapering.Process(x, N);
            }


            Complex[] fftOfX = fft.DftOttimaTab(x);

            // The PSD is computed with the channel sampling frequency.
            return Psd.Process(fftOfX, TrendDefinition.Channel.SamplingFrequency);
        }

        public Tuple<double[], double[], double[]> ProcessCrossSpectrumEpoch(double[] x, double[] y, int N)
        {

            if (TrendDefinition.CalculationParameters.Detrending)
            {
                Detrending.Process(x, N);
            }
            if (TrendDefinition.CalculationParameters.Tapering)
            {
                Tapering.Process(x, N);
            }


            Complex[] fftOfX = fft.DftOttimaTab(x);


            // y goes through the same optional steps as x before its own transform.
            if (TrendDefinition.CalculationParameters.Detrending)
            {
                Detrending.Process(y, N);
            }
            if (TrendDefinition.CalculationParameters.Tapering)
            {
                Tapering.Process(y, N);
            }
            Complex[] fftOfY = fft.DftOttimaTab(y);


            var xPsd = Psd.Process(fftOfX, TrendDefinition.Channel.SamplingFrequency);
            var yPsd = Psd.Process(fftOfY, TrendDefinition.Channel.SamplingFrequency);
            // Returns the PSDs of x and y and their cross spectrum, in that order.
            var crossSpectrum = Psd.ProcessCrossSpectrum(fftOfX, fftOfY, TrendDefinition.Channel.SamplingFrequency);

            return new Tuple<double[], double[], double[]>(xPsd, yPsd, crossSpectrum);
        }

        public double[] ProcessCrossSpectrumEpochFromSignal(double[] x, double[] y, int N)
        {

            if (TrendDefinition.CalculationParameters.Detrending)
            {
                Detrending.Process(x, N);
            }
            if (TrendDefinition.CalculationParameters.Tapering)
            {
                Tapering.Process(x, N);
            }


            Complex[] fftOfX = fft.DftOttimaTab(x);


            if (TrendDefinition.CalculationParameters.Detrending)
            {
                Detrending.Process(y, N);
            }
            if (TrendDefinition.CalculationParameters.Tapering)
            {
                Tapering.Process(y, N);
            }
            Complex[] fftOfY = fft.DftOttimaTab(y);


            // Only the cross spectrum is computed and returned; the single-signal PSDs are not.
            var crossSpectrum = Psd.ProcessCrossSpectrum(fftOfX, fftOfY, TrendDefinition.Channel.SamplingFrequency);

            return crossSpectrum;
        }

        /// <summary>
        /// Processes the mock.
        /// </summary>
        /// <returns></returns>
        public AnalyserTrendData ProcessMock()
        {
            double[] calculatedValues = null;
            switch (TrendDefinition.TrendType)
            {
                // PSD-shaped mocks return a ramp 0, 1, 2 and so on, of PSD length.
                case AnalyserTrendType.Psd:
                case AnalyserTrendType.AverageCoherence:
                    {
                        int length = Psd.PsdArrayLength(TrendDefinition.NumberOfSamplesInEpoch);
                        calculatedValues = new double[length];
                        for (int i = 0; i < length; i++)
                        {
                            calculatedValues[i] = i;
                        }
                        break;
                    }
                case AnalyserTrendType.AbsolutePower:
                case AnalyserTrendType.Pf:
                case AnalyserTrendType.Mf:
                case AnalyserTrendType.Sef:
                case AnalyserTrendType.Mdf:
                case AnalyserTrendType.RelativePower:
                    {
                        calculatedValues = new double[1];
                        calculatedValues[0] = currVal;
                        // Pre-increment followed by modulo keeps the counter between 0 and 199:
                        // after 199 it becomes 200 % 200 = 0.
                        currVal = (++currVal) % 200;
                        break;
                    }
                // Other trend types get null values.
                default:
                    break;
            }
            return new AnalyserTrendData(TrendDefinition, calculatedValues);
        }
    }
}
