/*
 * Computes one coherence value per call for a two-electrode channel. The constructor builds one
 * band filter per electrode and three spectrum accumulators sized by Psd.PsdArrayLength. Process
 * re-references the incoming data, filters both electrodes over the whole buffer, then slides an
 * epoch window across them. For each window, ProcessCrossSpectrumEpoch returns X, Y and cross
 * spectra, which are summed into the accumulator fields. ProcessPeriodFromEpochs averages those
 * sums by the epoch count and hands them to Coherence.Process for the configured frequency band.
 * An inactive trend, or an SRC reference with no matrix, yields a zero-filled array instead.
 */
using Zendeza.Domain.ComplexTypes;
using Zendeza.Domain.Entities;
using Zendeza.Domain.Types;
using Zendeza.Framework.Calculations.Analysis;
using Zendeza.Services.Eeg.ComplexType;
using Zendeza.Services.Eeg.Reference;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Zendeza.Services.Eeg.Analyser.AnalyserProcessors
{
    /// <summary>
    /// Processor for Average Coherence.
    /// </summary>
    internal class AnalyserAverageCoherenceProcessor : AnalyserFrequencyAnalysisProcessorBase
    {
        /// <summary>
        /// These fields hold the running sums of the per-epoch X, Y and cross spectra for the
        /// current call. Each epoch replaces the references with new arrays, and
        /// ProcessPeriodFromEpochs then divides them in place.
        /// </summary>
        private Double[] psdValuesX;
        private Double[] psdValuesY;
        private Double[] psdValuesXY;
        /// <summary>
        /// One filter per channel electrode, in Channel.Electrodes order; Process uses only the
        /// first two.
        /// </summary>
        private List<Zendeza.Domain.ComplexTypes.Filters> filtersList;
        private SrcMatrix srcMatrix;

        public AnalyserAverageCoherenceProcessor(AnalyserTrendDefinition trendDefinition, TimeSpan grandEpochPeriod, Zendeza.Domain.Entities.SrcMatrix srcMatrix, Double notchFilterFrequency)
            : base(trendDefinition, grandEpochPeriod)
        {
            // An inactive trend skips all setup, leaving the filters and accumulators null.
            // Process tests IsActive first, so it never reaches them in that state.
            if (!trendDefinition.IsActive)
            {
                return;
            }

            this.InitializePsdValuesList(trendDefinition);
            this.filtersList = this.InitializeFilters(trendDefinition, notchFilterFrequency);
            this.srcMatrix = srcMatrix;
        }

        /// <summary>
        /// Build input filter for trend calculation (one filter for each electrode)
        /// </summary>
        /// <param name="trendDefinition"></param>
        /// <returns></returns>
        private List<Zendeza.Domain.ComplexTypes.Filters> InitializeFilters(AnalyserTrendDefinition trendDefinition, Double notchFilterFrequency)
        {
            var result = new List<Zendeza.Domain.ComplexTypes.Filters>();

            foreach (var electrode in trendDefinition.Channel.Electrodes)
            {
                var filter = new Zendeza.Domain.ComplexTypes.Filters(Zendeza.Framework.Filtering.Types.FilterType.None, trendDefinition.CalculationParameters.HighPassFilter, trendDefinition.CalculationParameters.LowPassFilter, Zendeza.Framework.Filtering.Types.NotchType.None);
                filter.Initialize(trendDefinition.Channel.SamplingFrequency, notchFilterFrequency);
                result.Add(filter);
            }

            return result;
        }

        private void InitializePsdValuesList(AnalyserTrendDefinition trendDefinition)
        {
            // All three accumulators share this length, which is also the length of the zero
            // result Process returns when it cannot compute.
            var arrayLength = Psd.PsdArrayLength(trendDefinition.NumberOfSamplesInEpoch);
            this.psdValuesX = new Double[arrayLength];
            this.psdValuesY = new Double[arrayLength];
            this.psdValuesXY = new Double[arrayLength];
        }

        /// <summary>
        /// Process the average coherence.
        /// </summary>
        /// <param name="electrodeDataList"></param>
        /// <returns></returns>
        public override AnalyserTrendData Process(List<ElectrodeData> electrodeDataList)
        {
            // && binds tighter than ||, so this reads: inactive, or SRC reference with no matrix
            // loaded. The fallback is a zero array of PsdArrayLength entries rather than the
            // single computed value.
            if (!this.TrendDefinition.IsActive || TrendDefinition.CalculationParameters.ReferenceType == Zendeza.Domain.Types.ReferenceType.SRC && this.srcMatrix == null)
            {
                return new AnalyserTrendData(this.TrendDefinition, new double[Psd.PsdArrayLength(this.TrendDefinition.NumberOfSamplesInEpoch)]);
            }

            // Re-referencing happens before any electrode lookup; the matrix ID is passed through
            // when a matrix is set.
            electrodeDataList = ReferenceCalculator.ProcessReference(TrendDefinition.CalculationParameters.ReferenceType, electrodeDataList, this.srcMatrix?.ID ?? Guid.Empty);

            // Both counts derive from the grand epoch period truncated to whole seconds.
            var numberOfEpochs = TrendDefinition.CalculationParameters.EpochsInPeriod((int)this.GrandEpochPeriod.TotalSeconds);
            var epochShiftSeconds = TrendDefinition.CalculationParameters.EpochShiftInSeconds((int)this.GrandEpochPeriod.TotalSeconds);

            // The channel must list at least two electrodes; the first and second are matched by
            // electrode identity in the re-referenced list.
            var firstElectrodeData = electrodeDataList.FirstOrDefault(e => e.Electrode == this.TrendDefinition.Channel.Electrodes.ElementAt(0));
            var secondElectrodeData = electrodeDataList.FirstOrDefault(e => e.Electrode == this.TrendDefinition.Channel.Electrodes.ElementAt(1));

            if (firstElectrodeData == null || secondElectrodeData == null)
            {
                return new AnalyserTrendData(this.TrendDefinition, new double[Psd.PsdArrayLength(this.TrendDefinition.NumberOfSamplesInEpoch)]);
            }

            var firstElectrodeEegData = firstElectrodeData.Data;
            var secondElectrodeEegData = secondElectrodeData.Data;

            if (firstElectrodeEegData == null || secondElectrodeEegData == null)
            {
                return new AnalyserTrendData(this.TrendDefinition, new double[Psd.PsdArrayLength(this.TrendDefinition.NumberOfSamplesInEpoch)]);
            }

            // Filtering runs over the full buffer before it is cut into epochs, and each electrode
            // uses its own filter instance.
            var firstChannelFilteredEegData = this.filtersList.ElementAt(0).Process(firstElectrodeEegData, TrendDefinition.CalculationParameters.NotchFilter);
            var secondChannelFilteredEegData = this.filtersList.ElementAt(1).Process(secondElectrodeEegData, TrendDefinition.CalculationParameters.NotchFilter);

            int epochCounter = 0;
            int dataIndex = 0;

            // The accumulators still hold the previous call's averaged values, so they must be
            // zeroed before summing.
            Array.Clear(this.psdValuesX, 0, this.psdValuesX.Length);
            Array.Clear(this.psdValuesY, 0, this.psdValuesY.Length);
            Array.Clear(this.psdValuesXY, 0, this.psdValuesXY.Length);

            for (int i = 0; i < numberOfEpochs; i++)
            {
                // Each window copies N samples starting at dataIndex. The filtered buffers must
                // hold dataIndex + N samples for every epoch, or ArraySegment throws.
                var firstElectrodeEpochData = new ArraySegment<double>(firstChannelFilteredEegData, dataIndex, N).ToArray();
                var secondElectrodeEpochData = new ArraySegment<double>(secondChannelFilteredEegData, dataIndex, N).ToArray();

                var epochPsdData = this.ProcessCrossSpectrumEpoch(firstElectrodeEpochData, secondElectrodeEpochData, N);

                var periodPsdXValues = this.psdValuesX;
                var periodPsdYValues = this.psdValuesY;
                var periodPsdXYValues = this.psdValuesXY;

                // Zip builds new arrays as long as the shorter input, so the sums rely on the
                // epoch spectra matching the accumulator length.
                this.psdValuesX = epochPsdData.Item1.Zip(periodPsdXValues, (a, b) => a + b).ToArray();
                this.psdValuesY = epochPsdData.Item2.Zip(periodPsdYValues, (a, b) => a + b).ToArray();
                this.psdValuesXY = epochPsdData.Item3.Zip(periodPsdXYValues, (a, b) => a + b).ToArray();

                epochCounter++;
                // The window advances by epochShiftSeconds * N / 2 samples with integer division;
                // for example, a shift of 2 with N = 256 moves 256 samples.
                dataIndex += (epochShiftSeconds * N) / 2;
            }

            var calculatedData = this.ProcessPeriodFromEpochs(this.psdValuesX, this.psdValuesY, this.psdValuesXY, epochCounter);

            return new AnalyserTrendData(this.TrendDefinition, calculatedData);
        }

        /// <summary>
        /// Divides each summed spectrum in place by the epoch count to get mean spectra. It then
        /// reduces them to one coherence value between the band's Inf and Sup, passing F along.
        /// </summary>
        private double[] ProcessPeriodFromEpochs(double[] calculatedValuesX, double[] calculatedValuesY, double[] calculatedValuesXY, int numberOfEpochs)
        {
            // Each index is divided by exactly one iteration, and the three loops touch separate
            // arrays, so no element is shared between threads.
            Parallel.For(0, calculatedValuesX.Length, i =>
            {
                calculatedValuesX[i] /= numberOfEpochs;
            });

            Parallel.For(0, calculatedValuesY.Length, i =>
            {
                calculatedValuesY[i] /= numberOfEpochs;
            });

            Parallel.For(0, calculatedValuesXY.Length, i =>
            {
                calculatedValuesXY[i] /= numberOfEpochs;
            });

            var frequencyBand = TrendDefinition.CalculationParameters.FrequencyBand;
            var calculatedValue = Coherence.Process(calculatedValuesX, calculatedValuesY, calculatedValuesXY, this.F, (double)frequencyBand.Inf, (double)frequencyBand.Sup);

            return new[] { calculatedValue };
        }
    }
}
