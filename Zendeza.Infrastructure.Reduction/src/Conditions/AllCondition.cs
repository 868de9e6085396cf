/*
 * Turns every section of the open EEG into one selection spanning its start and end time, then
 * passes the list to CombineIntersections. The condition has no values of its own, so its XML form
 * carries only the data type.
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
    /// Keeps the whole recording (every section).
    /// </summary>
    public class AllCondition : ReductionCondition
    {
        public AllCondition()
            : base(null)
        {
        }

        /// <summary>
        /// The base receives the element first, then Deserialize re-reads its text to set DataType.
        /// On an element with another name, Deserialize returns false and the defaults stay.
        /// </summary>
        public AllCondition(XElement element) : base(element)
        {
            this.Deserialize(element.ToString());
        }

        public override string Name => "All Condition";

        public override List<Selection> MakeSelections(EegService eeg)
        {
            var list = new List<Selection>();
            // Sections carry no trigger text, so each selection gets a null trigger.
            eeg.SectionService.GetAllSections().ForEach(s => list.Add(new Selection(new Range<DateTime>(s.StartTime, s.EndTime), null)));
            list.CombineIntersections();
            return list;
        }

        public override ReductionCondition Duplicate()
        {
            return new AllCondition { DataType = this.DataType };
        }

        public override string Serialize(XmlWriter xml = null)
        {
            return ConditionXml.Write(this, xml);
        }

        public override bool Deserialize(string input)
        {
            // The callback does nothing, so any attribute besides DataType is ignored.
            return ConditionXml.Read(this, input, (name, value) => { });
        }
    }
}
