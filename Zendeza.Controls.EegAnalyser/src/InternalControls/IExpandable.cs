/*
 * Contract for an expandable control that raises an event whenever its state changes.
 */
using System;

namespace Zendeza.Controls.EegAnalyser.InternalControls
{
    internal interface IExpandable
    {
        bool IsExpanded { get; set; }

        event EventHandler ExpanderStateChanged;
    }
}
