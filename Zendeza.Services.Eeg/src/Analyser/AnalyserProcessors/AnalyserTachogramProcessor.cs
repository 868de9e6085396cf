/*
 * Derives heart-interval trends from the channel's first electrode. Process cuts that electrode's
 * block into whole two-second chunks and rectifies each chunk. It then removes the chunk mean,
 * filters the chunk with a Kaiser FIR filter, and feeds both results to a Tachogram that persists
 * across calls, along with a running sample position. Per-chunk Max, Min and Avg from the
 * tachogram are combined into block extremes and a block mean. These are reported as they are, or
 * converted to beats per minute as 60 divided by the value.
 */
using Zendeza.Domain.ComplexTypes;
using Zendeza.Domain.Entities;
using Zendeza.Domain.Types;
using Zendeza.Framework.Calculations;
using Zendeza.Framework.Calculations.Analysis;
using Zendeza.Framework.Filtering.Types;
using Zendeza.Services.Eeg.Analyser.Types;
using Zendeza.Services.Eeg.ComplexType;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Zendeza.Services.Eeg.Analyser.AnalyserProcessors
{
    internal class AnalyserTachogramProcessor : IAnalyserTrendProcessor
    {
        private AnalyserTrendDefinition trendDefinition;
        private TimeSpan grandEpochPeriod;
        private int fSampling;
        /// <summary>
        /// Absolute position of the next chunk's first sample. It is kept across calls so the
        /// tachogram sees one continuous timeline, and it advances only for chunks actually
        /// processed.
        /// </summary>
        private int currentSample;

        private Tachogram tachogram;

        private List<double[]> calculatedValuesList;

        private Zendeza.Domain.ComplexTypes.Filters filters;

        private AnalyserCalculationType calculationType;

        /// <summary>
        /// Fixed band for the ECG filter, passed as 10 high-pass and 20 low-pass, independent of
        /// the trend's calculation parameters.
        /// </summary>
        const decimal fLowPass = 20;
        const decimal fHighPass = 10;

        public AnalyserTachogramProcessor(AnalyserTrendDefinition trendDefinition, TimeSpan grandEpochPeriod, double notchFilterFrequency)
        {
            this.trendDefinition = trendDefinition;
            this.grandEpochPeriod = grandEpochPeriod;

            calculatedValuesList = new List<double[]>();

            foreach (var el in trendDefinition.Channel.Electrodes)
            {
                calculatedValuesList.Add(new double[3]);
            }

            fSampling = trendDefinition.Channel.SamplingFrequency;

            currentSample = 0;

            filters = InitializeFilters(trendDefinition, notchFilterFrequency);

            tachogram = InitializeTachogram(trendDefinition);
        }

        private Zendeza.Domain.ComplexTypes.Filters InitializeFilters(AnalyserTrendDefinition trendDefinition, double notchFilterFrequency)
        {
            Zendeza.Domain.ComplexTypes.Filters f = new Filters(FilterType.KaiserFir, fHighPass, fLowPass, NotchType.None);
            f.Initialize(trendDefinition.Channel.SamplingFrequency, notchFilterFrequency);

            return f;
        }

        private Tachogram InitializeTachogram(AnalyserTrendDefinition trendDefinition)
        {
            Tachogram t = new Tachogram();

            // Tachogram parameters in samples: at 256 Hz these are (int)12.8 = 12 and (int)76.8 =
            // 76.
            int avg = (int)(0.05 * fSampling);
            int max = (int)(0.3 * fSampling);

            t.Init(avg, max);

            return t;
        }

        public AnalyserTrendData Process(List<ElectrodeData> electrodeDataList)
        {
            if (!trendDefinition.IsActive)
            {
                return new AnalyserTrendData(trendDefinition, new double[] { 0 });
            }

            var ecgElectrode = trendDefinition.Channel.Electrodes.First();

            var electrodeData = electrodeDataList.FirstOrDefault(e => e.Electrode == ecgElectrode);

            if (electrodeData == null)
            {
                return new AnalyserTrendData(trendDefinition, new double[] { 0 });
            }

            double max = 0;
            double min = double.MaxValue;
            double avg = 0;

            try
            {
                // Chunks are two seconds long, and samples after the last whole chunk are ignored.
                // At 256 Hz, a 1300-sample block gives 1300 / 512 = 2 chunks and drops the last
                // 276 samples.
                int sampleCount = fSampling * 2;
                int iterationsCount = electrodeData.Data.Length / sampleCount;
                int avgSamples = 0;
                int indexStart = 0;

                for (int indexGlobal = 0; indexGlobal < iterationsCount; ++indexGlobal)
                {
                    var chunk = (new ArraySegment<double>(electrodeData.Data, indexStart, sampleCount)).ToArray();

                    // Rectification receives the chunk before the mean subtraction below changes
                    // it in place. ArraySegment.ToArray gives a separate array, so
                    // electrodeData.Data itself is not altered.
                    var sample = Rectify.Process(chunk, chunk.Length);

                    double m = chunk.Average();

                    for (int index = 0; index < chunk.Length; index++)
                    {
                        //Sottraggo la media per eliminare la componente DC.
                        chunk[index] -= m;
                    }

                    var filteredEcg = filters.Process(chunk, false);

                    tachogram.Process(filteredEcg, sample, sampleCount, currentSample, fSampling);

                    currentSample += chunk.Length;

                    if (tachogram.Max > max)
                    {
                        max = tachogram.Max;
                    }

                    // min starts at double.MaxValue so the first processed chunk sets it.
                    if (tachogram.Min < min)
                    {
                        min = tachogram.Min;
                    }

                    // The block mean is the mean of per-chunk tachogram averages.
                    avg += tachogram.Avg;
                    ++avgSamples;
                    indexStart += sampleCount;
                }

                if (avgSamples > 0)
                {
                    avg /= avgSamples;
                }
                else
                {
                    // With no whole chunk, min is reset so every trend type reports 0 instead of
                    // double.MaxValue.
                    min = 0;
                }

            }
            catch (Exception)
            {
                // No valid result for this block
                return new AnalyserTrendData(trendDefinition, new double[] { 0 });
            }


            double value;

            // Rate and interval are inverse, so the maximum rate comes from the minimum interval
            // and vice versa. For example, a minimum of 0.5 gives 60 / 0.5 = 120 bpm. A zero value
            // gives 0 instead of a division.
            switch (trendDefinition.TrendType)
            {
                case AnalyserTrendType.TachogramMax_bpm:
                    value = min != 0 ? 60.0D / min : 0;
                    break;
                case AnalyserTrendType.TachogramMin_bpm:
                    value = max != 0 ? 60.0D / max : 0;
                    break;
                case AnalyserTrendType.TachogramMean_bpm:
                    value = avg != 0 ? 60.0D / avg : 0;
                    break;
                case AnalyserTrendType.TachogramMax_sec:
                    value = max;
                    break;
                case AnalyserTrendType.TachogramMin_sec:
                    value = min;
                    break;
                case AnalyserTrendType.TachogramMean_sec:
                    value = avg;
                    break;
                // Non-tachogram trend types yield 0.
                default:
                    return new AnalyserTrendData(trendDefinition, new double[] { 0 });
            }

            return new AnalyserTrendData(trendDefinition, new double[] { value });
        }

        /// <summary>
        /// Static counter shared by all instances of this class and separate from the signal
        /// processor's counter. It returns 1 to 127, then 0.
        /// </summary>
        static double val = 0;
        public AnalyserTrendData ProcessMock()
        {
            val = (val + 1) % 128;

            return new AnalyserTrendData(trendDefinition, new double[] { val });
        }
    }
}
