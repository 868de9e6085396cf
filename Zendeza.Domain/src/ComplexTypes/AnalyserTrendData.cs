using Zendeza.Domain.Core.Entities;
using Zendeza.Domain.Entities;
using System.Diagnostics.CodeAnalysis;

namespace Zendeza.Domain.ComplexTypes
{
    /// <summary>
    /// Analyser's data of one frequency band for different electrodes and weighed electrode's average
    /// </summary>
    public class AnalyserTrendData
    {
        public AnalyserTrendDefinition TrendDefinition { get; private set; }

        public AnalyserIndexDefinition IndexDefinition { get; private set; }
        
        /// <summary>
        /// Gets a value indicating if this trend has been defined from a user index or not
        /// </summary>
        public bool IsUserIndex { get; private set; }
        
        public double[][] Values { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="AnalyserTrendData" /> class from an 1d array of values.
        /// </summary>
        /// <param name="trendDefinition">Trend definition to load</param>
        /// <param name="oneSampleValues">One sample values</param>
        public AnalyserTrendData(AnalyserTrendDefinition trendDefinition, double[] oneSampleValues) : this(trendDefinition, 1)
        {
            Values[0] = oneSampleValues;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="AnalyserTrendData" /> class.
        /// </summary>
        /// <param name="indexDefinition">The index definition.</param>
        /// <param name="oneSampleValues">The one sample values.</param>
        public AnalyserTrendData(AnalyserIndexDefinition indexDefinition, double[] oneSampleValues) : this(indexDefinition, 1)
        {
            Values[0] = oneSampleValues;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="AnalyserTrendData" /> class.
        /// </summary>
        /// <param name="trendDefinition">The trend definition.</param>
        /// <param name="numberOfSamples">The number of samples.</param>
        public AnalyserTrendData(AnalyserTrendDefinition trendDefinition, long numberOfSamples) : this(numberOfSamples)
        {
            TrendDefinition = trendDefinition;
            IsUserIndex = false;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="AnalyserTrendData" /> class.
        /// </summary>
        /// <param name="indexDefinition">The index definition.</param>
        /// <param name="numberOfSamples">The number of samples.</param>
        public AnalyserTrendData(AnalyserIndexDefinition indexDefinition, long numberOfSamples) : this(numberOfSamples)
        {
            IndexDefinition = indexDefinition;
            IsUserIndex = true;
        }
                
        /// <summary>
        /// Initializes a new instance of the <see cref="AnalyserTrendData" /> class.
        /// </summary>
        /// <param name="numberOfSamples">The number of samples.</param>
        private AnalyserTrendData(long numberOfSamples)
        {
            this.Values = new double[numberOfSamples][];
        }
    }
}
