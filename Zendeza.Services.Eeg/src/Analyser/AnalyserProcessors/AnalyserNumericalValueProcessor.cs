using Zendeza.Domain.ComplexTypes;
using Zendeza.Domain.Entities;
using Zendeza.Services.Eeg.ComplexType;
using System;
using System.Collections.Generic;

namespace Zendeza.Services.Eeg.Analyser.AnalyserProcessors
{
    /// <summary>
    /// The numerical analyser value processor class.
    /// </summary>
    class AnalyserNumericalValueProcessor : IAnalyserTrendProcessor
    {
        AnalyserTrendDefinition trendDefinition;
        private TimeSpan grandEpochPeriod;

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="AnalyserNumericalValueProcessor"/> class.
        /// </summary>
        /// <param name="trendDefinition">The trend definition.</param>
        /// <param name="grandEpochPeriod">The grand epoch period.</param>
        public AnalyserNumericalValueProcessor(AnalyserTrendDefinition trendDefinition, TimeSpan grandEpochPeriod)
        {
            this.trendDefinition = trendDefinition;
            this.grandEpochPeriod = grandEpochPeriod;
        }

        #endregion

        /// <summary>
        /// Processes the specified electrode data list.
        /// </summary>
        /// <param name="electrodeDataList">The electrode data list.</param>
        /// <returns></returns>
        public AnalyserTrendData Process(List<ElectrodeData> electrodeDataList)
        {
            return new AnalyserTrendData(trendDefinition, new double[1] { trendDefinition.CalculationParameters.NumericalValue });
        }

        /// <summary>
        /// Processes the mock.
        /// </summary>
        /// <returns></returns>
        public AnalyserTrendData ProcessMock()
        {
            return new AnalyserTrendData(trendDefinition, new double[1] { trendDefinition.CalculationParameters.NumericalValue });
        }
    }
}
