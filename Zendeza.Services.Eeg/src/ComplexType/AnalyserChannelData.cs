/*
 * Mutable per-electrode record that pairs enable flags, which say which computations to run, with
 * fields meant to hold their results: power spectrum, frequency parameters, signal extremes, Bsr
 * and tachogram values.
 */
using Zendeza.Domain.Entities;
using System;

namespace Zendeza.Services.Eeg.ComplexType
{
    /// <summary>
    /// Marked Obsolete, so each use from non-obsolete code draws a compiler warning.
    /// </summary>
    [Obsolete]
    public class AnalyserChannelData
    {
        public AnalyserChannel AnalyserChannel { get; set; }

        public bool PsdEnabled { get; set; }

        public bool FrequencyParametersEnabled { get; set; }

        public bool SignalEnabled { get; set; }

        public bool TachogramEnabled { get; set; }

        public bool BsrEnabled { get; set; }

        public bool CfmEnabled { get; set; }



        public double[] Psd { get; set; }

        public double AbsolutePower { get; set; }

        public double RelativePower { get; set; }

        public double Sef { get; set; }

        public double Mdf { get; set; }

        public double Mf { get; set; }



        public double SignalValueMax { get; set; }

        public double SignalValueMin { get; set; }

        public double SignalValueMean { get; set; }



        public double BsrMax { get; set; }

        public double BsrMin { get; set; }

        public double BsrMean { get; set; }

        /// <summary>
        /// IaMax and IaMin have no matching enable flag in this class.
        /// </summary>
        public double IaMax { get; set; }

        public double IaMin { get; set; }



        public double TachogramMean { get; set; }

        public double TachogramMax { get; set; }

        public double TachogramMin { get; set; }

        /// <summary>
        /// Wraps the electrode in a new AnalyserChannel; every flag starts false, every number
        /// starts at zero, and Psd stays null until assigned.
        /// </summary>
        public AnalyserChannelData(Electrode electrode)
        {
            this.AnalyserChannel = new AnalyserChannel(electrode);
        }
    }
}
