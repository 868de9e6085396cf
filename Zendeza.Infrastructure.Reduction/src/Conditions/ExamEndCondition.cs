/*
 * Selects the last Before of the recording, clamped to its start, as one selection with no
 * trigger. Before is the condition's only value: it is written as an attribute through
 * ConditionXml and restored by the Deserialize callback.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Linq;
using Zendeza.EegReviewX.Services;
using Zendeza.Framework.Utility;

namespace Zendeza.Infrastructure.Reduction.Conditions
{
    /// <summary>
    /// Keeps the last part of the recording, of length Before.
    /// </summary>
    public class ExamEndCondition : ReductionCondition
    {
        /// <summary>
        /// Defaults to one minute.
        /// </summary>
        public TimeSpan Before { get; set; } = TimeSpan.FromMinutes(1);

        public ExamEndCondition()
            : base(null)
        {
        }

        public ExamEndCondition(XElement element) : base(element)
        {
            this.Deserialize(element.ToString());
        }

        public override string Name => "Exam End Condition";

        public override List<Selection> MakeSelections(EegService eeg)
        {
            var trace = eeg.GetMultiExamInfoTrace();
            // For a recording from 10:00 to 10:30, a Before of 1 minute gives 10:29 to 10:30. A
            // Before of 45 minutes would reach 9:45, so the start clamps to 10:00 and the whole
            // recording is kept.
            var begin = trace.RecordingEnd - Before > trace.RecordingBegin ? trace.RecordingEnd - Before : trace.RecordingBegin;
            return new List<Selection> { new Selection(new Range<DateTime>(begin, trace.RecordingEnd), null) };
        }

        public override ReductionCondition Duplicate()
        {
            // The copy takes Before and DataType.
            return new ExamEndCondition { Before = this.Before, DataType = this.DataType };
        }

        public override string Serialize(XmlWriter xml = null)
        {
            return ConditionXml.Write(this, xml, ConditionXml.Value("Before", Before));
        }

        public override bool Deserialize(string input)
        {
            return ConditionXml.Read(this, input, (name, value) =>
            {
                if (name == "Before")
                {
                    // A value that TimeSpan.Parse rejects throws here and is caught by
                    // ConditionXml.Read, which returns false.
                    Before = TimeSpan.Parse(value);
                }
            });
        }
    }
}
