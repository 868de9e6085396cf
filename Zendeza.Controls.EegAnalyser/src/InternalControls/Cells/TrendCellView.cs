/*
 * Draws a cell's trend lines through a TrendPlotter, with the vertical range chosen on two index
 * sliders over a shared list of values, or fitted to the data when AutoFit is checked. The
 * constructor builds the axis and header controls, applies the stored grid and range settings, and
 * then wires the sliders and check boxes, each of which reapplies its setting and raises its
 * change event. SetData pairs each id from DataIds with its found data, and UpdateRange sets the
 * plotter's range from the sliders or from the data and updates the range text.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Zendeza.Controls.EegAnalyser.InternalControls.Trend;
using Zendeza.Controls.EegAnalyser.ValueConverters;
using Zendeza.Domain.ComplexTypes;
using Zendeza.Domain.Entities;
using Zendeza.Infrastructure.EegCommon.Analyser;

namespace Zendeza.Controls.EegAnalyser.InternalControls
{
    /// <summary>
    /// Trend cell: the lines of the cell's trends over the page. The visual range is chosen on two sliders whose
    /// steps are Globals.TrendVisualRangeValues, or fitted to the data (AutoFit); grid lines on request.
    /// </summary>
    internal class TrendCellView : AnalyserCellView, IAxisControl, IVisualRangeControl
    {
        private static readonly List<double> RangeValues = Globals.TrendVisualRangeValues;
        private readonly TrendPlotter plotter = new TrendPlotter();
        private readonly Slider sliderMin, sliderMax;
        private readonly CheckBox checkAutoFit, checkGridX, checkGridY;
        private readonly TextBlock textRange = new TextBlock { VerticalAlignment = VerticalAlignment.Center, Margin = new Thickness(4, 0, 4, 0) };
        private readonly string unitOfMeasure;
        /// <summary>
        /// Null until the first SetData call; UpdateRange then falls back to the slider values.
        /// </summary>
        private List<Tuple<Guid, double[]>> series;

        public TrendCellView(AnalyserCellDefinition cell) : base(cell)
        {
            // The unit is taken from the first non-null trend definition and labels both the tick
            // bar and the range text.
            unitOfMeasure = cell.TrendDefinitions?.FirstOrDefault(t => t != null)?.UnitOfMeasure ?? string.Empty;
            // Unlike the CFM cell, both sliders cover every index from 0, and the looked-up index
            // is not clamped.
            sliderMax = VerticalSlider(0, RangeValues.Count - 1, 1, IndexOf(RangeValues, (double)cell.VisualRangeValueMax));
            sliderMin = VerticalSlider(0, RangeValues.Count - 1, 1, IndexOf(RangeValues, (double)cell.VisualRangeValueMin));
            var tickBar = new TrendCustomTickBar { Minimum = 0, Maximum = RangeValues.Count - 1, TickFrequency = 4, UnitOfMeasure = unitOfMeasure, Width = AxisWidth - 44, Fill = Brushes.Black };
            foreach (var element in new FrameworkElement[] { tickBar, sliderMin, sliderMax })
            {
                DockPanel.SetDock(element, Dock.Left);
                Axis.Children.Add(element);
            }

            checkAutoFit = Check("StrAutoFit", cell.AutoFit);
            checkGridX = Check("StrGridX", cell.IsVisibleGridX);
            checkGridY = Check("StrGridY", cell.IsVisibleGridY);
            Header.Children.Add(textRange);
            Header.Children.Add(checkAutoFit);
            Header.Children.Add(checkGridX);
            Header.Children.Add(checkGridY);
            PlotArea.Children.Insert(0, plotter);
            // The stored grid settings and range are applied before the handlers are attached, so
            // no events fire during construction.
            ShowGrid(cell.IsVisibleGridX, cell.IsVisibleGridY);
            UpdateRange();

            sliderMin.ValueChanged += (s, e) => { UpdateRange(); VisualRangeMinChanged?.Invoke(this, EventArgs.Empty); };
            sliderMax.ValueChanged += (s, e) => { UpdateRange(); VisualRangeMaxChanged?.Invoke(this, EventArgs.Empty); };
            checkAutoFit.Click += (s, e) => { UpdateRange(); AutoFitChanged?.Invoke(this, EventArgs.Empty); };
            checkGridX.Click += (s, e) => { ShowGrid(IsVisibleGridX, IsVisibleGridY); IsVisibleGridXChanged?.Invoke(this, EventArgs.Empty); };
            checkGridY.Click += (s, e) => { ShowGrid(IsVisibleGridX, IsVisibleGridY); IsVisibleGridYChanged?.Invoke(this, EventArgs.Empty); };
        }

        public event EventHandler AutoFitChanged;
        public event EventHandler IsVisibleGridXChanged;
        public event EventHandler IsVisibleGridYChanged;
        public event EventHandler VisualRangeMinChanged;
        public event EventHandler VisualRangeMaxChanged;

        public bool AutoFit { get => checkAutoFit.IsChecked == true; set => checkAutoFit.IsChecked = value; }
        public bool IsVisibleGridX { get => checkGridX.IsChecked == true; set => checkGridX.IsChecked = value; }
        public bool IsVisibleGridY { get => checkGridY.IsChecked == true; set => checkGridY.IsChecked = value; }
        /// <summary>
        /// Each slider value is an index into RangeValues; the setter stores the index of the given
        /// value.
        /// </summary>
        public double VisualRangeMin { get => RangeValues[(int)sliderMin.Value]; set => sliderMin.Value = IndexOf(RangeValues, value); }
        public double VisualRangeMax { get => RangeValues[(int)sliderMax.Value]; set => sliderMax.Value = IndexOf(RangeValues, value); }

        /// <summary>The ids of the data shown: the cell's trends (user index cells show their indexes).</summary>
        protected virtual IEnumerable<Guid> DataIds => Cell.TrendDefinitionIDs ?? new List<Guid>();

        public override void SetData(List<AnalyserTrendData> datas)
        {
            // Ids with no data are dropped, and the remaining series keep the order of DataIds.
            series = DataIds.Select(id => Tuple.Create(id, Find(datas, id))).Where(t => t.Item2 != null)
                .Select(t => Tuple.Create(t.Item1, Series(t.Item2))).ToList();
            plotter.TrendData = series;
            // The range is worked out again so that AutoFit follows the new data.
            UpdateRange();
        }

        private void UpdateRange()
        {
            double min = VisualRangeMin, max = VisualRangeMax;
            // NaN and infinite values are skipped, so one bad sample cannot stretch the fitted
            // range.
            var values = AutoFit && series != null ? series.SelectMany(s => s.Item2).Where(v => !double.IsNaN(v) && !double.IsInfinity(v)).ToList() : null;
            if (values != null && values.Count > 0)
            {
                min = values.Min();
                // Flat data would give a zero-height range, so the maximum is set one above the
                // minimum: values that are all 5 give 5 to 6.
                max = values.Max() > min ? values.Max() : min + 1;
            }

            plotter.VisualRangeValueMin = min;
            plotter.VisualRangeValueMax = max;
            // The range text always shows the range actually in use, whether it was fitted or
            // taken from the sliders.
            textRange.Text = (string)new SignalRangeMultiValueConverter().Convert(new object[] { min, max, unitOfMeasure }, typeof(string), null, CultureInfo.CurrentCulture);
        }
    }
}
