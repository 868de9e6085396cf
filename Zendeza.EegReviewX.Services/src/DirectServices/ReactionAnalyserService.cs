/*
 * Measures how EEG band power changes around a time position. For each montage line it averages
 * power spectra over 2-second epochs in a window before the position and in a window after it,
 * then reports the relative change per frequency band. Process does this for every line the trace
 * data service returns and pairs each result with the line's label and an eligibility flag.
 * ProcessSpectrum returns only the averaged pre and post spectra for one line. Both methods derive
 * their windows from the settings in the same way and share one Fft instance sized to a single
 * epoch at the sampling frequency given at construction.
 */
using Zendeza.Domain.Entities;
using Zendeza.Framework.Calculations.Analysis;
using Zendeza.Framework.Calculations.Fourier;
using Zendeza.Services.Eeg.ComplexType;
using Zendeza.Services.Settings.Types;
using Zendeza.EegReviewX.Services.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Zendeza.Services.Settings.Objects;

namespace Zendeza.EegReviewX.Services.DirectServices
{
    public class ReactionAnalyserService
    {
        /// <summary>
        /// Shared transform sized to one epoch (samplingFrequency * epochFftSeconds samples); every
        /// epoch handed to ProcessEpoch has exactly this length.
        /// </summary>
        private Fft fft;
        private int samplingFrequency;
        /// <summary>
        /// Epoch length in seconds; it also fixes the spectral bin width used in GetBandValues, 1 /
        /// 2 s = 0.5 Hz.
        /// </summary>
        private int epochFftSeconds = 2;  //2 seconds is the epoch length to calculate FFT
        /// <summary>
        /// Because this is always true, epochs advance by half an epoch and the else branches in
        /// Process, ProcessSpectrum and ProcessPsd do not run.
        /// </summary>
        readonly private bool overlapping = true; // in reaction analyser is always an overlap

        public ReactionAnalyserService(int samplingFrequency)
        {
            this.samplingFrequency = samplingFrequency;
            fft = new Fft(samplingFrequency * epochFftSeconds);
        }

        public List<Tuple<string, bool, double[]>> Process(TraceDataService traceDataService, Guid montageID, Guid matrixID,
            DateTime position, ReactionAnalyserSettings settings)
        {
            ReactionAnalysisTrendType trendType = settings.ReactionAnalysisTrendType;
            TimeSpan preAnalysisInterval = settings.PreAnalysisInterval;
            TimeSpan postAnalysisInterval = settings.PostAnalysisInterval;
            TimeSpan halfRejectInterval = new TimeSpan(settings.RejectInterval.Ticks / 2);

            int numEpochsPre; int numEpochsPost;
            if (overlapping)
            {
                // With half-epoch steps, an interval of T seconds holds 2T/2 - 1 = T - 1 epochs: a
                // 10 s interval gives 9 epochs starting at 0 to 8 s, the last ending exactly at 10
                // s. The cast truncates toward zero, so intervals under 2 s give 0 epochs.
                numEpochsPre = (int)(2 * preAnalysisInterval.TotalSeconds / (1d * epochFftSeconds) - 1);
                numEpochsPost = (int)(2 * postAnalysisInterval.TotalSeconds / (1d * epochFftSeconds) - 1);
            }
            else
            {
                numEpochsPre = (int)(1 * preAnalysisInterval.TotalSeconds / (1d * epochFftSeconds));//1 epoch each 2 seconds
                numEpochsPost = (int)(1 * postAnalysisInterval.TotalSeconds / (1d * epochFftSeconds)); //1 epoch each 2 seconds
            }
            int numSampleInEpoch = samplingFrequency * epochFftSeconds;

            // The reject interval is centred on the position and left out of both windows: with a
            // 2 s reject and a 10 s pre interval, the pre window runs from position - 11 s to
            // position - 1 s and the post window starts at position + 1 s.
            DateTime preStart = position - preAnalysisInterval - halfRejectInterval;
            DateTime postStart = position + halfRejectInterval;

            List<LineData> filteredDataPre = traceDataService.GetFilteredMountedLineData(montageID, matrixID,
                preStart, preAnalysisInterval);

            List<double[]> prePsdList = GetPsdList(numSampleInEpoch, numEpochsPre, samplingFrequency, filteredDataPre);
            
            List<LineData> filteredDataPost =
                traceDataService.GetFilteredMountedLineData(montageID, matrixID, postStart, postAnalysisInterval);

            List<double[]> postPsdList = GetPsdList(numSampleInEpoch, numEpochsPost, samplingFrequency, filteredDataPost);
            
            // GetBandValuesList pairs pre and post spectra by index, so both fetches must return
            // the same lines in the same order.
            var bandValuesList = GetBandValuesList(prePsdList, postPsdList, settings);

            List<Tuple<string, bool, double[]>> resultAnalysis = new List<Tuple<string, bool, double[]>>();
            for (int i = 0; i < bandValuesList.Count; i++)
            {
               
                // Labels and flags come from the pre-window lines; lines that are not calculated
                // still get an entry, with all five band values at 0.
                resultAnalysis.Add(new Tuple<string, bool, double[]>(filteredDataPre[i].MontageLine.LabelDerivation,
                    IsToBeCalculated(filteredDataPre[i].MontageLine), bandValuesList[i]));
            }

            return resultAnalysis;
        }

