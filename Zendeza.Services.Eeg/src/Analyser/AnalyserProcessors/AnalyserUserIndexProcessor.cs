/*
 * Computes a user-defined index from four other trends. The constructor builds one processor each
 * for TrendA to TrendD through AnalyserProcessor.GetAnalyserTrendProcessor, passing the same epoch
 * period, SRC matrix and notch frequency to each. Process runs all four on the same electrode
 * block. It combines A with B by the numerator operator and C with D by the denominator operator,
 * then scales the ratio by K.
 */
using Zendeza.Domain.ComplexTypes;
using Zendeza.Domain.Entities;
using Zendeza.Domain.Types;
using System;
using System.Collections.Generic;
using Zendeza.Services.Eeg.ComplexType;

namespace Zendeza.Services.Eeg.Analyser.AnalyserProcessors
{
    internal class AnalyserUserIndexProcessor : IAnalyserTrendProcessor
    {
        private AnalyserIndexDefinition analyserIndexDefinition;
        private TimeSpan grandEpochPeriod;
        private IAnalyserTrendProcessor analyserTrendProcessorA;
        private IAnalyserTrendProcessor analyserTrendProcessorB;
        private IAnalyserTrendProcessor analyserTrendProcessorC;
        private IAnalyserTrendProcessor analyserTrendProcessorD;

        public AnalyserUserIndexProcessor(AnalyserIndexDefinition analyserIndexDefinition, TimeSpan grandEpochPeriod, Zendeza.Domain.Entities.SrcMatrix srcMatrix, double notchFilterFrequency)
        {
            this.analyserIndexDefinition = analyserIndexDefinition;
            this.grandEpochPeriod = grandEpochPeriod;

            analyserTrendProcessorA = AnalyserProcessor.GetAnalyserTrendProcessor(analyserIndexDefinition.TrendA, grandEpochPeriod, srcMatrix, notchFilterFrequency);
            analyserTrendProcessorB = AnalyserProcessor.GetAnalyserTrendProcessor(analyserIndexDefinition.TrendB, grandEpochPeriod, srcMatrix, notchFilterFrequency);
            analyserTrendProcessorC = AnalyserProcessor.GetAnalyserTrendProcessor(analyserIndexDefinition.TrendC, grandEpochPeriod, srcMatrix, notchFilterFrequency);
            analyserTrendProcessorD = AnalyserProcessor.GetAnalyserTrendProcessor(analyserIndexDefinition.TrendD, grandEpochPeriod, srcMatrix, notchFilterFrequency);
        }

        public AnalyserTrendData Process(List<ElectrodeData> electrodeDataList)
        {
            // Only the first value of each sub-result is used. All four processors run on every
            // call, even when the denominator turns out to be zero, so any state they keep still
            // advances.
            double a = analyserTrendProcessorA.Process(electrodeDataList).Values[0][0];
            double b = analyserTrendProcessorB.Process(electrodeDataList).Values[0][0];
            double c = analyserTrendProcessorC.Process(electrodeDataList).Values[0][0];
            double d = analyserTrendProcessorD.Process(electrodeDataList).Values[0][0];

            double denumerator = Operation(analyserIndexDefinition.OperatorDenum, c, d);

            double value = 0;

            // A zero denominator yields 0. Example: a=10, b=4 with Subtraction gives 6; c=2, d=3
            // with Multiplication gives 6; with K=2 the value is 2 * 6 / 6 = 2.
            if (denumerator != 0)
            {
                value = (double)analyserIndexDefinition.K * Operation(analyserIndexDefinition.OperatorNum, a, b) / denumerator;
            }

            return new AnalyserTrendData(analyserIndexDefinition, new double[] { value });
        }

        private double Operation(AnalyserIndexOperatorType operatorType, double x, double y)
        {
            switch (operatorType)
            {
                case AnalyserIndexOperatorType.Multiplication:
                    return x * y;
                case AnalyserIndexOperatorType.Addition:
                    return x + y;
                case AnalyserIndexOperatorType.Subtraction:
                    return x - y;
                case AnalyserIndexOperatorType.AbsoluteValueSubtraction:
                    return Math.Abs(x - y);
                // An unrecognised operator makes that side 1, so an unset denominator operator
                // leaves K times the numerator.
                default:
                    return 1;
            }
        }

        /// <summary>
        /// A composite index has no mock output; calling this throws.
        /// </summary>
        public AnalyserTrendData ProcessMock()
        {
            throw new NotSupportedException();
        }
    }
}
