/*
 * Shows a cell's PSD spectra as a colour map through a DsaPlotter, with a vertical gain slider, a
 * colour-scale picker and two text boxes for the shown frequency band. The constructor lays out
 * the axis and header, loads the cell's stored settings through the same properties the caller
 * uses, and only then attaches the handlers, so loading raises no change events. Gain and
 * colour-scale changes go through UpdateScale, band edits through CommitRange, and SetData passes
 * the spectra and their Nyquist frequency to the plotter.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Zendeza.Controls.EegAnalyser.InternalControls.Dsa;
using Zendeza.Domain.ComplexTypes;
using Zendeza.Domain.Entities;
using Zendeza.Domain.Types;

namespace Zendeza.Controls.EegAnalyser.InternalControls
{
    /// <summary>
    /// DSA cell: the spectra of the cell's PSD trend, one column an epoch, coloured on the chosen scale. The gain
    /// slider is logarithmic (10^value µV²/Hz at the top colour); the visual range is the band of frequencies shown.
    /// </summary>
    internal sealed class DsaCellView : AnalyserCellView, IVisualRangeControl
    {
        private readonly DsaPlotter plotter = new DsaPlotter();
        private readonly ColorScale colorScale = new ColorScale { Orientation = Orientation.Vertical };
        private readonly DsaCustomTickBarFrequency tickBarFrequency = new DsaCustomTickBarFrequency { TickFrequency = 5, Width = 40, Fill = Brushes.Black };
        /// <summary>
        /// The slider holds the base-10 logarithm of the gain, so its range 0 to 4 covers gains 1
        /// to 10000, and its default of 2 stands for 100.
        /// </summary>
        private readonly Slider sliderGain = VerticalSlider(0, 4, 1, 2);
        private readonly ComboBox comboColorScale = new ComboBox { ItemsSource = Enum.GetValues(typeof(ColorScaleType)), MinWidth = 70 };
        private readonly TextBox textMin = new TextBox { Width = 36 }, textMax = new TextBox { Width = 36 };

        public DsaCellView(AnalyserCellDefinition cell) : base(cell)
        {
            var tickBarGain = new DsaCustomTickBarGain { Minimum = 0, Maximum = 4, TickFrequency = 1, Width = AxisWidth - 75, Fill = Brushes.Black };
            foreach (var element in new FrameworkElement[] { tickBarGain, sliderGain, tickBarFrequency, colorScale })
            {
                DockPanel.SetDock(element, Dock.Left);
                Axis.Children.Add(element);
            }

            Header.Children.Add(comboColorScale);
            Header.Children.Add(textMin);
            Header.Children.Add(new TextBlock { Text = " - ", VerticalAlignment = VerticalAlignment.Center });
            Header.Children.Add(textMax);
            Header.Children.Add(new TextBlock { Text = " Hz", VerticalAlignment = VerticalAlignment.Center });
            PlotArea.Children.Insert(0, plotter);

            // Snapping is turned off so the gain can take any value between the ticks, not just
            // powers of ten.
            sliderGain.IsSnapToTickEnabled = false;
            // A stored gain of 50 puts the slider at about 1.699; gains below 1 are raised to 1,
            // which puts the slider at 0.
            sliderGain.Value = Math.Log10(Math.Max(1, (double)cell.DsaGain));
            comboColorScale.SelectedItem = cell.DsaColorScaleType;
            // Setting the band through the properties updates the plotter, the tick bar and the
            // text boxes together.
            VisualRangeMin = (double)cell.VisualRangeValueMin;
            VisualRangeMax = (double)cell.VisualRangeValueMax;
            UpdateScale();

            sliderGain.ValueChanged += (s, e) => { UpdateScale(); GainChanged?.Invoke(this, EventArgs.Empty); };
            comboColorScale.SelectionChanged += (s, e) => { UpdateScale(); ColorScaleTypeChanged?.Invoke(this, EventArgs.Empty); };
            // The current plotter value is read when the event fires, so CommitRange compares the
            // typed text against the band that is shown at that moment.
            textMin.LostFocus += (s, e) => CommitRange(textMin, plotter.VisualFrequencyMin, VisualRangeMinChanged);
            textMax.LostFocus += (s, e) => CommitRange(textMax, plotter.VisualFrequencyMax, VisualRangeMaxChanged);
            textMin.KeyDown += (s, e) => { if (e.Key == Key.Enter) CommitRange(textMin, plotter.VisualFrequencyMin, VisualRangeMinChanged); };
            textMax.KeyDown += (s, e) => { if (e.Key == Key.Enter) CommitRange(textMax, plotter.VisualFrequencyMax, VisualRangeMaxChanged); };
        }

        public event EventHandler GainChanged;
        public event EventHandler ColorScaleTypeChanged;
        public event EventHandler VisualRangeMinChanged;
        public event EventHandler VisualRangeMaxChanged;

        /// <summary>
        /// Reverses the logarithm and rounds to one decimal; a slider value of 1.699 gives 50.0.
        /// </summary>
        public decimal Gain => (decimal)Math.Round(Math.Pow(10, sliderGain.Value), 1);

        /// <summary>
        /// Falls back to the cell's stored type while the combo box has no selection.
        /// </summary>
        public ColorScaleType ColorScaleType => comboColorScale.SelectedItem is ColorScaleType type ? type : Cell.DsaColorScaleType;

        public double VisualRangeMin
        {
            get => plotter.VisualFrequencyMin;
            set { plotter.VisualFrequencyMin = tickBarFrequency.Minimum = value; textMin.Text = value.ToString(CultureInfo.CurrentCulture); }
        }

        public double VisualRangeMax
        {
            get => plotter.VisualFrequencyMax;
            set { plotter.VisualFrequencyMax = tickBarFrequency.Maximum = value; textMax.Text = value.ToString(CultureInfo.CurrentCulture); }
        }

        public override void SetData(List<AnalyserTrendData> datas)
        {
            var trend = Cell.TrendDefinitions?.FirstOrDefault(t => t?.TrendType == AnalyserTrendType.Psd);
            var data = Find(datas, trend?.ID ?? Cell.TrendDefinitionIDs?.FirstOrDefault() ?? Guid.Empty);
            // Null spectra are dropped, so the columns that remain close up.
            var spectra = data?.Values.Where(v => v != null).ToList();
            var epoch = trend?.CalculationParameters?.EpochFft.TotalSeconds ?? 0;
            // The Nyquist frequency is set only when there is at least one spectrum and a positive
            // epoch; otherwise the plotter keeps its previous value. Spectra of 256 values with a
            // 2 s epoch give 128 Hz.
            if (spectra != null && spectra.Count > 0 && epoch > 0)
            {
                // one value every 1/epoch Hz up to the Nyquist frequency
                plotter.NyquistFrequency = (decimal)(spectra[0].Length / epoch);
            }

            plotter.DsaData = spectra;
        }

        private void UpdateScale()
        {
            plotter.GainScale = (double)Gain;
            // The same type is given to both the plotter and the colour strip, so the map and its
            // legend always match.
            plotter.ColorScaleType = colorScale.ColorScaleType = ColorScaleType;
        }

        private void CommitRange(TextBox box, double current, EventHandler changed)
        {
            // Text that does not parse, is negative, or equals the current value is reset to the
            // current value, and no event is raised.
            if (!double.TryParse(box.Text, NumberStyles.Float, CultureInfo.CurrentCulture, out var value) || value < 0 || value == current)
            {
                box.Text = current.ToString(CultureInfo.CurrentCulture);
                return;
            }

            // The minimum must stay below the maximum and the maximum above the minimum: with a
            // band of 1 to 30, typing 35 as the minimum is refused and the text is put back.
            if (box == textMin && value < VisualRangeMax)
                VisualRangeMin = value;
            else if (box == textMax && value > VisualRangeMin)
                VisualRangeMax = value;
            else
            {
                box.Text = current.ToString(CultureInfo.CurrentCulture);
                return;
            }

            // The change event fires only after a value has been accepted and applied.
            changed?.Invoke(this, EventArgs.Empty);
        }
    }
}
