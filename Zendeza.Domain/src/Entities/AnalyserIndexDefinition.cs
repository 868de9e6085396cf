/*
 * Holds an index definition that draws on up to four trend definitions in the slots TrendA to
 * TrendD, each also recorded by Guid in TrendAId to TrendDId, together with K, OperatorNum and
 * OperatorDenum. GetTrendDefinitions lists the filled slots, which AnalyserCellDefinition gathers
 * across its indexes. Connect passes a Connect object on to each filled trend, Clone deep-copies
 * the trends, and Compatible compares the settings and then the trends slot by slot.
 */
using Zendeza.Domain.Core.Entities;
using Zendeza.Domain.Types;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Zendeza.Domain.Entities
{
    public class AnalyserIndexDefinition 
        : Entity<Guid>, IMultiFileEquatable<AnalyserIndexDefinition>
    {
        public string Name
        {
            get;
            set;
        }

        public string Description
        {
            get;
            set;
        }

        public decimal K
        {
            get;
            set;
        }

        public AnalyserIndexOperatorType OperatorNum
        {
            get;
            set;
        }

        public AnalyserIndexOperatorType OperatorDenum
        {
            get;
            set;
        }

        public AnalyserTrendDefinition TrendA
        {
            get;
            set;
        }

        public AnalyserTrendDefinition TrendB
        {
            get;
            set;
        }

        public AnalyserTrendDefinition TrendC
        {
            get;
            set;
        }

        public AnalyserTrendDefinition TrendD
        {
            get;
            set;
        }

        public Guid TrendAId { get; set; }
        public Guid TrendBId { get; set; }
        public Guid TrendCId { get; set; }
        public Guid TrendDId { get; set; }

        public ArchivedStatusType ArchivedStatusType
        {
            get;
            set;
        }

        public List<AnalyserTrendDefinition> GetTrendDefinitions()
        {
            var trendDefinitions = new List<AnalyserTrendDefinition>();

            if (this.TrendA != null)
                trendDefinitions.Add(this.TrendA);

            if (this.TrendB != null)
                trendDefinitions.Add(this.TrendB);

            if (this.TrendC != null)
                trendDefinitions.Add(this.TrendC);

            if (this.TrendD != null)
                trendDefinitions.Add(this.TrendD);

            // Empty slots are skipped and Distinct drops repeats by the trend type's default
            // equality, keeping A-to-D order. For example, A = T1, B empty, C = T1 and D = T2
            // gives {T1, T2}.
            return trendDefinitions.Distinct().ToList();
        }

        public AnalyserIndexDefinition()
        {
            ArchivedStatusType = ArchivedStatusType.External;
        }

        public void Connect(Connect connect)
        {
            // Empty slots are skipped; each filled trend does its own binding with the same
            // Connect object.
            if (this.TrendA != null)
                this.TrendA.Connect(connect);
            if (this.TrendB != null)
                this.TrendB.Connect(connect);
            if (this.TrendC != null)
                this.TrendC.Connect(connect);
            if (this.TrendD != null)
                this.TrendD.Connect(connect);
        }

        public AnalyserIndexDefinition Clone()
        {
            // MemberwiseClone copies all fields, the Guid IDs included. Each filled trend slot is
            // then replaced by its own clone, so the copy shares no trend objects with the source.
            var clone = (AnalyserIndexDefinition)base.MemberwiseClone();
            
            if (this.TrendA != null)
                clone.TrendA = this.TrendA.Clone();
            if (this.TrendB != null)
                clone.TrendB = this.TrendB.Clone();
            if (this.TrendC != null)
                clone.TrendC = this.TrendC.Clone();
            if (this.TrendD != null)
                clone.TrendD = this.TrendD.Clone();

            clone.TrendAId = this.TrendAId;
            clone.TrendBId = this.TrendBId;
            clone.TrendCId = this.TrendCId;
            clone.TrendDId = this.TrendDId;

            return clone;
        }

        /// <summary>
        /// Checks Name, Description, K and both operators first; TrendAId to TrendDId and
        /// ArchivedStatusType are never compared.
        /// </summary>
        public bool Compatible(AnalyserIndexDefinition other)
        {
            if (other == null)
                return false;

            if (this.Name != other.Name)
                return false;

            if (this.Description != other.Description)
                return false;

            if (this.K != other.K)
                return false;

            if (this.OperatorNum != other.OperatorNum)
                return false;

            if (this.OperatorDenum != other.OperatorDenum)
                return false;

            // For each slot, two empty slots match and an empty slot here against a filled one
            // fails. A filled slot here defers to that trend's Compatible with whatever the other
            // side holds.
            if (this.TrendA == null ? other.TrendA != null : !this.TrendA.Compatible(other.TrendA))
                return false;

            if (this.TrendB == null ? other.TrendB != null : !this.TrendB.Compatible(other.TrendB))
                return false;

            if (this.TrendC == null ? other.TrendC != null : !this.TrendC.Compatible(other.TrendC))
                return false;

            if (this.TrendD == null ? other.TrendD != null : !this.TrendD.Compatible(other.TrendD))
                return false;

            return true;
        }
    }
}
