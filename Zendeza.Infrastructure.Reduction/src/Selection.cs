using System;
using System.Collections.Generic;
using System.Linq;
using Zendeza.Framework.Utility;

namespace Zendeza.Infrastructure.Reduction
{
    /// <summary>
    /// A part of the recording chosen by a reduction condition, with the event text that triggered it.
    /// </summary>
    public struct Selection
    {
        public Selection(Range<DateTime> range, string trigger)
        {
            Range = range;
            Trigger = trigger;
        }

        public Range<DateTime> Range { get; set; }

        public string Trigger { get; set; }
    }

    public static class SelectionExtensions
    {
        /// <summary>
        /// Sorts the selections and merges in place those that overlap or touch; selections without a range
        /// are dropped. A merged selection keeps the trigger of the first one.
        /// </summary>
        public static void CombineIntersections(this List<Selection> selections)
        {
            var sorted = selections.Where(s => s.Range != null).OrderBy(s => s.Range.Min).ToList();
            selections.Clear();
            foreach (var selection in sorted)
            {
                if (selections.Count > 0 && selection.Range.Min <= selections[selections.Count - 1].Range.Max)
                {
                    var last = selections[selections.Count - 1];
                    var max = selection.Range.Max > last.Range.Max ? selection.Range.Max : last.Range.Max;
                    selections[selections.Count - 1] = new Selection(new Range<DateTime>(last.Range.Min, max), last.Trigger);
                }
                else
                {
                    selections.Add(selection);
                }
            }
        }
    }
}
