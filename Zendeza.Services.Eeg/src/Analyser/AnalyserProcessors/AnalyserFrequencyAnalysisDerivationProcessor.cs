/*
 * Computes a spectral trend for a two-electrode derivation channel. The channel's first electrode
 * signal minus its second is filtered with the configured high-pass and low-pass settings, then
 * cut into FFT epochs. The per-epoch PSDs from the base class are summed and averaged over the
 * epoch count. The averaged spectrum is returned whole for PSD calculations, or
 * FrequencyParameters reduces it to one scalar chosen by the trend type. The psdValues buffer is
 * instance state reused across calls to Process and is cleared before each accumulation pass.
 */
using Zendeza.Domain.ComplexTypes;
using Zendeza.Domain.Entities;
using Zendeza.Domain.Types;
using Zendeza.Framework.Calculations.Analysis;
using Zendeza.Framework.Filtering.Types;
using Zendeza.Services.Eeg.Analyser.Types;
using Zendeza.Services.Eeg.ComplexType;
using Zendeza.Services.Eeg.Reference;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Filters = Zendeza.Domain.ComplexTypes.Filters;

namespace Zendeza.Services.Eeg.Analyser.AnalyserProcessors
{
    /// <summary>
    /// The analyser frequency derivation processor class.
    /// </summary>
    class AnalyserFrequencyAnalysisDerivationProcessor : AnalyserFrequencyAnalysisProcessorBase
    {
        /// <summary>
        /// Running sum of epoch PSDs, sized by Psd.PsdArrayLength for the epoch sample count. Each
        /// accumulation step reassigns it to a new array.
        /// </summary>
        private double[] psdValues;


        /// <summary>
        /// A single filter set for the one difference signal, built at construction with the
        /// channel sampling frequency.
        /// </summary>
        private Filters filters;
        private SrcMatrix srcMatrix;

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="AnalyserFrequencyAnalysisDerivationProcessor"/> class.
        /// </summary>
        /// <param name="trendDefinition">The trend definition.</param>
        /// <param name="grandEpochPeriod">The grand epoch period.</param>
        /// <param name="srcMatrix">The src matrix.</param>
        /// <param name="notchFilterFrequency">The notch filter frequency.</param>
        public AnalyserFrequencyAnalysisDerivationProcessor(AnalyserTrendDefinition trendDefinition, TimeSpan grandEpochPeriod, SrcMatrix srcMatrix, double notchFilterFrequency) :
            base(trendDefinition, grandEpochPeriod)
        {
            psdValues = InitializePsdValues(trendDefinition);
            filters = InitializeFilters(trendDefinition, notchFilterFrequency);
            this.srcMatrix = srcMatrix;
        }

        /// <summary>
        /// Initializes the filters.
        /// </summary>
        /// <param name="trendDefinition">The trend definition.</param>
        /// <param name="notchFilterFrequency">The notch filter frequency.</param>
        /// <returns></returns>
        private Filters InitializeFilters(AnalyserTrendDefinition trendDefinition, double notchFilterFrequency)
        {
            // The notch type is fixed to None here; the notch setting from
            // CalculationParameters.NotchFilter is passed on each Filters.Process call instead.
            Filters filters = new Filters(FilterType.None, trendDefinition.CalculationParameters.HighPassFilter, trendDefinition.CalculationParameters.LowPassFilter, NotchType.None);
            filters.Initialize(trendDefinition.Channel.SamplingFrequency, notchFilterFrequency);
            return filters;
        }

        /// <summary>
        /// Initializes the psd values.
        /// </summary>
        /// <param name="trendDefinition">The trend definition.</param>
        /// <returns></returns>
        private double[] InitializePsdValues(AnalyserTrendDefinition trendDefinition)
        {
            return new double[Psd.PsdArrayLength(trendDefinition.NumberOfSamplesInEpoch)];
        }

        #endregion


