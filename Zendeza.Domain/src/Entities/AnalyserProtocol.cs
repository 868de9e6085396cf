/*
 * Holds an analyser protocol: named timing settings plus a list of cell definitions, each of which
 * may carry trend definitions, index definitions built on trends, and an alarm. The All*
 * properties walk the cells on every read and flatten what they find into a fresh de-duplicated
 * list; frequency bands and channels go one level further, through those trends. The Arrange*
 * methods use these lists to collapse objects that share an ID into one shared instance. The
 * Align* methods copy the IDs of the live objects back into the cells' ID lists and the indexes'
 * trend ID fields. Connect hands a stored connection to every reachable trend, Reconnect replays
 * it, and Compatible compares two protocols cell by cell.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Zendeza.Domain.Core.Entities;
using Zendeza.Domain.Support.Attributes;
using Zendeza.Domain.Types;

namespace Zendeza.Domain.Entities
{
    [SerializedName(Name = "AnalyserProtocol")]
    public class AnalyserProtocol : Entity<Guid>, IMultiFileEquatable<AnalyserProtocol>
    {
        /// <summary>
        /// Connection from the Connect call that set the flag. Reconnect replays it, and Disconnect
        /// clears only the flag, so it stays set. Clone copies it along with the other fields.
        /// </summary>
        private Connect connect = null;

        #region Properties

        public string Name { get; set; }
        public string Description { get; set; }

        /// <summary>
        /// Grand epoch duration
        /// </summary>
        public TimeSpan GrandEpochPeriod { get; set; }

        public List<AnalyserCellDefinition> CellDefinitions { get; set; }

        /// <summary>
        /// Total duration of the epoch in a page
        /// </summary>
        public TimeSpan PageLength { get; set; }

        public bool LinkedToTimebar { get; set; }

        public int OrderNumber { get; set; }

        public ArchivedStatusType ArchivedStatusType { get; set; }

        #endregion

        #region Constructor

        public AnalyserProtocol()
        {
            // Starts empty rather than null, so the All* properties and ToString can read Count on
            // a new instance.
            this.CellDefinitions = new List<AnalyserCellDefinition>();
            this.ArchivedStatusType = ArchivedStatusType.External;
            this.IsConnected = false;
            this.IsValidFormat = true;
        }

        #endregion

        #region Methods

        public bool IsValidFormat { get; set; } = true;
        public bool IsConnected { get; set; } = false;

        /// <summary>
        /// Marks the protocol connected and passes the connection to every trend reachable from its
        /// cells, including those referenced by index definitions. A second call while connected
        /// does nothing, so it neither replaces the stored connection nor reaches trends added
        /// since; call Disconnect first to pass a new connection.
        /// </summary>
        public void Connect(Connect connect)
        {
            if (this.IsConnected) { return; }
            this.IsConnected = true;
            this.connect = connect;
            // AllTrendDefinitions drops repeats, so the same trend object reached through several
            // cells is connected once.
            foreach (AnalyserTrendDefinition atd in this.AllTrendDefinitions)
            {
                atd.Connect(connect);
            }
            
        }

        /// <summary>
        /// Only acts when connected. It clears the flag so Connect does not return early, then
        /// replays the stored connection to all trends, including trends added since the first
        /// Connect.
        /// </summary>
        public void Reconnect()
        {
            if (!this.IsConnected) { return; }
            this.IsConnected = false;
            this.Connect(this.connect);
        }

        /// <summary>
        /// Only clears the flag. Trends and their channels are not told, and the stored connection
        /// is kept until a later Connect replaces it.
        /// </summary>
        public void Disconnect()
        {
            this.IsConnected = false;
        }

        #endregion

        #region Object Implementation

        public override string ToString()
        {
            return $"{this.Name} [conn={this.IsConnected.ToString()}] cellNum= {this.CellDefinitions.Count.ToString()}";
        }

        #endregion

        #region Utility

        /// <summary>
        /// Built anew on each read, so callers get a snapshot; adding to it changes nothing in the
        /// protocol. For each non-null cell, what GetTrendDefinitionsOfIndexes returns comes first,
        /// then the cell's own trend list. Distinct then drops repeats by the element type's
        /// default equality and keeps the first occurrence, so the order follows the cells.
        /// </summary>
        public List<AnalyserTrendDefinition> AllTrendDefinitions
        {
            get
            {
                List<AnalyserTrendDefinition> allTrendDefinition = new List<AnalyserTrendDefinition>();
                foreach (var cd in this.CellDefinitions)
                {
                    if (cd == null) continue;

                    if (cd.IndexDefinitions.Count != 0)
                    {
                        allTrendDefinition.AddRange
                        (
                            cd.GetTrendDefinitionsOfIndexes()
                        );
                    }

                    if (cd.TrendDefinitions.Count != 0)
                    {
                        allTrendDefinition.AddRange(cd.TrendDefinitions);
                    }
                }

                return allTrendDefinition.Distinct().ToList();
            }
        }

        /// <summary>
        /// Writes each cell's TrendDefinitionIDs by position and never adds, so that list must
        /// already hold at least as many entries as TrendDefinitions; extra trailing IDs are left
        /// untouched. Example: trends [T1, T2] over IDs [a, b, c] give [T1.ID, T2.ID, c].
        /// </summary>
        public void AlignTrendDefinitionIDs()
        {
            foreach (AnalyserCellDefinition cellDefinition in this.CellDefinitions)
            {
                if (cellDefinition == null) continue;

                int idIndex = 0;
                foreach (AnalyserTrendDefinition atd in cellDefinition.TrendDefinitions)
                {
                    cellDefinition.TrendDefinitionIDs[idIndex] = atd.ID;
                    idIndex++;
                }
            }
        }

        /// <summary>
        /// Like AllTrendDefinitions but only the cells' own trend lists, leaving out trends reached
        /// only through index definitions.
        /// </summary>
        public List<AnalyserTrendDefinition> TrendDefinitionsInCellTrendType
        {
            get
            {
                List<AnalyserTrendDefinition> allTrendDefinition =
                        new List<AnalyserTrendDefinition>();


                foreach (var cd in this.CellDefinitions)
                {
                    if (cd == null) continue;
                    if (cd.TrendDefinitions.Count != 0)
                    {
                        allTrendDefinition.AddRange(cd.TrendDefinitions);
                    }
                }

                return allTrendDefinition.Distinct().ToList();
            }
        }

        /// <summary>
        /// Flattens every non-null cell's index definitions into a fresh list, dropping repeats by
        /// default equality in first-seen order.
        /// </summary>
        public List<AnalyserIndexDefinition> AllIndexDefinitions
        {
            get
            {
                List<AnalyserIndexDefinition> allIndexDefinition =
                        new List<AnalyserIndexDefinition>();

                foreach (var cd in this.CellDefinitions)
                {
                    if (cd == null) continue;
                    allIndexDefinition.AddRange(cd.IndexDefinitions);
                }

                return allIndexDefinition.Distinct().ToList();
            }
        }

        /// <summary>
        /// Uses the same write-by-position on IndexDefinitionIDs as AlignTrendDefinitionIDs, with
        /// the same need for the ID list to be long enough. It also copies the ID of each index's
        /// TrendA to TrendD object into the matching ID field; a null trend leaves its ID field as
        /// it was rather than clearing it.
        /// </summary>
        public void AlignIndexDefinitionIDs()
        {
            foreach (AnalyserCellDefinition cellDefinition in this.CellDefinitions)
            {

                if (cellDefinition == null) continue;
                int idIndex = 0;
                foreach (AnalyserIndexDefinition atd in cellDefinition.IndexDefinitions)
                {
                    cellDefinition.IndexDefinitionIDs[idIndex] = atd.ID;

                    if (atd.TrendA != null) atd.TrendAId = atd.TrendA.ID;
                    if (atd.TrendB != null) atd.TrendBId = atd.TrendB.ID;
                    if (atd.TrendC != null) atd.TrendCId = atd.TrendC.ID;
                    if (atd.TrendD != null) atd.TrendDId = atd.TrendD.ID;

                    idIndex++;
                }
            }
        }

        /// <summary>
        /// Takes the band from the calculation parameters of each trend in AllTrendDefinitions,
        /// skipping trends without parameters or band, then drops repeats.
        /// </summary>
        public List<FrequencyBand> AllFrequencyBands
        {
            get
            {
                List<FrequencyBand> allFrequencyBand =
                        new List<FrequencyBand>();

                foreach (AnalyserTrendDefinition td in this.AllTrendDefinitions)
                {
                    if (td == null) continue;
                    if (td.CalculationParameters != null && td.CalculationParameters.FrequencyBand != null)
                    {
                        allFrequencyBand.Add(td.CalculationParameters.FrequencyBand);
                    }


                }

                return allFrequencyBand.Distinct().ToList();
            }
        }

        /// <summary>
        /// A cell adds at most one alarm; cells without one add nothing.
        /// </summary>
        public List<AnalyserAlarmDefinition> AllAlarmDefinitions
        {
            get
            {
                List<AnalyserAlarmDefinition> allAlarmDefinition =
                        new List<AnalyserAlarmDefinition>();

                foreach (var cd in this.CellDefinitions)
                {
                    if (cd == null) continue;
                    if (cd.Alarm != null)
                        allAlarmDefinition.Add(cd.Alarm);

                }

                return allAlarmDefinition.Distinct().ToList();
            }
        }

        /// <summary>
        /// Channels of all trends, including those under index definitions, in trend order with
        /// repeats dropped.
        /// </summary>
        public List<AnalyserChannel> AllChannels
        {
            get
            {
                List<AnalyserChannel> allChannels =
                        new List<AnalyserChannel>();

                foreach (AnalyserTrendDefinition td in this.AllTrendDefinitions)
                {
                    if (td == null) continue;
                    if (td.Channel != null)
                    {
                        allChannels.Add(td.Channel);
                    }


                }

                return allChannels.Distinct().ToList();
            }
        }

        /// <summary>
        /// MemberwiseClone copies every field, so the clone starts with the same connection flag,
        /// stored connection and timing values. Only the cell list is rebuilt, from each cell's own
        /// Clone, so adding or removing cells in the clone leaves this protocol's list unchanged.
        /// </summary>
        public AnalyserProtocol Clone()
        {
            AnalyserProtocol aProtocol = this.MemberwiseClone() as AnalyserProtocol;

            if (this.CellDefinitions != null)
            {
                aProtocol.CellDefinitions = new List<AnalyserCellDefinition>(this.CellDefinitions.Count());

                foreach (AnalyserCellDefinition acd in this.CellDefinitions)
                {
                    aProtocol.CellDefinitions.Add(acd.Clone());
                }
            }

            return aProtocol;
        }

        /// <summary>
        /// Collapses trend objects that share an ID into one instance per ID, so later edits to a
        /// trend are seen by every cell and index that refers to it. The kept instance is the first
        /// one in AllTrendDefinitions order. Example: if cell 0 lists object P with ID 7 and cell 1
        /// lists a separate object Q with ID 7, both cells end up listing P.
        /// </summary>
        public void ArrangeTrendDefinitions()
        {
            // TrendDefinition with the same ID can't be duplicated so they should be in only one exemplar in the list
            List<AnalyserTrendDefinition> tempATD = AllTrendDefinitions.GroupBy(t => t.ID).Select(g => g.First()).ToList();

            // referencing the cells definitions
            foreach (AnalyserCellDefinition acd in CellDefinitions)
            {
                if (acd == null) continue;
                // IndexDefinition for the Cell
                if (acd.IndexDefinitions.Count != 0)
                {
                    foreach (AnalyserIndexDefinition index in acd.IndexDefinitions)
                    {
                        // Trend
                        if (index.TrendA != null)
                        {
                            index.TrendA = tempATD.Find(t => t.ID == index.TrendA.ID); // Reference TrendDefinition that we have.
                        }

                        // Trend
                        if (index.TrendB != null)
                        {
                            index.TrendB = tempATD.Find(t => t.ID == index.TrendB.ID); // Reference TrendDefinition that we have.
                        }

                        // Trend
                        if (index.TrendC != null)
                        {
                            index.TrendC = tempATD.Find(t => t.ID == index.TrendC.ID); // Reference TrendDefinition that we have.
                        }

                        // Trend
                        if (index.TrendD != null)
                        {
                            index.TrendD = tempATD.Find(t => t.ID == index.TrendD.ID); // Reference TrendDefinition that we have.
                        }
                    }
                }

                // TrendDefinition for the Cell
                if (acd.TrendDefinitions != null && acd.TrendDefinitions.Count != 0)
                {
                    // A new list is filled and then swapped in, rather than replacing entries in
                    // the list being enumerated.
                    var tempList = new List<AnalyserTrendDefinition>();

                    foreach (AnalyserTrendDefinition trend in acd.TrendDefinitions)
                    {
                        tempList.Add(tempATD.Find(t => t.ID == trend.ID));  // Reference TrendDefinition that we have.
                    }

                    acd.TrendDefinitions = tempList;
                }
            }
        }

        /// <summary>
        /// Does the same collapsing for index definitions: each cell's list is rebuilt so that all
        /// indexes sharing an ID point to the first one found in cell order. The trends inside
        /// those indexes are left as they are.
        /// </summary>
        public void ArrangeIndexDefinitions()
        {
            // IndexDefinition with the same ID can't be duplicated so they should be in only one exemplar in the list
            List<AnalyserIndexDefinition> tempAID = this.AllIndexDefinitions.GroupBy(t => t.ID).Select(g => g.First()).ToList();

            // referencing the cells definitions
            foreach (AnalyserCellDefinition acd in this.CellDefinitions)
            {
                if (acd == null) continue;
                // IndexDefinition for the Cell
                if (acd.IndexDefinitions != null && acd.IndexDefinitions.Count != 0)
                {
                    var tempList = new List<AnalyserIndexDefinition>();

                    foreach (AnalyserIndexDefinition index in acd.IndexDefinitions)
                    {
                        tempList.Add(tempAID.Find(t => t.ID == index.ID));  // Reference IndexDefinition that we have.
                    }

                    acd.IndexDefinitions = tempList;
                }
            }
        }

        /// <summary>
        /// Points every trend's channel at one shared instance per channel ID, the first met in
        /// AllTrendDefinitions order.
        /// </summary>
        public void ArrangeChannelDefinitions()
        {
            // Channel with the same ID can't be duplicated so they should be in only one exemplar in the list
            List<AnalyserChannel> tempAC = AllChannels.GroupBy(t => t.ID).Select(g => g.First()).ToList();

            foreach (AnalyserTrendDefinition atd in AllTrendDefinitions)
            {
                if (atd.Channel != null)
                {
                    atd.Channel = tempAC.Find(t => t.ID == atd.Channel.ID);
                }
            }
        }

        /// <summary>
        /// Does the same for frequency bands. The band is replaced inside the trend's parameters
        /// object, so trends sharing one parameters object change together.
        /// </summary>
        public void ArrangeFrequencyBandsDefinitions()
        {
            // FrequencyBand with the same ID can't be duplicated so they should be in only one exemplar in the list
            List<FrequencyBand> tempTD = this.AllFrequencyBands.GroupBy(t => t.ID).Select(g => g.First()).ToList();

            foreach(AnalyserTrendDefinition td in this.AllTrendDefinitions)
            {
                if (td.CalculationParameters != null && td.CalculationParameters.FrequencyBand != null)
                {
                    td.CalculationParameters.FrequencyBand = tempTD.Find(t => t.ID == td.CalculationParameters.FrequencyBand.ID);
                }
            }
        }

        /// <summary>
        /// Does the same for each cell's alarm: cells whose alarms share an ID end up holding the
        /// first such alarm in cell order.
        /// </summary>
        public void ArrangeAlarmDefinitionDefinitions()
        {
            // AnalyserAlarm with the same ID can't be duplicated so they should be in only one exemplar in the list
            List<AnalyserAlarmDefinition> tempAAD = this.AllAlarmDefinitions.GroupBy(t => t.ID).Select(g => g.First()).ToList();

            foreach (AnalyserCellDefinition acd in this.CellDefinitions)
            {
                if (acd != null && acd.Alarm != null)
                {
                    acd.Alarm = tempAAD.Find(t => t.ID == acd.Alarm.ID);
                }
            }
        }     

        #endregion

        #region IMultiFileEquatable<T> Members

        /// <summary>
        /// Compares name, description and timings, then the cells pairwise by position, so the same
        /// cells in a different order are not compatible. IDs, LinkedToTimebar, OrderNumber,
        /// ArchivedStatusType and connection state are not compared. A null cell on this side gives
        /// false; a null cell on the other side is passed to this cell's Compatible.
        /// </summary>
        public bool Compatible(AnalyserProtocol other)
        {
            if (other == null) return false;

            if (this.Name != other.Name) return false;

            if (this.Description != other.Description) return false;

            if (this.GrandEpochPeriod != other.GrandEpochPeriod) return false;

            if (this.PageLength != other.PageLength) return false;

            if (this.CellDefinitions == null || other.CellDefinitions == null) return false;

            if (this.CellDefinitions.Count != other.CellDefinitions.Count) return false;

            for (int i = 0; i < this.CellDefinitions.Count; i++)
            {
                if (this.CellDefinitions[i] == null) return false;

                if (!this.CellDefinitions[i].Compatible(other.CellDefinitions[i])) return false;
            }

            return true;
        }

        #endregion
    }
}
