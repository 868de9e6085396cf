/*
 * Describes one analyser cell. It holds its trend and index definitions, both as objects and as
 * lists of Guid IDs, along with display settings (colour scale, gain, visual range, grid row and
 * column) and alarm threshold settings. SetCellType derives the cell kind from whichever
 * definitions are present, and GetTrendDefinitionsOfIndexes gathers the trends that the cell's
 * indexes draw on. Clone makes a copy whose lists and nested definitions are independent of the
 * source, and Compatible compares content without looking at display settings.
 */
using Zendeza.Domain.Core.Entities;
using Zendeza.Domain.Types;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Zendeza.Domain.Entities
{
    public class AnalyserCellDefinition 
        : Entity<Guid>, IMultiFileEquatable<AnalyserCellDefinition>
    {
        public List<Guid> TrendDefinitionIDs
        {
            get;
            set;
        }

        public List<AnalyserTrendDefinition> TrendDefinitions
        {
            get;
            set;
        }

        public List<Guid> IndexDefinitionIDs
        {
            get;
            set;
        }

        public List<AnalyserIndexDefinition> IndexDefinitions
        {
            get;
            set;
        }

        public string Description
        {
            get;
            set;
        }

        public ColorScaleType DsaColorScaleType
        {
            get;
            set;
        }

        public decimal DsaGain
        {
            get;
            set;
        }

        public decimal VisualRangeValueMin
        {
            get;
            set;
        }

        public decimal VisualRangeValueMax
        {
            get;
            set;
        }

        public ScaleType ScaleType
        {
            get;
            set;
        }

        public int Row
        {
            get;
            set;
        }

        public int Column
        {
            get;
            set;
        }

        public bool AutoFit
        {
            get;
            set;
        }

        public bool IsVisibleGridX
        {
            get;
            set;
        }

        public bool IsVisibleGridY
        {
            get;
            set;
        }

        public AnalyserAlarmThresholdType AlarmThresholdType
        {
            get;
            set;
        }

        public decimal AlarmInfThreshold
        {
            get;
            set;
        }

        public decimal AlarmSupThreshold
        {
            get;
            set;
        }

        public AnalyserAlarmDefinition Alarm
        {
            get;
            set;
        }

        public AnalyserCellType CellType
        {
            get;
            set;
        }

        /// <summary>
        /// Sets CellType from the content: indexes make a user-index cell, a PSD trend a DSA, a
        /// CFM trend a CFM, any other trend a trend cell.
        /// </summary>
        public void SetCellType()
        {
            // The checks run in order, so indexes win even when trends are also present, and a
            // cell holding both PSD and CFM trends becomes Dsa. A null list and an empty list are
            // treated the same.
            if (IndexDefinitions != null && IndexDefinitions.Count > 0)
                CellType = AnalyserCellType.UserIndex;
            else if (TrendDefinitions == null || TrendDefinitions.Count == 0)
                CellType = AnalyserCellType.Undefined;
            else if (TrendDefinitions.Any(t => t.TrendType == AnalyserTrendType.Psd))
                CellType = AnalyserCellType.Dsa;
            else if (TrendDefinitions.Any(t => t.TrendType == AnalyserTrendType.Cfm))
                CellType = AnalyserCellType.Cfm;
            else
                CellType = AnalyserCellType.Trends;
        }

        public List<AnalyserTrendDefinition> GetTrendDefinitionsOfIndexes()
        {
            // A null index list yields an empty list rather than null, so callers can iterate the
            // result without a check.
            if (this.IndexDefinitions == null)
                return new List<AnalyserTrendDefinition>();

            var trendDefinitions = new List<AnalyserTrendDefinition>();

            foreach (var item in IndexDefinitions)
            {
                trendDefinitions.AddRange(item.GetTrendDefinitions());
            }

            // Distinct uses AnalyserTrendDefinition's default equality, so a trend referenced by
            // several indexes appears once, at its first position. For example, indexes yielding
            // {T1, T2} and {T2, T3} give {T1, T2, T3}.
            return trendDefinitions.Distinct().ToList();
        }

        public AnalyserCellDefinition()
        {
            // Defaults for a new cell are the KBGRW colour scale, gain 100, visual range 0 to 30,
            // and row 1, column 1. CellType keeps its enum default until SetCellType runs.
            DsaColorScaleType = ColorScaleType.KBGRW;
            DsaGain = 100.0m;
            VisualRangeValueMin = 0.0m;
            VisualRangeValueMax = 30.0m;
            Row = 1;
            Column = 1;
        }

        public AnalyserCellDefinition Clone()
        {
            // MemberwiseClone copies every field, inherited ones included, but would leave the
            // lists shared. The steps below replace each non-null list with a new one and clone
            // each nested definition and the alarm, so editing the copy leaves the source
            // untouched; null lists stay null.
            var clone = (AnalyserCellDefinition)base.MemberwiseClone();

            if (this.TrendDefinitionIDs != null)
            {
                clone.TrendDefinitionIDs = this.TrendDefinitionIDs.ToList();
            }

            if (this.TrendDefinitions != null)
            {
                clone.TrendDefinitions = new List<AnalyserTrendDefinition>(TrendDefinitions.Count);
                for (int i = 0; i < TrendDefinitions.Count; i++)
                {
                    clone.TrendDefinitions.Add(TrendDefinitions[i].Clone());
                }
            }

            if (this.IndexDefinitionIDs != null)
            {
                clone.IndexDefinitionIDs = this.IndexDefinitionIDs.ToList();
            }

            if (this.IndexDefinitions != null)
            {
                clone.IndexDefinitions = new List<AnalyserIndexDefinition>(this.IndexDefinitions.Count);
                for (int i = 0; i < this.IndexDefinitions.Count; i++)
                {
                    clone.IndexDefinitions.Add(this.IndexDefinitions[i].Clone());
                }
            }

            if (this.Alarm != null)
                clone.Alarm = this.Alarm.Clone();

            return clone;
        }

        /// <summary>
        /// Compares only Description and the trend and index definitions, each through its own
        /// Compatible; ID lists, display settings, alarm settings and CellType are not checked. Two
        /// null lists count as a match and one null list as a mismatch. A null entry on this side
        /// fails the check.
        /// </summary>
        public bool Compatible(AnalyserCellDefinition other)
        {
            if (other == null)
                return false;

            if (this.Description != other.Description)
                return false;

            if (this.TrendDefinitions != null && other.TrendDefinitions == null)
                return false;

            if (this.TrendDefinitions == null && other.TrendDefinitions != null)
                return false;

            if (this.TrendDefinitions != null && other.TrendDefinitions != null)
            {
                if (this.TrendDefinitions.Count != other.TrendDefinitions.Count)
                    return false;

                // Entries are paired by position, so the same definitions in a different order are
                // reported as incompatible.
                for (int i = 0; i < this.TrendDefinitions.Count; i++)
                {
                    if (this.TrendDefinitions[i] == null)
                        return false;

                    if (!this.TrendDefinitions[i].Compatible(other.TrendDefinitions[i]))
                        return false;
                }
            }

            if (this.IndexDefinitions != null && other.IndexDefinitions == null)
                return false;

            if (this.IndexDefinitions == null && other.IndexDefinitions != null)
                return false;

            if (this.IndexDefinitions != null && other.IndexDefinitions != null)
            {
                if (this.IndexDefinitions.Count != other.IndexDefinitions.Count)
                    return false;

                for (int i = 0; i < this.IndexDefinitions.Count; i++)
                {
                    if (this.IndexDefinitions[i] == null)
                        return false;

                    if (!this.IndexDefinitions[i].Compatible(other.IndexDefinitions[i]))
                        return false;
                }
            }

            return true;
        }
    }
}
