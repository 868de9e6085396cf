/*
 * Builds the frame shared by every analyser cell: an expander whose header holds the cell's name
 * and tools and whose body holds an axis column and a plot area. Subclasses fill Header, Axis and
 * PlotArea and draw the data from SetData, using the helpers for lookup, series and controls. The
 * base class keeps the cursor fractions and grid flags, so the cursor and grid lines can be
 * redrawn at a new size. Clicks and expand or collapse are passed on to the panel as events.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Resources;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Shapes;
using Zendeza.Domain.ComplexTypes;
using Zendeza.Domain.Entities;
using Zendeza.Domain.Types;
using Zendeza.Framework.Utility;

namespace Zendeza.Controls.EegAnalyser.InternalControls
{
    /// <summary>
    /// One cell of the analyser panel: a header with the cell's tools, an axis column (tick bars and sliders) and the
    /// plot area, over which the cursor of the EEG page and the grid lines are drawn. A click in the plot area asks
    /// the panel to move the cursor there (fraction of the page).
    /// </summary>
    internal abstract class AnalyserCellView : UserControl, IExpandable, ISrcMatrixCompatibilityMessage
    {
        /// <summary>
        /// Also read by the panel to align its events canvas and to work out the plot width it
        /// reports.
        /// </summary>
        public const double AxisWidth = 130;

        protected static readonly ResourceManager ResMgr = ResourceHelper.GetResourceManagerFromAssembly(Assembly.GetExecutingAssembly());
        protected readonly StackPanel Header = new StackPanel { Orientation = Orientation.Horizontal };
        protected readonly DockPanel Axis = new DockPanel { Width = AxisWidth, LastChildFill = false };
        protected readonly Grid PlotArea = new Grid { Background = Brushes.White, ClipToBounds = true };

        private readonly Expander expander;
        /// <summary>
        /// The grid lines and the overlay are not hit-testable, so clicks fall through to
        /// PlotArea's click handler.
        /// </summary>
        private readonly Canvas gridLines = new Canvas { IsHitTestVisible = false };
        private readonly Canvas overlay = new Canvas { IsHitTestVisible = false };
        private readonly Rectangle cursor = new Rectangle { Stroke = Brushes.Red, Visibility = Visibility.Collapsed };
        private readonly TextBlock textSrcMatrix = new TextBlock { Foreground = Brushes.Red, HorizontalAlignment = HorizontalAlignment.Center, VerticalAlignment = VerticalAlignment.Center, Visibility = Visibility.Collapsed };
        /// <summary>
        /// A begin of -1 keeps the cursor hidden until the first SetCursor within the page.
        /// </summary>
        private double cursorBegin = -1, cursorLength;
        private bool emptyCursor, showGridX, showGridY;

        protected AnalyserCellView(AnalyserCellDefinition cell)
        {
            Cell = cell;
            textSrcMatrix.Text = ResMgr.GetString("StrSrcMatrixNotCompatible");
            // The cursor always spans the overlay's full height.
            cursor.SetBinding(HeightProperty, new Binding(nameof(ActualHeight)) { Source = overlay });
            overlay.Children.Add(cursor);
            PlotArea.Children.Add(gridLines);
            PlotArea.Children.Add(overlay);
            // Later children draw on top: the message above the cursor, the cursor above the grid
            // lines.
            PlotArea.Children.Add(textSrcMatrix);
            // Grid lines and cursor are in pixels, so they are recomputed from the stored
            // fractions whenever the plot area is resized.
            PlotArea.SizeChanged += (s, e) => { DrawGrid(); SetCursor(cursorBegin, cursorLength, emptyCursor); };
            // A click at 150 px in a 600 px plot area asks for 0.25.
            PlotArea.MouseLeftButtonDown += (s, e) => CursorRequested?.Invoke(this, e.GetPosition(PlotArea).X / PlotArea.ActualWidth);

            // Trend names come first, then index names, with null definitions skipped; they are
            // shown only when the cell has no description.
            var names = (cell.TrendDefinitions ?? new List<AnalyserTrendDefinition>()).Where(t => t != null).Select(t => t.Name)
                .Concat((cell.IndexDefinitions ?? new List<AnalyserIndexDefinition>()).Where(i => i != null).Select(i => i.Name));
            Header.Children.Add(new TextBlock { Text = string.IsNullOrEmpty(cell.Description) ? string.Join(", ", names) : cell.Description, Margin = new Thickness(2, 0, 8, 0), VerticalAlignment = VerticalAlignment.Center });

            var body = new DockPanel { MinHeight = 60 };
            DockPanel.SetDock(Axis, Dock.Left);
            body.Children.Add(Axis);
            body.Children.Add(PlotArea);
            // Both expand and collapse raise the same event; the panel then works out the row
            // height again.
            expander = new Expander { Header = Header, Content = body, IsExpanded = true };
            expander.Expanded += (s, e) => ExpanderStateChanged?.Invoke(this, EventArgs.Empty);
            expander.Collapsed += (s, e) => ExpanderStateChanged?.Invoke(this, EventArgs.Empty);
            Content = expander;
        }

        public AnalyserCellDefinition Cell { get; }

        /// <summary>Raised with the clicked position as a fraction of the page.</summary>
        public event EventHandler<double> CursorRequested;

        public event EventHandler ExpanderStateChanged;

        public bool IsExpanded { get => expander.IsExpanded; set => expander.IsExpanded = value; }

        public bool ShowSrcMatrixNotCompatible
        {
            get => textSrcMatrix.Visibility == Visibility.Visible;
            set => textSrcMatrix.Visibility = value ? Visibility.Visible : Visibility.Collapsed;
        }

        /// <summary>True when a trend of the cell is calculated on the source derivation.</summary>
        public bool UsesSrcMatrix => (Cell.TrendDefinitions ?? new List<AnalyserTrendDefinition>()).Concat(Cell.GetTrendDefinitionsOfIndexes())
            .Any(t => t?.CalculationParameters != null && t.CalculationParameters.ReferenceType == ReferenceType.SRC);

        public abstract void SetData(List<AnalyserTrendData> datas);

        /// <summary>Draws the cursor from begin for length, both fractions of the page; outside the page it is hidden.</summary>
        public void SetCursor(double begin, double length, bool empty)
        {
            cursorBegin = begin;
            cursorLength = length;
            emptyCursor = empty;
            // Only a begin within [0, 1] is shown, so a cursor starting before the page is hidden
            // even when it reaches into the page.
            cursor.Visibility = begin >= 0 && begin <= 1 ? Visibility.Visible : Visibility.Collapsed;
            // At least 1 px wide: begin 0.5 and length 0.1 on a 600 px overlay give left 300 and
            // width 60.
            cursor.Width = Math.Max(1, length * overlay.ActualWidth);
            // An empty cursor has no fill and shows as the red outline only.
            cursor.Fill = empty ? null : new SolidColorBrush(Color.FromArgb(0x40, 0xFF, 0, 0));
            Canvas.SetLeft(cursor, begin * overlay.ActualWidth);
        }

        protected void ShowGrid(bool x, bool y)
        {
            showGridX = x;
            showGridY = y;
            DrawGrid();
        }

        private void DrawGrid()
        {
            gridLines.Children.Clear();
            double width = PlotArea.ActualWidth, height = PlotArea.ActualHeight;
            // Nine vertical lines at each tenth of the width (every 50 px on 500 px) and four
            // horizontal lines at each fifth of the height.
            for (var i = 1; i < 10; i++)
            {
                if (showGridX)
                    gridLines.Children.Add(new Line { X1 = width * i / 10, X2 = width * i / 10, Y2 = height, Stroke = Brushes.LightGray });
                if (showGridY && i < 5)
                    gridLines.Children.Add(new Line { Y1 = height * i / 5, Y2 = height * i / 5, X2 = width, Stroke = Brushes.LightGray });
            }
        }

        /// <summary>
        /// User index data are matched by their index definition id, other data by their trend
        /// definition id; returns null when datas is null or nothing matches.
        /// </summary>
        protected static AnalyserTrendData Find(List<AnalyserTrendData> datas, Guid id) =>
            datas?.FirstOrDefault(d => d.IsUserIndex ? d.IndexDefinition?.ID == id : d.TrendDefinition?.ID == id);

        /// <summary>One value of each epoch; an epoch without data is NaN (left out of the line).</summary>
        protected static double[] Series(AnalyserTrendData data) =>
            data.Values.Select(v => v != null && v.Length > 0 ? v[0] : double.NaN).ToArray();

        /// <summary>
        /// Snapping to ticks is turned on only for a positive tick frequency.
        /// </summary>
        protected static Slider VerticalSlider(double minimum, double maximum, double tickFrequency, double value) =>
            new Slider { Orientation = Orientation.Vertical, Minimum = minimum, Maximum = maximum, TickFrequency = tickFrequency, IsSnapToTickEnabled = tickFrequency > 0, Value = value, Width = 20 };

        protected static CheckBox Check(string key, bool value) =>
            new CheckBox { Content = ResMgr.GetString(key), IsChecked = value, Margin = new Thickness(4, 0, 4, 0), VerticalAlignment = VerticalAlignment.Center };

        /// <summary>
        /// Returns the first index whose value is at least the given value, or the last index when
        /// none is: for [1, 2, 4], 3 and 5 both give 2 and 0 gives 0. An empty list gives -1.
        /// </summary>
        protected static int IndexOf(List<double> values, double value)
        {
            var index = values.FindIndex(v => v >= value);
            return index < 0 ? values.Count - 1 : index;
        }
    }
}
