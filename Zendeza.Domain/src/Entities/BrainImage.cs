/*
 * Holds an image as raw bytes, with offset and ratio values for X and Y. It also keeps creation
 * and update audit fields and has no behaviour of its own.
 */
using System;
using Zendeza.Domain.Core.Entities;
using Zendeza.Domain.Support.Attributes;

namespace Zendeza.Domain.Entities
{
    [SerializedName(Name = "BrainImage")]
    public class BrainImage : EntityBase, IAuditableEntity
    {
        public byte[] ImageData { get; set; }
        public double FrameOffsetX { get; set; }
        public double FrameOffsetY { get; set; }
        public double FrameRatioX { get; set; }
        public double FrameRatioY { get; set; }

        #region IAuditableEntity members

        public DateTime CreatedDate { get; set; }
        public string CreatedBy { get; set; }
        public DateTime UpdatedDate { get; set; }
        public string UpdatedBy { get; set; }

        #endregion
    }
}
