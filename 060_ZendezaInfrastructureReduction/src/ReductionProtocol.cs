using System;
using System.Collections.Generic;
using System.Linq;
using Zendeza.Framework.Reduction;
using Zendeza.Infrastructure.Reduction.Conditions;

namespace Zendeza.Infrastructure.Reduction
{
    /// <summary>
    /// A named set of reduction conditions and how the reduced exam is described.
    /// </summary>
    public class ReductionProtocol
    {
        public Guid ID { get; set; } = Guid.NewGuid();
        public string Name { get; set; } = "";
        public string StartNote { get; set; } = "";
        public string EndNote { get; set; } = "";
        public bool Combine { get; set; }
        public ExamDateTimeModes ExamDateTimeMode { get; set; }
        public ExamCommentModes ExamCommentMode { get; set; }
        public List<ReductionCondition> Conditions { get; set; } = new List<ReductionCondition>();
        public SettingScopes Source { get; set; }

        /// <summary>
        /// A copy with its own conditions and a new ID.
        /// </summary>
        public ReductionProtocol Duplicate()
        {
            return new ReductionProtocol
            {
                Name = Name,
                StartNote = StartNote,
                EndNote = EndNote,
                Combine = Combine,
                ExamDateTimeMode = ExamDateTimeMode,
                ExamCommentMode = ExamCommentMode,
                Conditions = Conditions.Select(c => c.Duplicate()).ToList(),
                Source = Source
            };
        }
    }
}
