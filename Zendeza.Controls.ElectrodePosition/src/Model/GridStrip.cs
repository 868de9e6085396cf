using System;
using System.Collections.Generic;
using Zendeza.Domain.Entities;

namespace Zendeza.Controls.ElectrodePosition.Model
{
    /// <summary>Position and size of the reference electrode grid on the canvas.</summary>
    public class ElectrodeGridData
    {
        public double Top { get; set; }
        public double Left { get; set; }
        public double Height { get; set; }
        public double Width { get; set; }

        public (double height, double width) Dimensions => (Height, Width);

        public (double top, double left) Offsets => (Top, Left);
    }

    /// <summary>A grid or strip of electrodes placed together on the head picture.</summary>
    public class GridStrip
    {
        public NotifyElectrode[,] Electrodes { get; set; }
        public double Top { get; set; }
        public double Left { get; set; }
        public double Height { get; set; }
        public double Width { get; set; }
        public ElectrodeGridData Parent { get; set; }
    }

    public enum GridStripAction
    {
        Init,
        Add,
        Confirm,
        Reset,
        Cancel,
        Delete
    }

    public class GridStripEventArgs : EventArgs
    {
        public GridStripEventArgs(GridStripAction action)
        {
            Action = action;
        }

        public GridStripAction Action { get; }
    }

    /// <summary>What the editor hands to its host on save: the electrodes and the picture (null for the standard one).</summary>
    public class ElectrodePositionConfiguration
    {
        public IEnumerable<Electrode> Electrodes { get; set; }
        public BrainImage Image { get; set; }
    }
}
