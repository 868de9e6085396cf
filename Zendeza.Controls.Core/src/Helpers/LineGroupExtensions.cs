/*
 * Builds and queries the vertical layout of trace lines, where each LineGroup holds LineProperty
 * entries whose Offset is a fraction of the plot height. The two Initialize methods assign
 * offsets: one for the normal view, where all lines of a collapsed group share one baseline, and
 * one for a zoomed view split into before, zoomed and after groups. The lookup methods find lines
 * or groups by index or by a mouse y position, and the baseline methods count and measure the rows
 * the groups occupy, treating each collapsed group as a single row.
 */
using Zendeza.Domain.Entities;
using Zendeza.Controls.Core.Objects;
using Zendeza.Infrastructure.EegCommon.General;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Zendeza.Controls.Core.Helpers
{
    public static class LineGroupExtensions
    {
        public static List<LineGroup> InitializeNormalOffsetGroups(this List<MontageLine> montageLines, List<string> groupNames, bool[] groupStatusCollapsed)
        {
            List<LineGroup> lineGroups = new List<LineGroup>(groupNames.Count);

            // Counts rows: a collapsed group takes one and an expanded group one per line,
            // matching TotalNumberOfBaselines; e.g. a collapsed group of 3 lines plus an expanded
            // group of 2 gives 3. groupStatusCollapsed needs at least as many entries as
            // groupNames, since the loop below indexes it by group.
            int tracesCollapsed = 0;
            for (int i = 0; i < groupStatusCollapsed.Length; i++)
            {
                if (groupStatusCollapsed[i])
                    tracesCollapsed++;
                else
                    tracesCollapsed += montageLines.FindAll(l => l.GroupIndex == i).Count;
            }

            int lineIndex = 0, groupIndex = 0;
            for (int i = 0; i < groupNames.Count; i++)
            {
                LineGroup lg = new LineGroup()
                {
                    Name = groupNames[i],
                    LineProperties = new List<LineProperty>(montageLines.Count),
                    IsCollapsed = groupStatusCollapsed[i],
                    IsExpandible = true
                };

                var lines = montageLines.FindAll(l => l.GroupIndex == i);
                if (groupStatusCollapsed[i])
                {
                    // Every line of a collapsed group gets this same offset, so the group occupies
                    // one row and groupIndex advances once.
                    double offset = BaselineHelper.CalculateOffsetRelative(groupIndex, tracesCollapsed, true);

                    for (int j = 0; j < lines.Count; j++)
                    {
                        lg.LineProperties.Add(new LineProperty(lineIndex, offset, !lines[j].IsNotPresent));
                        lineIndex++;
                    }

                    groupIndex++;
                }
                else
                {
                    // Each line of an expanded group gets its own row, so groupIndex advances per
                    // line.
                    for (int j = 0; j < lines.Count; j++)
                    {
                        lg.LineProperties.Add(new LineProperty(lineIndex, BaselineHelper.CalculateOffsetRelative(groupIndex, tracesCollapsed, true), !lines[j].IsNotPresent));

                        lineIndex++;
                        groupIndex++;
                    }
                }

                lineGroups.Add(lg);
            }
            return lineGroups;
        }

        public static List<LineGroup> InitializeZoomOffsetGroups(this List<MontageLine> montageLines, int zoomedTraces, int firstZoomedTrace)
        {
            List<LineGroup> lineGroups = new List<LineGroup>();

            // With nothing zoomed, all lines go into one collapsed, non-expandable group placed at
            // half the height.
            if (zoomedTraces == 0)
            {
                LineGroup lg = new LineGroup()
                {
                    LineProperties = new List<LineProperty>(montageLines.Count),
                    IsExpandible = false,
                    IsCollapsed = true,
                };

                for (int i = 0; i < montageLines.Count; i++)
                {
                    lg.LineProperties.Add(new LineProperty(i, 0.5, !montageLines[i].IsNotPresent));
                }

                lineGroups.Add(lg);
            }
            else
            {
                // Rows are the zoomed traces plus one shared row above for the lines before the
                // zoom and one below for the lines after it.
                int totalLines = zoomedTraces + 2;
                double offset = BaselineHelper.CalculateOffsetRelative(0, totalLines, true);

                LineGroup showNormal = new LineGroup()
                {
                    LineProperties = new List<LineProperty>(firstZoomedTrace),
                    IsExpandible = false,
                    IsCollapsed = (firstZoomedTrace > 1),
                };

                // Lines before the first zoomed trace all sit on row 0; the group counts as
                // collapsed only when it holds more than one line.
                for (int i = 0; i < firstZoomedTrace; i++)
                {
                    showNormal.LineProperties.Add(new LineProperty(i, offset, !montageLines[i].IsNotPresent));
                }

                lineGroups.Add(showNormal);

                LineGroup showZoom = new LineGroup()
                {
                    LineProperties = new List<LineProperty>(zoomedTraces),
                    IsExpandible = false,
                    IsCollapsed = false,
                };

                for (int i = firstZoomedTrace, j = 1; i < firstZoomedTrace + zoomedTraces; i++, j++)
                {
                    // Zoomed rows are spaced by 1/(totalLines+1): with 3 zoomed traces totalLines
                    // is 5 and the offsets are 2/6, 3/6 and 4/6.
                    double value = (j + 1d) / (totalLines + 1d);

                    showZoom.LineProperties.Add(new LineProperty(i, value, !montageLines[i].IsNotPresent));
                }

                lineGroups.Add(showZoom);

                int linesAfterZoom = montageLines.Count - firstZoomedTrace - zoomedTraces;
                // Lines after the zoomed range all share the last row, totalLines - 1.
                offset = BaselineHelper.CalculateOffsetRelative(totalLines - 1, totalLines, true);
                LineGroup hideNormal = new LineGroup()
                {
                    LineProperties = new List<LineProperty>(linesAfterZoom),
                    IsExpandible = false,
                    IsCollapsed = (linesAfterZoom > 1),
                };

                for (int i = firstZoomedTrace + zoomedTraces; i < montageLines.Count; i++)
                {
                    hideNormal.LineProperties.Add(new LineProperty(i, offset, !montageLines[i].IsNotPresent));
                }

                lineGroups.Add(hideNormal);
            }
            return lineGroups;
        }
        /// <summary>
        /// Returns the first line with the given index, searching groups in order, or null; a group
        /// whose LineProperties is null throws.
        /// </summary>
        public static LineProperty LinePropertyFromLineIndex(this List<LineGroup> groups, int index)
        {
            foreach (LineGroup group in groups)
            {
                if (group.LineProperties == null)
                    throw new ArgumentNullException("group.LineProperties");

                var lprop = group.LineProperties.Find(l => l.Index == index);
                if (lprop != null)
                    return lprop;
            }
            return null;
        }

        public static LineProperty LinePropertyFromMousePosition(this List<LineGroup> groups, double y, double height, bool includeNotPresentLines = false)
        {
            // A y outside 0..height yields null.
            if (y < 0 || y > height)
                return null;

            LineProperty closerLine = null;
            double distanceMax = double.MaxValue;

            foreach (LineGroup group in groups)
            {
                if (group.LineProperties == null)
                    throw new ArgumentNullException("group.LineProperties");

                // A collapsed group is represented by its first line only, since its lines share
                // one offset; if that line is not present and not included, the whole group is
                // skipped.
                if (group.IsCollapsed)
                {
                    var lprop = group.LineProperties.FirstOrDefault();
                    if (lprop != null && (lprop.IsPresent || includeNotPresentLines))
                    {
                        double distance = Math.Abs(y - (lprop.Offset * height));
                        // The strict comparison keeps the earlier line when two are equally close.
                        if (distance < distanceMax)
                        {
                            distanceMax = distance;
                            closerLine = lprop;
                        }
                    }
                }
                else
                {
                    foreach (var lprop in group.LineProperties)
                    {
                        if (lprop != null && (lprop.IsPresent || includeNotPresentLines))
                        {
                            double distance = Math.Abs(y - (lprop.Offset * height));
                            if (distance < distanceMax)
                            {
                                distanceMax = distance;
                                closerLine = lprop;
                            }
                        }
                    }
                }
            }
            return closerLine;
        }

        /// <summary>
        /// Same search as LinePropertyFromLineIndex, but returns the group that owns the line.
        /// </summary>
        public static LineGroup LineGroupFromLineIndex(this List<LineGroup> groups, int index)
        {
            foreach (LineGroup group in groups)
            {
                if (group.LineProperties == null)
                    throw new ArgumentNullException("group.LineProperties");

                var lprop = group.LineProperties.Find(l => l.Index == index);
                if (lprop != null)
                    return group;
            }
            return null;
        }

        public static LineGroup LineGroupFromLineProperty(this List<LineGroup> groups, LineProperty currentLine)
        {
            foreach (LineGroup group in groups)
            {
                // Contains compares with LineProperty's Equals, so the match follows however that
                // type defines equality.
                if (group.LineProperties.Contains(currentLine))
                    return group;
            }
            return null;
        }

        public static LineGroup LineGroupFromMousePosition(this List<LineGroup> groups, double y, double height, bool includeNotPresentLines = false)
        {
            // Finds the nearest line under the rules of LinePropertyFromMousePosition, then the
            // group containing it.
            LineProperty currentLine = LinePropertyFromMousePosition(groups, y, height, includeNotPresentLines);
            return LineGroupFromLineProperty(groups, currentLine);
        }

        public static int TotalNumberOfBaselines(this List<LineGroup> groups)
        {
            if (groups == null)
                throw new ArgumentNullException("groups");

            if (groups.Count == 0)
                throw new InvalidOperationException("must have at least one group of traces");

            // One row per collapsed group plus one per line in each expanded group; e.g. a
            // collapsed group of 3 and an expanded group of 2 give 3.
            int totalTraces = groups.FindAll(g => g.IsCollapsed).Count;

            foreach (LineGroup group in groups.FindAll(g => !g.IsCollapsed))
            {
                totalTraces += group.LineProperties.Count;
            }
            return totalTraces;
        }

        public static List<double> AbsoluteBaselines(this List<LineGroup> groups, double height)
        {
            if (groups == null)
                throw new ArgumentNullException("groups");

            if (groups.Count == 0)
                throw new InvalidOperationException("must have at least one group of traces");

            List<double> result = new List<double>();

            foreach (LineGroup group in groups)
            {
                // A collapsed group adds only its first line's offset, so the list length equals
                // TotalNumberOfBaselines; an empty collapsed group makes First throw.
                if (group.IsCollapsed)
                    result.Add(group.LineProperties.First().Offset * height);
                else
                {
                    foreach (var lprop in group.LineProperties)
                    {
                        result.Add(lprop.Offset * height);
                    }
                }
            }
            return result;
        }

        public static double BaselineDistanceRelative(this List<LineGroup> groups)
        {
            if (groups == null)
                throw new ArgumentNullException("groups");

            if (groups.Count == 0)
                throw new InvalidOperationException("must have at least one group of traces");

            // A single row has no spacing, so 0 is returned.
            if (groups.TotalNumberOfBaselines() == 1)
                return 0;

            // lastValue stays the first offset of the first non-empty group; the result is the gap
            // to the first offset that differs from it, e.g. offsets 0.1, 0.1, 0.3 give 0.2, and 0
            // if all offsets are equal.
            double lastValue = -1;
            foreach (LineGroup group in groups)
            {
                if (lastValue < 0 && group.LineProperties.Count > 0)
                    lastValue = group.LineProperties.First().Offset;

                foreach (var lprop in group.LineProperties)
                {
                    if (lprop.Offset != lastValue)
                        return lprop.Offset - lastValue;
                }
            }
            return 0;
        }
    }
}
