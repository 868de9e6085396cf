/*
 * Contract for controls that hold an adjustable visible value range, with a change event for each
 * bound.
 */
using System;

namespace Zendeza.Controls.EegAnalyser.InternalControls
{
    internal interface IVisualRangeControl
    {
        event EventHandler VisualRangeMinChanged;

        event EventHandler VisualRangeMaxChanged;

        double VisualRangeMin { get; set; }

        double VisualRangeMax { get; set; }
    }
}
