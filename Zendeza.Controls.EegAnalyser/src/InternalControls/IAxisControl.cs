/*
 * Contract for axis controls that expose an auto-fit flag and X and Y grid visibility flags, each
 * with its own change event.
 */
using System;

namespace Zendeza.Controls.EegAnalyser.InternalControls
{
    internal interface IAxisControl
    {
        event EventHandler AutoFitChanged;

        event EventHandler IsVisibleGridXChanged;

        event EventHandler IsVisibleGridYChanged;

        bool AutoFit { get; set; }

        bool IsVisibleGridX { get; set; }

        bool IsVisibleGridY { get; set; }
    }
}
