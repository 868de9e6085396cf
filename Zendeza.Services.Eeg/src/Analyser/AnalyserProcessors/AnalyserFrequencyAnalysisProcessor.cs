/*
 * Computes a spectral trend for a monopolar or group channel. Each electrode's signal is
 * re-referenced, filtered and split into FFT epochs, and its epoch PSDs are summed and averaged. A
 * monopolar channel takes the spectrum of the first electrode that had data; a group channel
 * averages, bin by bin, the spectra of all electrodes that had data. The result is the whole
 * spectrum for PSD calculations, or one scalar from FrequencyParameters chosen by the trend type.
 * Per-electrode PSD buffers and filter sets live in lists indexed by the electrode's position in
 * the channel, and both are created only when the trend is active.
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
    /// The analyser frequency processor class.
    /// </summary>
    class AnalyserFrequencyAnalysisProcessor : AnalyserFrequencyAnalysisProcessorBase
    {
        /// <summary>
        /// One running PSD sum per channel electrode, stored at the same index as the electrode in
        /// Channel.Electrodes. Accumulation replaces entries with new arrays.
        /// </summary>
        private List<double[]> psdValuesList;

        /// <summary>
        /// One filter set per electrode, so each electrode's signal goes through its own Filters
        /// object; indexed the same way as psdValuesList.
        /// </summary>
        private List<Filters> filtersList;
        private SrcMatrix srcMatrix;

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="AnalyserFrequencyAnalysisProcessor"/> class.
        /// </summary>
        /// <param name="trendDefinition">The trend definition.</param>
        /// <param name="grandEpochPeriod">The grand epoch period.</param>
        /// <param name="srcMatrix">The src matrix.</param>
        /// <param name="notchFilterFrequency">The notch filter frequency.</param>
        public AnalyserFrequencyAnalysisProcessor(AnalyserTrendDefinition trendDefinition, TimeSpan grandEpochPeriod, SrcMatrix srcMatrix, double notchFilterFrequency) :
            base(trendDefinition, grandEpochPeriod)
        {
            // An inactive trend leaves both lists and srcMatrix unset. Process checks IsActive
            // first, so it never reaches them.
            if (!trendDefinition.IsActive)
            {
                return;
            }

            psdValuesList = InitializePsdValuesList(trendDefinition);
            filtersList = InitializeFilters(trendDefinition, notchFilterFrequency);
            this.srcMatrix = srcMatrix;
        }

        /// <summary>
        /// Initializes the filters.
        /// </summary>
        /// <param name="trendDefinition">The trend definition.</param>
        /// <param name="notchFilterFrequency">The notch filter frequency.</param>
        /// <returns></returns>
        private List<Filters> InitializeFilters(AnalyserTrendDefinition trendDefinition, double notchFilterFrequency)
        {
            List<Filters> list = new List<Filters>();
            foreach (var item in trendDefinition.Channel.Electrodes)
            {

                // The notch type is fixed to None here; the configured notch setting is passed on
                // each Filters.Process call instead.
                Filters filters = new Filters(FilterType.None, trendDefinition.CalculationParameters.HighPassFilter, trendDefinition.CalculationParameters.LowPassFilter, NotchType.None);
                filters.Initialize(trendDefinition.Channel.SamplingFrequency, notchFilterFrequency);
                list.Add(filters);
            }
            return list;
        }

        /// <summary>
        /// Initializes the psd values list.
        /// </summary>
        /// <param name="trendDefinition">The trend definition.</param>
        /// <returns></returns>
        private List<double[]> InitializePsdValuesList(AnalyserTrendDefinition trendDefinition)
        {
            List<double[]> list = new List<double[]>();
            // Every buffer gets the same PSD length, which the bin-wise sum for group channels
            // relies on.
            int length = Psd.PsdArrayLength(trendDefinition.NumberOfSamplesInEpoch);
            foreach (var item in trendDefinition.Channel.Electrodes)
            {
                list.Add(new double[length]);
            }
            return list;
        }

        #endregion

        /// <summary>
        /// Processes the specified electrode data list.
        /// </summary>
        /// <param name="electrodeDataList">The electrode data list.</param>
        /// <returns></returns>
        public override AnalyserTrendData Process(List<ElectrodeData> electrodeDataList)
        {
            // Inactive trends, and SRC referencing without an SRC matrix, return zeros of PSD
            // length whatever the trend type.
            if (!TrendDefinition.IsActive ||
                (TrendDefinition.CalculationParameters.ReferenceType == ReferenceType.SRC && srcMatrix == null))
            {
                return new AnalyserTrendData(TrendDefinition, new double[Psd.PsdArrayLength(TrendDefinition.NumberOfSamplesInEpoch)]);
            }

            // Re-referencing replaces the input list before any electrode lookup.
            electrodeDataList = ReferenceCalculator.ProcessReference(TrendDefinition.CalculationParameters.ReferenceType, electrodeDataList, srcMatrix?.ID ?? Guid.Empty);

            // Both counts use the grand epoch period truncated to whole seconds.
            int fftEpochsInPeriod = TrendDefinition.CalculationParameters.FftEpochsInPeriod((int)GrandEpochPeriod.TotalSeconds);
            int epochShiftInSeconds = TrendDefinition.CalculationParameters.EpochShiftInSeconds((int)GrandEpochPeriod.TotalSeconds);

            int validEpochs = 0;
            List<double[]> processedPsdValues = new List<double[]>();
            foreach (Electrode electrode in TrendDefinition.Channel.Electrodes)
            {
                // Electrodes without data are skipped, so they neither add to processedPsdValues
                // nor count toward the group average.
                ElectrodeData ed = electrodeDataList.FirstOrDefault(e => e.Electrode == electrode);
                if(ed == null)
                {
                    continue;
                }

                double[] data = ed.Data;


                // The electrode's position in the channel selects the matching filter set and PSD
                // buffer.
                int electrodeIndex = TrendDefinition.Channel.Electrodes.IndexOf(electrode);
                double[] filteredData = filtersList.ElementAt(electrodeIndex).Process(data, TrendDefinition.CalculationParameters.NotchFilter);


                // Reset per electrode. Every electrode runs the same fftEpochsInPeriod iterations,
                // so the value left after the loop is the same for all processed electrodes.
                validEpochs = 0;
                int offset = 0;
                // The buffer is cleared before accumulation, so values from the previous Process
                // call, which were divided in place, do not carry over.
                Array.Clear(psdValuesList[electrodeIndex], 0, psdValuesList[electrodeIndex].Length);
                for (int j = 0; j < fftEpochsInPeriod; j++)
                {
                    // Copies N samples from offset. Running past the end of the data makes
                    // ArraySegment throw, and AnalyserProcessor.ProcessPeriod then drops the whole
                    // trend.
                    double[] epochData = new ArraySegment<double>(filteredData, offset, N).ToArray();
                    double[] psdOfThisElectrode = psdValuesList.ElementAt(electrodeIndex);
                    double[] windowPsdValues = ProcessEpoch(epochData, N);

                    // The sum becomes a new array stored back into the list; Zip keeps the shorter
                    // length of the two arrays.
                    psdValuesList[electrodeIndex] = windowPsdValues.Zip(psdOfThisElectrode, (a, b) => a + b).ToArray();

                    validEpochs++;
                    // Integer step of epochShiftInSeconds * N / 2 samples; for example, shift 3
                    // and N 100 give 150.
                    offset += (epochShiftInSeconds * N) / 2;
                }
                // The list holds the same array reference as psdValuesList, so the later in-place
                // averaging also changes the stored buffer.
                processedPsdValues.Add(psdValuesList[electrodeIndex]);
            }
            // If no electrode had data, a zero array of PSD length is returned instead of
            // averaging over nothing.
            if (processedPsdValues.Count == 0)
            {
                return new AnalyserTrendData(TrendDefinition, new double[Psd.PsdArrayLength(TrendDefinition.NumberOfSamplesInEpoch)]);
            }
            double[] calculatedValues = ProcessPeriodFromEpochs(processedPsdValues, validEpochs);
            return new AnalyserTrendData(TrendDefinition, calculatedValues);
        }

        /// <summary>
        /// Processes the period from epochs.
        /// </summary>
        /// <param name="calculatedValues">The calculated values.</param>
        /// <param name="numberOfEpochs">The number of epochs.</param>
        /// <returns></returns>
        private double[] ProcessPeriodFromEpochs(List<double[]> calculatedValues, int numberOfEpochs)
        {
            // Each electrode's sum is divided in place by the epoch count; for example, 10 over 5
            // epochs gives 2.
            foreach (var item in calculatedValues)
            {
                Parallel.For(0, item.Length, i =>
                {
                    item[i] /= numberOfEpochs;
                });
            }

            double[] channelCalculatedValues = null;


            switch (TrendDefinition.Channel.ChannelType)
            {
                case AnalyserChannelType.Monopolar:
                    {
                        // Monopolar uses the first processed spectrum, which belongs to the first
                        // channel electrode that had data.
                        channelCalculatedValues = calculatedValues.ElementAt(0);
                        break;
                    }
                case AnalyserChannelType.Group:
                    {
                        channelCalculatedValues = calculatedValues.ElementAt(0);
                        // Bin-wise sum over the remaining electrodes. From the first addition on,
                        // Zip produces new arrays, so the sum leaves the per-electrode spectra
                        // unchanged.
                        foreach (var item in calculatedValues.Skip(1))
                        {
                            channelCalculatedValues = channelCalculatedValues.Zip(item, (a, b) => a + b).ToArray();
                        }
                        Parallel.For(0, channelCalculatedValues.Length, i =>
                        {
                            // Divides by the number of processed electrodes, not the channel size;
                            // for example, bins 3, 6 and 9 from three electrodes give 6.
                            channelCalculatedValues[i] /= calculatedValues.Count;
                        });
                        break;
                    }
            }

            // PSD calculations return the averaged spectrum whole.
            if (CalculationType == AnalyserCalculationType.Psd)
            {
                return channelCalculatedValues;
            }

            FrequencyBand frequencyBandRange = TrendDefinition.CalculationParameters.FrequencyBand;
            // F and the band limits Inf and Sup go with the spectrum. The six tuple items map in
            // order to AbsolutePower, Pf, Mf, Sef, Mdf and RelativePower.
            Tuple<double, double, double, double, double, double> frequencyParameters = FrequencyParameters.Process(channelCalculatedValues, channelCalculatedValues.Length, F, (double)frequencyBandRange.Inf, (double)frequencyBandRange.Sup);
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
                    // Other trend types get a single zero.
                    return new double[1];
            }
        }
    }
}
