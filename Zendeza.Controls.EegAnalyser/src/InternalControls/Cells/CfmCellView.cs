/*
 * Shows a cell's CFM trend through a CfmPlotter, whose top of scale is a value from a shared list
 * that is picked by its index on a vertical slider. The constructor builds the tick bar, slider
 * and plot, sets the plotter's starting maximum, and then wires the slider so that each move
 * pushes the new maximum to the plotter and raises VisualRangeMaxChanged. SetData picks one
 * trend's values out of the supplied data and hands them to the plotter.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Media;
using Zendeza.Controls.EegAnalyser.InternalControls.Cfm;
using Zendeza.Domain.ComplexTypes;
using Zendeza.Domain.Entities;
using Zendeza.Domain.Types;
using Zendeza.Infrastructure.EegCommon.Analyser;

namespace Zendeza.Controls.EegAnalyser.InternalControls
{
    /// <summary>CFM cell: the min-max bars of the cell's CFM trend; the top of the scale is one of Globals.CfmVisualRangeValues.</summary>
    internal sealed class CfmCellView : AnalyserCellView, IVisualRangeControl
    {
        private static readonly List<double> RangeValues = Globals.CfmVisualRangeValues;
        private readonly CfmPlotter plotter = new CfmPlotter();
        private readonly Slider sliderMax;

        public CfmCellView(AnalyserCellDefinition cell) : base(cell)
        {
            // The slider runs over indexes 1 to Count - 1, so the list's first value can never be
            // the top of the scale; Math.Max lifts a lookup result of 0 or -1 to index 1.
            sliderMax = VerticalSlider(1, RangeValues.Count - 1, 1, Math.Max(1, IndexOf(RangeValues, (double)cell.VisualRangeValueMax)));
            var tickBar = new CfmCustomTickBarVertical { Minimum = 1, Maximum = RangeValues.Count - 1, TickFrequency = 2, Width = AxisWidth - 24, Fill = Brushes.Black };
            DockPanel.SetDock(tickBar, Dock.Left);
            DockPanel.SetDock(sliderMax, Dock.Left);
            Axis.Children.Add(tickBar);
            Axis.Children.Add(sliderMax);
            PlotArea.Children.Insert(0, plotter);
            // The starting maximum is pushed by hand because the slider handler is attached only
            // on the next line and so does not fire for the initial value.
            plotter.VisualRangeValueMax = VisualRangeMax;
            sliderMax.ValueChanged += (s, e) => { plotter.VisualRangeValueMax = VisualRangeMax; VisualRangeMaxChanged?.Invoke(this, EventArgs.Empty); };
        }

        /// <summary>The CFM scale starts at zero: its minimum is not chosen.</summary>
        public event EventHandler VisualRangeMinChanged { add { } remove { } }
        public event EventHandler VisualRangeMaxChanged;

        public double VisualRangeMin { get => 0; set { } }
        /// <summary>
        /// The slider value is cast to an index into RangeValues; the setter clamps the looked-up
        /// index to at least 1, as the constructor does.
        /// </summary>
        public double VisualRangeMax { get => RangeValues[(int)sliderMax.Value]; set => sliderMax.Value = Math.Max(1, IndexOf(RangeValues, value)); }

        public override void SetData(List<AnalyserTrendData> datas)
        {
            // The id is chosen in this order: the first CFM trend definition, then the first
            // listed trend id, then Guid.Empty.
            var id = Cell.TrendDefinitions?.FirstOrDefault(t => t?.TrendType == AnalyserTrendType.Cfm)?.ID ?? Cell.TrendDefinitionIDs?.FirstOrDefault() ?? Guid.Empty;
            // Entries that are null or hold fewer than two values become {0.1, 0.1}, so every
            // epoch keeps its place in the list; when no data is found, CfmData becomes null.
            plotter.CfmData = Find(datas, id)?.Values.Select(v => v != null && v.Length > 1 ? v : new[] { 0.1, 0.1 }).ToList();
        }
    }
}