        /// <summary>
        /// Processes the specified electrode data list.
        /// </summary>
        /// <param name="electrodeDataList">The electrode data list.</param>
        /// <returns></returns>
        public override AnalyserTrendData Process(List<ElectrodeData> electrodeDataList)
        {
            // Inactive trends, and SRC referencing without an SRC matrix, yield an all-zero array
            // of PSD length, even for trend types that normally return one value.
            if (!TrendDefinition.IsActive ||
                (TrendDefinition.CalculationParameters.ReferenceType == ReferenceType.SRC && srcMatrix == null))
            {
                return new AnalyserTrendData(TrendDefinition, new double[Psd.PsdArrayLength(TrendDefinition.NumberOfSamplesInEpoch)]);
            }

            // Re-referencing runs before the difference is formed, so the derivation is taken
            // between the re-referenced signals.
            electrodeDataList = ReferenceCalculator.ProcessReference(TrendDefinition.CalculationParameters.ReferenceType, electrodeDataList, srcMatrix?.ID ?? Guid.Empty);

            // Both counts come from the grand epoch period truncated to whole seconds; for
            // example, 10.9 s is passed as 10.
            int fftEpochsInPeriod = TrendDefinition.CalculationParameters.FftEpochsInPeriod((int)GrandEpochPeriod.TotalSeconds);
            int epochShiftInSeconds = TrendDefinition.CalculationParameters.EpochShiftInSeconds((int)GrandEpochPeriod.TotalSeconds);

            int validEpochs = 0;
            foreach (Electrode electrode in TrendDefinition.Channel.Electrodes)
            {
                // Each pass looks up the same two electrodes, positions 0 and 1 of the channel,
                // whatever the loop electrode is. A channel with fewer than two electrodes makes
                // ElementAt(1) throw.
                ElectrodeData ed0 = electrodeDataList.FirstOrDefault(e => e.Electrode == TrendDefinition.Channel.Electrodes.ElementAt(0));
                ElectrodeData ed1 = electrodeDataList.FirstOrDefault(e => e.Electrode == TrendDefinition.Channel.Electrodes.ElementAt(1));
                // A missing signal for either electrode ends the loop without accumulating
                // anything in this pass.
                if(ed0 == null)
                {
                    break;
                }
                if (ed1 == null)
                {
                    break;
                }


                double[] data0 = ed0.Data;
                double[] data1 = ed1.Data;

                // Zip stops at the shorter array, so the difference has the length of the shorter
                // signal; for example, [5, 3] and [2, 1, 4] give [3, 2].
                double[] differentialChannel = data0.Zip(data1, (a, b) => a - b).ToArray();


                int electrodeIndex = TrendDefinition.Channel.Electrodes.IndexOf(electrode);
                double[] filteredData = filters.Process(differentialChannel, TrendDefinition.CalculationParameters.NotchFilter);


                validEpochs = 0;
                int offset = 0;
                // The sum is reset before each pass, so only the last completed pass contributes
                // to the returned spectrum.
                Array.Clear(psdValues, 0, psdValues.Length);
                for (int j = 0; j < fftEpochsInPeriod; j++)
                {
                    // Copies N samples starting at offset. If offset + N runs past the filtered
                    // data, ArraySegment throws, and AnalyserProcessor.ProcessPeriod logs the
                    // error and drops this trend.
                    double[] epochData = new ArraySegment<double>(filteredData, offset, N).ToArray();
                    double[] windowPsdValues = ProcessEpoch(epochData, N);


                    // Zip again truncates to the shorter of the running sum and the epoch PSD.
                    psdValues = psdValues.Zip(windowPsdValues, (a, b) => a + b).ToArray();

                    validEpochs++;
                    // Offset advances by epochShiftInSeconds * N / 2 with integer division; for
                    // example, shift 2 and N 256 move 256 samples, while shift 1 and N 255 move
                    // 127.
                    offset += (epochShiftInSeconds * N) / 2;
                }

            }
            // After a full pass, validEpochs equals fftEpochsInPeriod.
            double[] calculatedValues = ProcessPeriodFromEpochs(psdValues, validEpochs);
            return new AnalyserTrendData(TrendDefinition, calculatedValues);
        }

        /// <summary>
        /// Processes the period from epochs.
        /// </summary>
        /// <param name="psdValues">The psd values.</param>
        /// <param name="numberOfEpochs">The number of epochs.</param>
        /// <returns></returns>
        private double[] ProcessPeriodFromEpochs(double[] psdValues, int numberOfEpochs)
        {
            // Divides the running sum in place to average it, and each index is written by only
            // one iteration; for example, a bin sum of 12 over 4 epochs becomes 3.
            Parallel.For(0, psdValues.Length, i =>
            {
                psdValues[i] /= numberOfEpochs;
            });

            // PSD calculations return the full averaged spectrum; other calculation types collapse
            // it to one number.
            if (CalculationType == AnalyserCalculationType.Psd)
            {
                return psdValues;
            }

            FrequencyBand frequencyBandRange = TrendDefinition.CalculationParameters.FrequencyBand;
            // F, the reciprocal of the FFT epoch length, and the band limits Inf and Sup are
            // passed with the spectrum. The six results map in order to AbsolutePower, Pf, Mf,
            // Sef, Mdf and RelativePower.
            Tuple<double, double, double, double, double, double> frequencyParameters = FrequencyParameters.Process(psdValues, psdValues.Length, F, (double)frequencyBandRange.Inf, (double)frequencyBandRange.Sup);
            switch (TrendDefinition.TrendType)
            {
                case AnalyserTrendType.AbsolutePower:
                    {
                        return new double[] { frequencyParameters.Item1 };
                    }
                case AnalyserTrendType.Pf:
                    {
                        return new double[] { frequencyParameters.Item2 };
                    }
                case AnalyserTrendType.Mf:
                    {
                        return new double[] { frequencyParameters.Item3 };
                    }
                case AnalyserTrendType.Sef:
                    {
                        return new double[] { frequencyParameters.Item4 };
                    }
                case AnalyserTrendType.Mdf:
                    {
                        return new double[] { frequencyParameters.Item5 };
                    }
                case AnalyserTrendType.RelativePower:
                    {
                        return new double[] { frequencyParameters.Item6 };
                    }
                default:
                    // Unlisted trend types yield a single zero.
                    return new double[1];
            }
        }

    }
}