        public Tuple<double[], double[]> ProcessSpectrum(TraceDataService traceDataService, Guid montageID, Guid matrixID,
            DateTime position, ReactionAnalyserSettings settings, int lineID)
        {
            ReactionAnalysisTrendType trendType = settings.ReactionAnalysisTrendType;
            TimeSpan preAnalysisInterval = settings.PreAnalysisInterval;
            TimeSpan postAnalysisInterval = settings.PostAnalysisInterval;
            TimeSpan halfRejectInterval = new TimeSpan(settings.RejectInterval.Ticks / 2);

            int numEpochsPre; int numEpochsPost;
            if (overlapping)
            {
                numEpochsPre = (int)(2 * preAnalysisInterval.TotalSeconds / (1d * epochFftSeconds) - 1);
                numEpochsPost = (int)(2 * postAnalysisInterval.TotalSeconds / (1d * epochFftSeconds) - 1);
            }
            else
            {
                numEpochsPre = (int)(1 * preAnalysisInterval.TotalSeconds / (1d * epochFftSeconds));//1 epoch each 2 seconds
                numEpochsPost = (int)(1 * postAnalysisInterval.TotalSeconds / (1d * epochFftSeconds)); //1 epoch each 2 seconds
            }
            int numSampleInEpoch = samplingFrequency * epochFftSeconds;

            DateTime preStart = position - preAnalysisInterval - halfRejectInterval;
            DateTime postStart = position + halfRejectInterval;

            // Only the line whose montage line ID equals lineID is used, and unlike in Process it
            // is not checked with IsToBeCalculated.
            var preLineData = traceDataService.GetFilteredMountedLineData(montageID, matrixID,
                preStart, preAnalysisInterval).FirstOrDefault(l => l.MontageLine.ID == lineID);
            if (preLineData == null)
            {
                // If the line is missing from either window, both returned spectra are
                // single-element zero arrays rather than full-length spectra.
                return new Tuple<double[], double[]>(new double[1], new double[1]);
            }
            double[] prePsd = ProcessPsd(numEpochsPre, preLineData, numSampleInEpoch, samplingFrequency);

            LineData postLineData = traceDataService.GetFilteredMountedLineData(montageID, matrixID, postStart, postAnalysisInterval).FirstOrDefault(l => l.MontageLine.ID == lineID);
            if (postLineData == null)
            {
                return new Tuple<double[], double[]>(new double[1], new double[1]);
            }
            double[] postPsd = ProcessPsd(numEpochsPost, postLineData, numSampleInEpoch, samplingFrequency);

            return new Tuple<double[], double[]>(prePsd, postPsd);
        }
        
        private bool IsToBeCalculated(MontageLine montageLine)
        {
            // A line counts only if it is an EEG channel and its inverting/non-inverting electrode
            // pair is not (0, 0).
            var zeroElectrodes = new Tuple<long, long>(0, 0);
            return (montageLine.ChannelType == Zendeza.Domain.Types.ChannelType.Eeg) && (!montageLine.InvNotInvElectrodeIDs.Equals(zeroElectrodes));
        }

        private List<double[]> GetPsdList(int numSampleInEpoch, int numEpochsInPeriod, int samplingFrequency, List<LineData> lineData)
        {
            List<double[]> psdList = new List<double[]>();

            foreach (LineData linea in lineData)
            {
                // A skipped line keeps a null slot, so the list stays index-aligned with lineData;
                // GetBandValues treats null as no result.
                double[] psd = null;

                if (IsToBeCalculated(linea.MontageLine))
                {
                    psd = ProcessPsd(numEpochsInPeriod, linea, numSampleInEpoch, samplingFrequency);
                }

                psdList.Add(psd);
            }
            
            return psdList;
        }

        private double[] ProcessPsd(int numEpochsInPeriod, LineData lineData, int numSampleInEpoch, int samplingFrequency)
        {
            int overlap;
            if (overlapping)
            {
                overlap = epochFftSeconds / 2; //1
            }
            else
            {
                overlap = epochFftSeconds;
            }

            // One bin per PSD value of an epoch; a line with no samples is returned as all zeros.
            double[] avePsd = new double[Psd.PsdArrayLength(numSampleInEpoch)];

            if (lineData.Data.Length == 0)
            {
                return avePsd;
            }

            double[] calculatedValues = new double[numSampleInEpoch];

            int numEpochs = 0;
            int i = 0;
            for (int epoch = 0; epoch < numEpochsInPeriod; epoch++)
            {
                // Copies one epoch starting at sample i; ArraySegment throws if the epoch runs
                // past the end of Data, so the fetched data must cover all numEpochsInPeriod
                // epochs.
                double[] epochData = new ArraySegment<double>(lineData.Data, i, numSampleInEpoch).ToArray();
                calculatedValues = ProcessEpoch(epochData, numSampleInEpoch, samplingFrequency);
                // Sums bin by bin; the division by the epoch count happens after the loop.
                avePsd = calculatedValues.Zip(avePsd, (a, b) => a + b).ToArray();
                numEpochs++;

                // Advances by overlap * N / 2 samples: half an epoch (1 s) when overlapping, a
                // whole epoch otherwise. At 256 Hz, N = 512 and the overlapping step is 256
                // samples.
                i = i + overlap * numSampleInEpoch / 2;
            }

            // Turns the sums into the mean spectrum. If no epoch fitted in the interval, numEpochs
            // is 0 and each bin becomes 0 / 0, which is NaN for doubles.
            Parallel.For(0, avePsd.Length, index => {
                avePsd[index] = avePsd[index] / numEpochs;
            });

            return avePsd;
        }

