/*
 * Selects a window from before the begin to after the end of every event whose definition has the
 * chosen ID, using the event text as the trigger. The windows are passed to CombineIntersections
 * before they are returned. DefinitionID, Before and After are written as attributes through
 * ConditionXml and restored by the switch in Deserialize.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using Zendeza.EegReviewX.Services;
using Zendeza.Framework.Utility;

namespace Zendeza.Infrastructure.Reduction.Conditions
{
    /// <summary>
    /// Keeps, around each event of one definition, the time from Before its begin to After its end.
    /// </summary>
    public class IntervalEventMarkerCondition : ReductionCondition
    {
        /// <summary>
        /// Events are matched against this by definition ID, not by definition reference.
        /// </summary>
        public Guid DefinitionID { get; set; }
        public TimeSpan Before { get; set; } = TimeSpan.FromSeconds(30);
        public TimeSpan After { get; set; } = TimeSpan.FromSeconds(30);

        public IntervalEventMarkerCondition()
            : base(null)
        {
        }

        public IntervalEventMarkerCondition(XElement element) : base(element)
        {
            this.Deserialize(element.ToString());
        }

        public override string Name => "Interval Event Marker Condition";

        public override List<Selection> MakeSelections(EegService eeg)
        {
            // Unlike the instant condition, this one uses the event's end for the far side. With
            // the 30 s defaults, an event from 12:00:00 to 12:02:00 gives 11:59:30 to 12:02:30.
            // Windows are not limited to the recording's span here.
            var list = eeg.EventService.GetAllEvents().Where(m => m.EventDefinition.ID == DefinitionID)
                .Select(m => new Selection(new Range<DateTime>(m.Begin - Before, m.End + After), m.Text)).ToList();
            list.CombineIntersections();
            return list;
        }

        public override ReductionCondition Duplicate()
        {
            // The copy carries all three values and DataType.
            return new IntervalEventMarkerCondition { DefinitionID = this.DefinitionID, Before = this.Before, After = this.After, DataType = this.DataType };
        }

        public override string Serialize(XmlWriter xml = null)
        {
            return ConditionXml.Write(this, xml, ConditionXml.Value("DefinitionID", DefinitionID),
                ConditionXml.Value("Before", Before), ConditionXml.Value("After", After));
        }

        public override bool Deserialize(string input)
        {
            return ConditionXml.Read(this, input, (name, value) =>
            {
                // Unknown attribute names fall through the switch and are ignored. A bad Guid or
                // TimeSpan throws and is caught by ConditionXml.Read.
                switch (name)
                {
                    case "DefinitionID": DefinitionID = Guid.Parse(value); break;
                    case "Before": Before = TimeSpan.Parse(value); break;
                    case "After": After = TimeSpan.Parse(value); break;
                }
            });
        }
    }
}
