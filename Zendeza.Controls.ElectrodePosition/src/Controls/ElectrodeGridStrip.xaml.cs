/*
 * Shows one GridStrip as a rectangle of electrode markers, with a hidden Ellipse per electrode in
 * MainGrid and one canvas item per electrode from the Electrodes binding. On load it builds the
 * grid and sets a minimum size. It then centres the strip in its parent through ResetPosition,
 * which raises StateUpdated with Add. The context menu confirms, resets or deletes the strip and
 * raises StateUpdated each time. Callers read contact positions or push one shared transform
 * through the public methods.
 */
namespace Zendeza.Controls.ElectrodePosition.Controls
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    using System.Runtime.CompilerServices;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media;
    using System.Windows.Shapes;
    using Common;
    using Zendeza.Controls.ElectrodePosition.Model;

    public partial class ElectrodeGridStrip : UserControl
    {
        /// <summary>
        /// Filled on first read of MainCanvas; while the lookup yields no Canvas it stays null, so
        /// the next read tries again.
        /// </summary>
        private Canvas _MainCanvas;
        public delegate void GridStripEventHandler(object sender, GridStripEventArgs e);

        public Canvas MainCanvas => _MainCanvas ?? (_MainCanvas = MainControl.GetItemsPanel() as Canvas);

        public event RoutedEventHandler ResizeLoaded;
        public event RoutedEventHandler RotateLoaded;
        public event RoutedEventHandler MoveLoaded;
        public event RoutedEventHandler SkewLoaded;
        public event GridStripEventHandler StateUpdated;

        public ElectrodeGridStrip() => InitializeComponent();

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Requires the sender to be this control with a GridStrip DataContext; otherwise this
            // throws NullReferenceException.
            var gridStrip = (sender as ElectrodeGridStrip).DataContext as GridStrip;

            var rows = gridStrip.Electrodes.GetLength(0);
            var columns = gridStrip.Electrodes.GetLength(1);

            // One row and one column definition per electrode index gives each hidden Ellipse its
            // own cell; UpdateElectrodesPosition reads those cells as grid positions.
            for (int i = 0; i < rows; i++)
                MainGrid.RowDefinitions.Add(new RowDefinition());

            for (int i = 0; i < columns; i++)
                MainGrid.ColumnDefinitions.Add(new ColumnDefinition());

            var style = FindResource("ElectrodeStyle") as Style;

            for (int i = 0; i < rows; i++)
            {
                for (int j = 0; j < columns; j++)
                {
                    NotifyElectrode electrode = gridStrip.Electrodes[i, j];
                    // Hidden rather than Collapsed, so each ellipse still takes part in layout and
                    // keeps a measurable cell position.
                    var ellipse = new Ellipse
                    {
                        DataContext = electrode,
                        Style = style,
                        Visibility = Visibility.Hidden
                    };
                    MainGrid.Children.Add(ellipse);
                    Grid.SetRow(ellipse, i);
                    Grid.SetColumn(ellipse, j);
                }
            }

            // Allows 20 units per electrode plus 4, so 3 rows give 64; the rows-based value
            // becomes MinHeight.
            double width = rows * 10 * 2 + 4;
            double height = columns * 10 * 2 + 4;

            MinHeight = width;
            MinWidth = height;

            // isNew makes ResetPosition report Add instead of Reset.
            ResetPosition(gridStrip, isNew: true);
        }

        private void ResizeThumb_Loaded(object sender, RoutedEventArgs e) => ResizeLoaded?.Invoke(sender, e);

        private void RotateThumb_Loaded(object sender, RoutedEventArgs e) => RotateLoaded?.Invoke(sender, e);

        private void MoveThumb_Loaded(object sender, RoutedEventArgs e) => MoveLoaded?.Invoke(sender, e);

        private void SkewThumb_Loaded(object sender, RoutedEventArgs e) => SkewLoaded?.Invoke(sender, e);

        /// <summary>
        /// Marks every electrode as placed on the map, then reports Confirm; Delete does the same
        /// with false.
        /// </summary>
        private void ConfirmMenuItem_Click(object sender, RoutedEventArgs e)
        {
            var electrodes = (DataContext as GridStrip).Electrodes;
            var rowUpper = electrodes.GetUpperBound(0);
            var columnUpper = electrodes.GetUpperBound(1);
            for (int i = electrodes.GetLowerBound(0); i <= rowUpper; i++)
            {
                for (int j = electrodes.GetLowerBound(1); j <= columnUpper; j++)
                {
                    electrodes[i, j].IsInMap = true;
                }
            }

            StateUpdated?.Invoke(this, new GridStripEventArgs(GridStripAction.Confirm));
        }

        private void ResetMenuItem_Click(object sender, RoutedEventArgs e) => ResetPosition(DataContext as GridStrip);

        private void DeleteMenuItem_Click(object sender, RoutedEventArgs e)
        {
            var electrodes = (DataContext as GridStrip).Electrodes;
            var rowUpper = electrodes.GetUpperBound(0);
            var columnUpper = electrodes.GetUpperBound(1);
            for (int i = electrodes.GetLowerBound(0); i <= rowUpper; i++)
            {
                for (int j = electrodes.GetLowerBound(1); j <= columnUpper; j++)
                {
                    electrodes[i, j].IsInMap = false;
                }
            }

            StateUpdated?.Invoke(this, new GridStripEventArgs(GridStripAction.Delete));
        }

        /// <summary>
        /// Sizes the strip at 30 units per electrode plus 4, so a 4 x 8 grid is 124 high and 244
        /// wide. It then lays out the items for that size and centres the strip in its parent
        /// GridStrip, both in the model and on the hosting canvas.
        /// </summary>
        public void ResetPosition(GridStrip gridStrip, bool isNew = false)
        {
            var rows = gridStrip.Electrodes.GetLength(0);
            var columns = gridStrip.Electrodes.GetLength(1);

            double width = rows * 30 + 4;
            double height = columns * 30 + 4;

            gridStrip.Height = Height = width;
            gridStrip.Width = Width = height;

            AdjustElectodesPosition(gridStrip, width, height);

            var _ = this.GetVisualParent<Canvas>();
            var presenter = this.GetVisualParent<ContentPresenter>();

            var parent = gridStrip.Parent;

            // With parent Top 100, Height 300 and strip height 124, top is 100 + 88 = 188.
            double top = gridStrip.Top = parent.Top + (parent.Height - width) / 2;
            double left = gridStrip.Left = parent.Left + (parent.Width - height) / 2;

            Canvas.SetTop(presenter, top);
            Canvas.SetLeft(presenter, left);

            StateUpdated?.Invoke(this, new GridStripEventArgs(isNew ? GridStripAction.Add : GridStripAction.Reset));
        }

        /// <summary>
        /// Takes the cell size from the actual size minus the 4-unit border and places the point at
        /// the cell centre minus 5. It adds the strip's model Top and Left and passes the pair
        /// through the caller's converter.
        /// </summary>
        public (double top, double left) ElectrodeRealPosition((int row, int column) indexes, Func<(double top, double left), (double x, double y)> converter)
        {
            var gridStrip = DataContext as GridStrip;
            var rows = gridStrip.Electrodes.GetLength(0);
            var columns = gridStrip.Electrodes.GetLength(1);

            var (row, column) = indexes;

            var height = ActualHeight - 4;
            var width = ActualWidth - 4;

            var electrodeH = height / rows;
            var electrodeW = width / columns;

            var x = column * electrodeH + (electrodeH / 2 - 5);
            var y = row * electrodeW + (electrodeW / 2 - 5);

            return converter((x + gridStrip.Top, y + gridStrip.Left));
        }

        /// <summary>
        /// Item i goes to row i / columns and column i % columns, so items must be in row-major
        /// order. For a 4 x 4 strip 124 square, cells are 30 wide, and item 5 (row 1, column 1)
        /// sits at 30 + 10 = 40 on both axes.
        /// </summary>
        public void AdjustElectodesPosition(GridStrip gridStrip, double actualH, double actualW)
        {
            var rows = gridStrip.Electrodes.GetLength(0);
            var columns = gridStrip.Electrodes.GetLength(1);

            var height = actualH - 4;
            var width = actualW - 4;

            var electrodeH = height / rows;
            var electrodeW = width / columns;

            int i = 0;
            foreach (ContentPresenter current in MainCanvas.Children)
            {
                double column = i % columns;
                double row = i / columns;
                double top = row * electrodeH + (electrodeH / 2 - 5);
                double left = column * electrodeW + (electrodeW / 2 - 5);

                Canvas.SetTop(current, top);
                Canvas.SetLeft(current, left);
                i++;
            }
        }

        /// <summary>
        /// Pairs canvas item k with MainGrid child k, assuming both follow the same electrode
        /// order. Each electrode reaches the updater with four (Y, X) positions: the item relative
        /// to the given element and to its own canvas, then the grid cell relative to the given
        /// element and to MainGrid.
        /// </summary>
        public void UpdateElectrodesPosition(FrameworkElement canvas, Action<FrameworkElement, NotifyElectrode, (double x, double y), (double x, double y), (double x, double y), (double x, double y)> updater)
        {
            int k = 0;
            foreach (FrameworkElement item in MainCanvas.Children)
            {
                var electrode = item.DataContext as NotifyElectrode;
                var secondary = MainGrid.Children[k] as FrameworkElement;
                var pointItem = item.RelativePosition(MainCanvas);
                var pointGridItem = secondary.RelativePosition(MainGrid);
                var pointCanvasItem = item.RelativePosition(canvas);
                var pointCanvasGridItem = secondary.RelativePosition(canvas);

                updater(item, electrode, (pointCanvasItem.Y, pointCanvasItem.X), (pointItem.Y, pointItem.X), (pointCanvasGridItem.Y, pointCanvasGridItem.X), (pointGridItem.Y, pointGridItem.X));

                k++;
            }
        }

        /// <summary>
        /// Both sets share the same Transform instance, so they move together.
        /// </summary>
        public void UpdateElectrodesTransform(Transform t)
        {
            foreach (var child in MainGrid.Children)
            {
                ((FrameworkElement)child).RenderTransform = t;
            }

            foreach (var child in MainCanvas.Children)
            {
                ((FrameworkElement)child).RenderTransform = t;
            }
        }

        /// <summary>
        /// Positions are relative to the nearest ancestor Canvas, found at call time, and are read
        /// as (Y, X) only when the result is enumerated.
        /// </summary>
        public IEnumerable<(double x, double y)> GetElectrodesPositions()
        {
            var canvas = this.GetVisualParent<Canvas>();
            return MainCanvas.Children.OfType<FrameworkElement>()
                .Select(x => x.RelativePosition(canvas))
                .Select(x => (x.Y, x.X));
        }
    }
}
