using System;
using System.Collections.Generic;
using Zendeza.Domain.Entities;

namespace Zendeza.Controls.EegAnalyser.InternalControls
{
    /// <summary>User index cell: the lines of the cell's user indexes, with the axis of a trend cell.</summary>
    internal sealed class UserIndexCellView : TrendCellView
    {
        public UserIndexCellView(AnalyserCellDefinition cell) : base(cell)
        {
        }

        protected override IEnumerable<Guid> DataIds => Cell.IndexDefinitionIDs ?? new List<Guid>();
    }
}
