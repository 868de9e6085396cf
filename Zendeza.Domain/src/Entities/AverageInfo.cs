/*
 * Records how an average was built: how many triggers and files were averaged, the pre- and
 * post-trigger intervals and the kind of average. Creation and update audit fields sit alongside
 * these values.
 */
using System;
using Zendeza.Domain.Core.Entities;
using Zendeza.Domain.Support.Attributes;
using Zendeza.Domain.Types;

namespace Zendeza.Domain.Entities
{
    [SerializedName(Name = "AverageInfo")]
    public class AverageInfo : EntityBase, IAuditableEntity
    {
        public DateTime CreatedDate { get; set; }
        public string CreatedBy { get; set; }
        public DateTime UpdatedDate { get; set; }
        public string UpdatedBy { get; set; }

        public int AveragedTriggers { get; set; }
        public int AveragedFiles { get; set; }
        public int PreTriggerInterval { get; set; }
        public int PostTriggerInterval { get; set; }

        public AverageType AverageType { get; set; }
    }
}
