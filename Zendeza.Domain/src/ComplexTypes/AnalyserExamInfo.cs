/*
 * Records the start, end and actual duration of an analysis, and whether the exam is read-only.
 */
using Zendeza.Domain.Core.Entities;
using System;

namespace Zendeza.Domain.ComplexTypes
{
    public class AnalyserExamInfo : EntityBase
    {
        public DateTime StartAnalyseDate { get; set; }
        public DateTime EndAnalyseDate { get; set; }
        public TimeSpan ActualAnalyseDuration { get; set; }
        public bool IsReadOnly { get; set; }
    }
}
