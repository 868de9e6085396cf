/*
 * Selects the first After of the recording, clamped to its end, as one selection with no trigger.
 * After is the condition's only value: it is written as an attribute through ConditionXml and
 * restored by the Deserialize callback.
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
    /// Keeps the first part of the recording, of length After.
    /// </summary>
    public class ExamStartCondition : ReductionCondition
    {
        /// <summary>
        /// Defaults to one minute.
        /// </summary>
        public TimeSpan After { get; set; } = TimeSpan.FromMinutes(1);

        public ExamStartCondition()
            : base(null)
        {
        }

        public ExamStartCondition(XElement element) : base(element)
        {
            this.Deserialize(element.ToString());
        }

        public override string Name => "Exam Start Condition";

        public override List<Selection> MakeSelections(EegService eeg)
        {
            var trace = eeg.GetMultiExamInfoTrace();
            // For a recording from 10:00 to 10:30, an After of 1 minute gives 10:00 to 10:01. An
            // After of 45 minutes would reach 10:45, so the end clamps to 10:30 and the whole
            // recording is kept.
            var end = trace.RecordingBegin + After < trace.RecordingEnd ? trace.RecordingBegin + After : trace.RecordingEnd;
            return new List<Selection> { new Selection(new Range<DateTime>(trace.RecordingBegin, end), null) };
        }

        public override ReductionCondition Duplicate()
        {
            // The copy takes After and DataType.
            return new ExamStartCondition { After = this.After, DataType = this.DataType };
        }

        public override string Serialize(XmlWriter xml = null)
        {
            return ConditionXml.Write(this, xml, ConditionXml.Value("After", After));
        }

        public override bool Deserialize(string input)
        {
            return ConditionXml.Read(this, input, (name, value) =>
            {
                if (name == "After")
                {
                    // A value that TimeSpan.Parse rejects throws here and is caught by
                    // ConditionXml.Read, which returns false.
                    After = TimeSpan.Parse(value);
                }
            });
        }
    }
}
