/*
 * Lays out the analyser cells of the view model's current protocol in a grid and keeps them in
 * step with the view model. Each PropertyChanged is routed to one of three redraws: BuildCells
 * recreates every cell view, UpdatePage moves each cell's cursor and the scroll bar, and
 * DrawMarkers redraws the event rectangles over the page. Clicks, scrolling and cell tool edits go
 * the other way, written back to view model properties or executed as its commands with the cell's
 * id.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Resources;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using System.Windows.Shapes;
using Zendeza.Controls.EegAnalyser.InternalControls;
using Zendeza.Controls.EegAnalyser.ViewModel;
using Zendeza.Domain.Entities;
using Zendeza.Domain.Types;
using Zendeza.Framework.Utility;

namespace Zendeza.Controls.EegAnalyser
{
    /// <summary>
    /// The analyser panel of the EEG window (DataContext: EegAnalyserViewModel): the cells of the current protocol
    /// laid out by their row and column (or in two columns), the EEG page cursor over them, the events of the page
    /// and a scroll bar over the recording. Cell edits go to the view model's commands with the cell's id.
    /// </summary>
    public partial class EegAnalyserView : UserControl
    {
        private readonly ResourceManager resMgr = ResourceHelper.GetResourceManagerFromAssembly(Assembly.GetExecutingAssembly());
        private readonly List<AnalyserCellView> cellViews = new List<AnalyserCellView>();
        private EegAnalyserViewModel model;

        public EegAnalyserView()
        {
            InitializeComponent();
            // Only the captions are set here; the cells come from BuildCells once a DataContext
            // arrives.
            checkLinked.Content = resMgr.GetString("StrLinkedToTimebar");
            checkEvents.Content = resMgr.GetString("StrShowEvents");
            checkEmptyCursor.Content = resMgr.GetString("StrEmptyCursor");
            checkTwoColumns.Content = resMgr.GetString("StrTwoColumns");
            menuShowCaption.Header = resMgr.GetString("StrShowCaption");
            menuHideCaption.Header = resMgr.GetString("StrHideCaption");
            // Offsets the events canvas by a cell's axis column, so that its left edge starts
            // where a plot area starts rather than at the axis.
            canvasEvents.Margin = new Thickness(AnalyserCellView.AxisWidth, 0, 0, 0);
        }

        private void analyserView_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // The old model is unsubscribed first, so its later changes no longer rebuild this
            // view; with a null model the grid ends up empty and the events canvas collapsed.
            if (model != null)
                model.PropertyChanged -= Model_PropertyChanged;
            model = DataContext as EegAnalyserViewModel;
            if (model != null)
                model.PropertyChanged += Model_PropertyChanged;
            BuildCells();
            DrawMarkers();
        }

        private void Model_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Properties not listed here are ignored; page begin and length move both the cursor
            // fractions and the marker positions, so both redraws run.
            switch (e.PropertyName)
            {
                case nameof(EegAnalyserViewModel.AnalyserProtocol):
                case nameof(EegAnalyserViewModel.IsTwoColumnView):
                    BuildCells();
                    break;
                case nameof(EegAnalyserViewModel.AnalyserDatas):
                    cellViews.ForEach(c => c.SetData(model.AnalyserDatas));
                    break;
                case nameof(EegAnalyserViewModel.IsSrcMatrixCompatible):
                    UpdateSrcMatrix();
                    break;
                case nameof(EegAnalyserViewModel.Markers):
                case nameof(EegAnalyserViewModel.ShowTimeEventControl):
                    DrawMarkers();
                    break;
                case nameof(EegAnalyserViewModel.AnalyserPageBegin):
                case nameof(EegAnalyserViewModel.AnalyserPageLength):
                    UpdatePage();
                    DrawMarkers();
                    break;
                case nameof(EegAnalyserViewModel.CursorPosition):
                case nameof(EegAnalyserViewModel.CursorLength):
                case nameof(EegAnalyserViewModel.ShowEmptyCursor):
                    UpdatePage();
                    break;
            }
        }

        private void BuildCells()
        {
            gridCells.Children.Clear();
            gridCells.RowDefinitions.Clear();
            gridCells.ColumnDefinitions.Clear();
            cellViews.Clear();
            // Sorting by row then column fixes the fill order in two-column mode, where positions
            // come from the creation order only.
            var cells = model?.AnalyserProtocol?.CellDefinitions?.OrderBy(c => c.Row).ThenBy(c => c.Column).ToList() ?? new List<AnalyserCellDefinition>();
            var taken = new HashSet<Tuple<int, int>>();
            foreach (var cell in cells)
            {
                var view = CreateCellView(cell);
                // A cell type without a view is skipped and takes no slot, since cellViews.Count
                // does not grow.
                if (view == null)
                    continue;
                // Two-column mode packs the n-th created view at row n / 2, column n % 2 (the
                // third view, n = 2, goes to row 1, column 0); otherwise the 1-based row and
                // column become 0-based, clamped at 0.
                int row = model.IsTwoColumnView ? cellViews.Count / 2 : Math.Max(0, cell.Row - 1);
                int column = model.IsTwoColumnView ? cellViews.Count % 2 : Math.Max(0, cell.Column - 1);
                // A taken slot moves the cell to a new row at the bottom, same column: two cells
                // both at row 1, column 1 give (0,0) and then (1,0). That row is always free,
                // because every placed row already has a definition.
                if (!taken.Add(Tuple.Create(row, column)))
                    taken.Add(Tuple.Create(row = gridCells.RowDefinitions.Count, column));
                while (gridCells.RowDefinitions.Count <= row)
                    gridCells.RowDefinitions.Add(new RowDefinition());
                while (gridCells.ColumnDefinitions.Count <= column)
                    gridCells.ColumnDefinitions.Add(new ColumnDefinition());
                Grid.SetRow(view, row);
                Grid.SetColumn(view, column);
                gridCells.Children.Add(view);
                cellViews.Add(view);
                // Joined before data arrives; the handlers read the model field when raised, so
                // they follow the current model.
                Join(view);
                view.SetData(model.AnalyserDatas);
            }

            // New cells start with the current compatibility message and cursor.
            UpdateSrcMatrix();
            UpdatePage();
        }

        private static AnalyserCellView CreateCellView(AnalyserCellDefinition cell)
        {
            switch (cell.CellType)
            {
                case AnalyserCellType.Dsa: return new DsaCellView(cell);
                case AnalyserCellType.Cfm: return new CfmCellView(cell);
                case AnalyserCellType.Trends: return new TrendCellView(cell);
                case AnalyserCellType.UserIndex: return new UserIndexCellView(cell);
                default: return null;
            }
        }

        /// <summary>Hands the edits of a cell to the view model's commands, with the cell's id.</summary>
        private void Join(AnalyserCellView view)
        {
            var id = view.Cell.ID;
            // The fraction is scaled by the page length: with the page at 10:00:00, 30 s long, a
            // click at x = 0.5 sets the cursor to 10:00:15.
            view.CursorRequested += (s, x) => model.CursorPosition = model.AnalyserPageBegin + TimeSpan.FromTicks((long)(model.AnalyserPageLength.Ticks * x));
            // A row stays Star-sized while any cell in it is expanded, so in two-column mode
            // collapsing one cell keeps its row while its neighbour is open; otherwise the row
            // shrinks to the headers.
            view.ExpanderStateChanged += (s, e) => gridCells.RowDefinitions[Grid.GetRow(view)].Height =
                cellViews.Any(c => Grid.GetRow(c) == Grid.GetRow(view) && c.IsExpanded) ? new GridLength(1, GridUnitType.Star) : GridLength.Auto;
            if (view is IAxisControl axis)
            {
                axis.AutoFitChanged += (s, e) => model.CommandChangeAutoFit.Execute(Tuple.Create(id, axis.AutoFit));
                axis.IsVisibleGridXChanged += (s, e) => model.CommandChangeIsVisibleGridX.Execute(Tuple.Create(id, axis.IsVisibleGridX));
                axis.IsVisibleGridYChanged += (s, e) => model.CommandChangeIsVisibleGridY.Execute(Tuple.Create(id, axis.IsVisibleGridY));
            }

            if (view is IVisualRangeControl range)
            {
                range.VisualRangeMinChanged += (s, e) => model.CommandChangeVisualRangeMin.Execute(Tuple.Create(id, (decimal)range.VisualRangeMin));
                range.VisualRangeMaxChanged += (s, e) => model.CommandChangeVisualRangeMax.Execute(Tuple.Create(id, (decimal)range.VisualRangeMax));
            }

            if (view is DsaCellView dsa)
            {
                dsa.GainChanged += (s, e) => model.CommandChangeDsaGain.Execute(Tuple.Create(id, dsa.Gain));
                dsa.ColorScaleTypeChanged += (s, e) => model.CommandChangeDsaColorScale.Execute(Tuple.Create(id, (int)dsa.ColorScaleType));
            }
        }

        private void UpdateSrcMatrix()
        {
            foreach (ISrcMatrixCompatibilityMessage cell in cellViews)
                cell.ShowSrcMatrixNotCompatible = model != null && !model.IsSrcMatrixCompatible && ((AnalyserCellView)cell).UsesSrcMatrix;
        }

        /// <summary>Cursor of the EEG page on each cell, and the scroll bar over the recording (in seconds).</summary>
        private void UpdatePage()
        {
            // A zero page length would divide by zero in the cursor fractions.
            if (model == null || model.AnalyserPageLength.Ticks == 0)
                return;
            double length = model.AnalyserPageLength.Ticks;
            // Fractions of the page: begin 100 s, length 20 s, cursor at 110 s for 2 s gives 0.5
            // and 0.1.
            cellViews.ForEach(c => c.SetCursor((model.CursorPosition - model.AnalyserPageBegin).Ticks / length, model.CursorLength.Ticks / length, model.ShowEmptyCursor));
            // The maximum is the recording length minus one page, so the thumb's end reaches the
            // recording end: a 600 s recording with a 30 s page gives 570, a viewport and large
            // change of 30 and a small change of 3; recordings shorter than a page give 0.
            scrollBarPage.Maximum = Math.Max(0, (model.RecordingEnd - model.RecordingBegin - model.AnalyserPageLength).TotalSeconds);
            scrollBarPage.ViewportSize = scrollBarPage.LargeChange = model.AnalyserPageLength.TotalSeconds;
            scrollBarPage.SmallChange = scrollBarPage.LargeChange / 10;
            scrollBarPage.Value = (model.AnalyserPageBegin - model.RecordingBegin).TotalSeconds;
        }

        private void scrollBarPage_Scroll(object sender, ScrollEventArgs e)
        {
            // The scroll position is seconds from the recording begin; the page begin set here
            // comes back through PropertyChanged if the view model raises it.
            if (model != null)
                model.AnalyserPageBegin = model.RecordingBegin.AddSeconds(e.NewValue);
        }

        private void DrawMarkers()
        {
            // Clearing and the visibility come before the early return, so stale rectangles go
            // even when nothing is drawn.
            canvasEvents.Children.Clear();
            canvasEvents.Visibility = model?.ShowTimeEventControl == true ? Visibility.Visible : Visibility.Collapsed;
            // An unmeasured canvas has ActualWidth 0; canvasEvents_SizeChanged draws again once it
            // has a size.
            if (model?.Markers == null || model.AnalyserPageLength.Ticks == 0 || canvasEvents.ActualWidth == 0)
                return;
            // Pixels per tick of the page: a 600 px canvas over a 30 s page puts a marker 15 s
            // into the page at 300 px and makes a 1 s marker 20 px wide.
            var scale = canvasEvents.ActualWidth / model.AnalyserPageLength.Ticks;
            var pageEnd = model.AnalyserPageBegin + model.AnalyserPageLength;
            // Markers that only partly overlap the page are kept, with both bounds inclusive.
            foreach (var marker in model.Markers.Where(m => m.End >= model.AnalyserPageBegin && m.Begin <= pageEnd))
            {
                // The width is at least 2 px, so events of zero duration stay visible.
                var rectangle = new Rectangle
                {
                    Width = Math.Max(2, (marker.End - marker.Begin).Ticks * scale),
                    Height = canvasEvents.Height,
                    Fill = Brushes.SteelBlue,
                    ToolTip = string.IsNullOrEmpty(marker.Text) ? marker.EventDefinition?.ToString() : marker.Text
                };
                // A marker beginning before the page gets a negative left.
                Canvas.SetLeft(rectangle, (marker.Begin - model.AnalyserPageBegin).Ticks * scale);
                canvasEvents.Children.Add(rectangle);
            }
        }

        private void canvasEvents_SizeChanged(object sender, SizeChangedEventArgs e) => DrawMarkers();

        /// <summary>The width of the plots decides how far the view model reduces the page data.</summary>
        private void gridCells_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // The width of one plot: 1000 px over two columns gives 500 - 130 = 370; an empty grid
            // counts as one column, and the result never goes below 0.
            var columns = Math.Max(1, gridCells.ColumnDefinitions.Count);
            model?.CommandChangeWidth.Execute(Math.Max(0, e.NewSize.Width / columns - AnalyserCellView.AxisWidth));
        }
    }
}
