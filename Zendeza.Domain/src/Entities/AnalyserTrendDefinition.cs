/*
 * Describes one trend: its type, the channel it reads from, its calculation parameters and its
 * unit. Connect and several computed properties reach straight into Channel and
 * CalculationParameters, so they need those set. Clone gives the copy its own channel and
 * parameters. Compatible checks whether two trends match on their descriptive fields, channel and
 * parameters.
 */
using System;
using Zendeza.Domain.Core.Entities;
using Zendeza.Domain.ComplexTypes;
using Zendeza.Domain.Types;
using Zendeza.Domain.Support.Attributes;

namespace Zendeza.Domain.Entities
{
    [SerializedName(Name = "AnalyserTrendDefinition")]
    public class AnalyserTrendDefinition : Entity<Guid>, IMultiFileEquatable<AnalyserTrendDefinition>
    {
        #region Properties

        public string Name { get; set; }

        public string Description { get; set; }

        public AnalyserTrendType TrendType { get; set; }

        public AnalyserChannel Channel { get; set; }

        public AnalyserCalculationParameters CalculationParameters { get; set; }
        public string UnitOfMeasure { get; set; }

        public bool IsExternal { get; set; }

        public ArchivedStatusType ArchivedStatusType { get; set; }

        #endregion

        #region Constructor

        public AnalyserTrendDefinition()
        {
            this.ArchivedStatusType = ArchivedStatusType.External;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Only forwards to the channel; Channel must be set before the owning protocol connects.
        /// </summary>
        public void Connect(Connect connect)
        {

            this.Channel.Connect(connect);
        }

        #endregion

        #region Utility

        /// <summary>
        /// Only whole seconds of the FFT epoch count, since the cast truncates: at 256 Hz with a
        /// 2.5 s epoch, 256 × 2 = 512 samples, not 640.
        /// </summary>
        public int NumberOfSamplesInEpoch => this.Channel.SamplingFrequency * (int)this.CalculationParameters.EpochFft.TotalSeconds;

        public int SamplingFrequency => this.Channel.SamplingFrequency;

        public string NumberOrChannel
        {
            get
            {
                // Numerical-value trends show their configured value; every other trend type shows
                // its channel's alias.
                return this.TrendType != AnalyserTrendType.NumericalValue
                    ? this.Channel.Alias.ToString()
                    : this.CalculationParameters.NumericalValue.ToString();
            }
        }

        public bool IsActive => this.Channel.IsPresent;

        /// <summary>
        /// MemberwiseClone copies the scalar fields; channel and parameters are replaced with their
        /// own clones so the copy can be changed without touching this trend. A null channel or
        /// parameters stays null.
        /// </summary>
        public AnalyserTrendDefinition Clone()
        {
            AnalyserTrendDefinition newTrendDefinition = this.MemberwiseClone() as AnalyserTrendDefinition;

            if (this.Channel != null)
                newTrendDefinition.Channel = this.Channel.Clone();

            if (this.CalculationParameters != null)
                newTrendDefinition.CalculationParameters = this.CalculationParameters.Clone();
            
            return newTrendDefinition;
        }

        #endregion

        #region Object Implementation

        public override string ToString()
        {
            return $"{this.Name} [{this.ArchivedStatusType}]";
        }

        #endregion

        #region IMultiFileEquatable<T> Members

        /// <summary>
        /// Channel is compared with Equals rather than Compatible, and parameter compatibility is
        /// judged against this trend's type. IDs, IsExternal and ArchivedStatusType are ignored.
        /// </summary>
        public bool Compatible(AnalyserTrendDefinition other)
        {
            if (other == null) return false;

            if (this.Name != other.Name) return false;

            if (this.Description != other.Description) return false;

            if (this.TrendType != other.TrendType) return false;

            if (!this.Channel.Equals(other.Channel)) return false;

            if (this.UnitOfMeasure != other.UnitOfMeasure) return false;

            if (!this.CalculationParameters.Compatible(other.CalculationParameters, this.TrendType)) return false;

            return true;
        }

        #endregion
    }
}