        private double[] ProcessEpoch(double[] x, int N, int samplingFrequency)
        {
            double[] psdValues = null;
            
            // Transforms the epoch with the shared Fft, and Psd.Process turns the result into
            // power spectral density values using the sampling frequency.
            psdValues = Psd.Process(fft.DftOttimaTab(x), samplingFrequency);
            
            return psdValues;
        }

        private List<double[]> GetBandValuesList(List<double[]> prePsd, List<double[]> postPsd, ReactionAnalyserSettings settings)
        {
            List<double[]> bandvaluesList = new List<double[]>();

            // Runs over the pre list's count and reads the post list at the same index.
            for (int i = 0, size = prePsd.Count(); i < size; i++)
            {
                double[] psdValues = GetBandValues(prePsd[i], postPsd[i], settings);
                bandvaluesList.Add(psdValues);
            }

            return bandvaluesList;
        }

        private double[] GetBandValues(double[] prePsd, double[] postPsd, ReactionAnalyserSettings settings)
        {
            double[] freqBands = new double[5];
            // Frequency resolution of a 2 s epoch, 0.5 Hz per bin, passed so band edges given in
            // Hz map onto bins.
            double deltaf = 1d / epochFftSeconds;

            for (int i = 0; i < 5; i++)
            {
                freqBands[i] = 0;
                // Only the first five entries of BandVisible, BandStart and BandStop are read;
                // hidden bands and lines without spectra stay at 0.
                if (settings.BandVisible[i] && prePsd != null && postPsd != null)
                {
                    var currArea = FrequencyParameters.Process(prePsd, prePsd.Length, deltaf,
                        (double)settings.BandStart[i], (double)settings.BandStop[i]);

                    var postArea = FrequencyParameters.Process(postPsd, postPsd.Length, deltaf,
                        (double)settings.BandStart[i], (double)settings.BandStop[i]);

                    // The trend type selects which item of the area tuple from
                    // FrequencyParameters.Process is compared, the same item for every band i.
                    switch (settings.ReactionAnalysisTrendType)
                    {
                        case ReactionAnalysisTrendType.DeltaBands:
                            // Relative change (post - pre) / pre: a pre area of 4 and a post area
                            // of 6 give 0.5. When the pre area is 0, the result is Double.MaxValue
                            // if the post area is positive, otherwise Double.MinValue, the most
                            // negative double.
                            freqBands[i] = currArea.Item1 == 0 ? postArea.Item1 > 0 ? Double.MaxValue : Double.MinValue  : (postArea.Item1 - currArea.Item1) / currArea.Item1;
                            break;

                        case ReactionAnalysisTrendType.ThetaBands:
                            freqBands[i] = currArea.Item2 == 0 ? postArea.Item2 > 0 ? Double.MaxValue : Double.MinValue : (postArea.Item2 - currArea.Item2) / currArea.Item2;
                            break;

                        case ReactionAnalysisTrendType.AlphaBands:
                            freqBands[i] = currArea.Item3 == 0 ? postArea.Item3 > 0 ? Double.MaxValue : Double.MinValue : (postArea.Item3 - currArea.Item3) / currArea.Item3;
                            break;

                        case ReactionAnalysisTrendType.BetaBands:
                            freqBands[i] = currArea.Item4 == 0 ? postArea.Item4 > 0 ? Double.MaxValue : Double.MinValue : (postArea.Item4 - currArea.Item4) / currArea.Item4;
                            break;

                        case ReactionAnalysisTrendType.GammaBands:
                            freqBands[i] = currArea.Item5 == 0 ? postArea.Item5 > 0 ? Double.MaxValue : Double.MinValue : (postArea.Item5 - currArea.Item5) / currArea.Item5;
                            break;

                        case ReactionAnalysisTrendType.Total:
                            freqBands[i] = currArea.Item6 == 0 ? postArea.Item6 > 0 ? Double.MaxValue : Double.MinValue : (postArea.Item6 - currArea.Item6) / currArea.Item6;
                            break;

                        default:
                            // Trend types not listed above leave the band at 0.
                            freqBands[i] = 0;
                            break;
                    }
                }
            }

            return freqBands;
        }
    }
}
