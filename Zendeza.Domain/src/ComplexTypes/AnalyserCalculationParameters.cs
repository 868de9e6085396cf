/*
 * Holds the settings for one analyser calculation: spectral epoch length, overlap, tapering,
 * detrending, reference, filters, frequency band, and the BSR, CFM and numerical thresholds. The
 * epoch helpers turn a period in seconds into epoch counts and shifts from EpochFft and
 * Overlapping. Clone gives a copy whose FrequencyBand is not shared with the source. Compatible
 * decides whether two parameter sets agree on the fields that matter for a given trend type.
 */
using Zendeza.Domain.Entities;
using Zendeza.Domain.Types;
using System;
using System.Diagnostics.CodeAnalysis;

namespace Zendeza.Domain.ComplexTypes
{
    public class AnalyserCalculationParameters
    {
        public TimeSpan EpochFft { get; set; }

        public bool Overlapping { get; set; }
        public bool Tapering { get; set; }

        public bool Detrending { get; set; }

        public ReferenceType ReferenceType { get; set; }
        public decimal HighPassFilter { get; set; }
        public decimal LowPassFilter { get; set; }
        public bool NotchFilter { get; set; }

        public FrequencyBand FrequencyBand { get; set; }

        public double BsrThreshold { get; set; }
        public TimeSpan BsrDuration { get; set; }
        public double CfmThreshold { get; set; }
        public double NumericalValue { get; set; }

        public int EpochsInPeriod(int secondsInPeriod)
        {
            // Integer division of whole seconds, so remainders are dropped: a 60 s period with a 4
            // s epoch gives 15, and a 62 s period also gives 15. An EpochFft under one second
            // truncates to 0 and the division throws DivideByZeroException.
            return secondsInPeriod / (int)this.EpochFft.TotalSeconds;
        }

        public int FftEpochsInPeriod(int secondsInPeriod)
        {
            // With overlap, epochs start every half epoch, giving (2 * seconds) / epoch - 1
            // windows: 60 s with 4 s epochs gives 120 / 4 - 1 = 29. Without overlap it is the same
            // as EpochsInPeriod, 15.
            return this.Overlapping ? (2 * secondsInPeriod / (int)this.EpochFft.TotalSeconds - 1) : (secondsInPeriod / (int)this.EpochFft.TotalSeconds);
        }

        public int EpochShiftInSeconds(int secondsInPeriod)
        {
            // Half an epoch when overlapping, truncated to whole seconds, so a 5 s epoch shifts by
            // 2. Otherwise the shift is one full epoch.
            return this.Overlapping ? ((int)this.EpochFft.TotalSeconds / 2) : (int)this.EpochFft.TotalSeconds;
        }

        /// <summary>
        /// Makes a copy.
        /// </summary>
        public AnalyserCalculationParameters Clone()
        {
            // MemberwiseClone copies every member, but FrequencyBand would still be the same
            // object as the source's. It is replaced with its own Clone so that changing the
            // copy's band leaves the original untouched.
            var cloned = this.MemberwiseClone() as AnalyserCalculationParameters;
            if (this.FrequencyBand != null) {
                cloned.FrequencyBand = this.FrequencyBand.Clone();
            }

            return cloned;
        }
        /// <summary>
        /// Checks whether the specified parameters are compatible with these for the given trend type.
        /// </summary>
        /// <param name="other">The other.</param>
        /// <param name="trendType">Type of the trend.</param>
        public bool Compatible(AnalyserCalculationParameters other, AnalyserTrendType trendType)
        {
            // A missing set is never compatible, whatever the trend type.
            if (other == null) {
                return false;
            }

            switch(trendType)
            {
                case AnalyserTrendType.Psd:
                case AnalyserTrendType.AbsolutePower:
                case AnalyserTrendType.RelativePower:
                case AnalyserTrendType.Sef:
                case AnalyserTrendType.Pf:
                case AnalyserTrendType.Mdf:
                case AnalyserTrendType.Mf:
                    // Spectral trends need identical epoching, preprocessing, reference, filters
                    // and band. The band is compared with static Equals, so two null bands count
                    // as equal.
                    if (this.EpochFft != other.EpochFft) { return false; }
                    if (this.Overlapping != other.Overlapping) { return false; }
                    if (this.Tapering != other.Tapering) { return false; }
                    if (this.Detrending != other.Detrending) { return false; }
                    if (this.ReferenceType != other.ReferenceType) { return false; }
                    if (this.HighPassFilter != other.HighPassFilter) { return false; }
                    if (this.LowPassFilter != other.LowPassFilter) { return false; }
                    if (this.NotchFilter != other.NotchFilter) { return false; }
                    if (!Equals(this.FrequencyBand, other.FrequencyBand)) { return false; }
                    break;

                // Coherence checks everything the spectral trends check, plus the BSR and CFM
                // settings.
                case AnalyserTrendType.AverageCoherence:
                    if (this.EpochFft != other.EpochFft) { return false; }
                    if (this.Overlapping != other.Overlapping) { return false; }
                    if (this.Tapering != other.Tapering) { return false; }
                    if (this.Detrending != other.Detrending) { return false; }
                    if (this.ReferenceType != other.ReferenceType) { return false; }
                    if (this.HighPassFilter != other.HighPassFilter) { return false; }
                    if (this.LowPassFilter != other.LowPassFilter) { return false; }
                    if (this.NotchFilter != other.NotchFilter) { return false; }
                    if (!Equals(this.FrequencyBand, other.FrequencyBand)) { return false; }
                    if (this.BsrThreshold != other.BsrThreshold) { return false; }
                    if (this.BsrDuration != other.BsrDuration) { return false; }
                    if (this.CfmThreshold != other.CfmThreshold) { return false; }
                    break;

                // BSR statistics depend only on the burst-suppression threshold and duration, so
                // the spectral settings may differ.
                case AnalyserTrendType.BsrMax:
                case AnalyserTrendType.BsrMin:
                case AnalyserTrendType.BsrMean:
                    if (this.BsrThreshold != other.BsrThreshold) { return false; }
                    if (this.BsrDuration != other.BsrDuration) { return false; }
                    break;

                case AnalyserTrendType.Cfm:
                    if (this.CfmThreshold != other.CfmThreshold) { return false; }
                    break;

                case AnalyserTrendType.NumericalValue:
                    if(this.NumericalValue != other.NumericalValue) { return false; }
                    break;

                // Trend types not listed have no parameter requirements and always count as
                // compatible.
                default:
                    break;
            }

            return true;
        }
    }
}
