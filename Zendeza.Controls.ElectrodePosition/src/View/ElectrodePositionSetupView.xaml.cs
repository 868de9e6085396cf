/*
 * Wires the WPF canvas to the view model and keeps the drawn shapes and the stored coordinates in
 * step. On load it gives the view model delegates for canvas size, table refresh, dialogs,
 * messages, window closing and repositioning, then calls Init. Loaded handlers for the thumbs
 * attach move, resize, rotate and skew callbacks. These callbacks keep shapes on the canvas and
 * then place the electrodes again. The electrode grid is the reference shape: before it changes,
 * its old dimensions and offsets are read from the view model, so the grid strips can be placed
 * again relative to the old grid.
 */
namespace Zendeza.Controls.ElectrodePosition.View
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media;
    using System.Windows.Shapes;
    using Zendeza.Controls.ElectrodePosition.Common;
    using Zendeza.Controls.ElectrodePosition.Controls;
    using Zendeza.Controls.ElectrodePosition.Model;
    using Zendeza.Controls.ElectrodePosition.ViewModel;
    using DevExpress.Mvvm;
    using DevExpress.Xpf.Core;

    public partial class ElectrodePositionSetupView : UserControl
    {
        /// <summary>
        /// Cache for the canvas that serves as the items panel of MainControl.
        /// </summary>
        private Canvas _MainCanvas;

        /// <summary>
        /// Resolves the canvas on first use. While the panel is not yet generated, or is not a
        /// Canvas, the value stays null and the lookup is tried again on the next call.
        /// </summary>
        public Canvas MainCanvas
        {
            get
            {
                if (_MainCanvas == null)
                {
                    _MainCanvas = MainControl.GetItemsPanel() as Canvas;
                }
                return _MainCanvas;
            }
        }

        public ElectrodePositionSetupView()
        {
            InitializeComponent();
        }

        private void ElectrodePositionSetupView_Loaded(object sender, RoutedEventArgs e)
        {
            // All handlers in this class cast DataContext to ElectrodePositionSetupViewModel, so
            // the view only works with that view model.
            if (DataContext != null)
            {
                ElectrodePositionSetupViewModel vm = (DataContext as ElectrodePositionSetupViewModel);
                // The tuple is ordered (height, width), the order that every size tuple in this
                // class uses.
                vm.CanvasDimensionsDelegate = () => (MainCanvas.ActualHeight, MainCanvas.ActualWidth);
                vm.RefreshTableDelegate = () => {
                    MainGrid.RefreshData();
                };
                vm.CloseWindowDelegate = () =>
                {
                    Window.GetWindow(this).Close();
                };
                vm.ShowConfigurationDialogDelegate = (t, v) =>
                {
                    ConfigurationDialogService.ShowDialog(null, t, v);
                };
                vm.ShowAddGridStripDialogDelegate = (t, v) =>
                {
                    AddGridStripDialogService.ShowDialog(null, t, v);
                };
                vm.ShowMessageWithTitleDelegate = (t, m) =>
                {
                    DXMessageBox.Show(m, t);
                };
                vm.ShowMessageDelegate = (m) =>
                {
                    DXMessageBox.Show(m);
                };
                vm.UpdateElectrodesVisibility = UpdateElectrodesVisibility;
                // Lets the view model refuse to close the window through
                // ElectrodePositionSetupView_Closing.
                Window.GetWindow(this).Closing += ElectrodePositionSetupView_Closing;
                vm.RefreshElectrodesPositionDelegate = UpdateElectrodesPosition;
                vm.RefreshElectrodesVisibilityDelegate = UpdateElectrodesVisibility;
                // Finds each canvas child bound to ElectrodeGridData and reaches the
                // ContentControl inside its template. The ellipse is taken as the first child of
                // the content Grid, and the grid is then reset to its default placement.
                vm.UpdateGridPositionDelegate = () =>
                {
                    foreach (FrameworkElement element in MainCanvas.Children)
                    {
                        if (element.DataContext is ElectrodeGridData)
                        {
                            ContentPresenter elementContainer = element as ContentPresenter;
                            ContentControl elementGrid = elementContainer.GetVisualChild<ContentControl>();
                            Ellipse elementEllipse = (elementGrid.Content as Grid).Children[0] as Ellipse;
                            ElectrodeGridData dataContext = elementGrid.DataContext as ElectrodeGridData;
                            // Centres the render origin so that transforms act around the middle
                            // of the shape and not its top-left corner.
                            elementContainer.RenderTransformOrigin = new Point(0.5, 0.5);
                            SetGridToDefaultPosition(elementContainer, elementEllipse, dataContext);
                        }
                    }
                };
                vm.SelectedElectrodesDelegate = () => MainGrid.SelectedItems.OfType<NotifyElectrode>();
                // Runs last so that Init can use any of the delegates assigned above.
                vm.Init();
            }
        }

        /// <summary>
        /// Places each electrode as soon as its container exists, using the coordinates the view
        /// model computes for it.
        /// </summary>
        private void ElectrodeItem_Loaded(object sender, RoutedEventArgs e)
        {
            ContentControl itemContainer = (sender as ContentControl);
            ContentPresenter element = itemContainer.GetVisualParent<ContentPresenter>();
            NotifyElectrode data = itemContainer.DataContext as NotifyElectrode;
            element.RenderTransformOrigin = new Point(0.5, 0.5);
            UpdateElectrodePosition(element, data);
        }

        /// <summary>
        /// Gives the electrode grid its default size and position once its template is loaded,
        /// which also moves the electrodes onto it.
        /// </summary>
        private void ElectrodeGrid_Loaded(object sender, RoutedEventArgs e)
        {
            ContentControl itemContainer = (sender as ContentControl);
            ContentPresenter element = itemContainer.GetVisualParent<ContentPresenter>();
            Ellipse ellipse = (itemContainer.Content as Grid).Children[0] as Ellipse;
            ElectrodeGridData dataContext = itemContainer.DataContext as ElectrodeGridData;
            element.RenderTransformOrigin = new Point(0.5, 0.5);
            SetGridToDefaultPosition(element, ellipse, dataContext);
        }

        /// <summary>
        /// Rescales the electrode grid so it keeps the same place relative to the background image
        /// when the canvas changes size. The image is treated as centred, so half of the spare
        /// canvas space is the image margin.
        /// </summary>
        private void Canvas_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            Canvas view = (sender as Canvas);
            ElectrodePositionSetupViewModel vm = (this.DataContext as ElectrodePositionSetupViewModel);

            // Without a background image there is no image area to measure against, so nothing is
            // rescaled.
            if (vm.BackgroundImage == null)
            {
                return;
            }
            foreach (FrameworkElement element in view.Children)
            {
                ElectrodeGridData elementData = element.DataContext as ElectrodeGridData;
                if (elementData != null)
                {
                    double previousHeight = e.PreviousSize.Height;
                    double previousWidth = e.PreviousSize.Width;
                    double newHeight = e.NewSize.Height;
                    double newWidth = e.NewSize.Width;

                    var (previousTotalHeight, previousTotalWidth) = vm.ImageActualDimensions(previousHeight,previousWidth);
                    var (actualTotalHeight, actualTotalWidth) = vm.ImageActualDimensions(newHeight, newWidth);

                    // Worked example: previous canvas height 600 with an image 400 high gives a
                    // margin of 100. A grid with Top 150 and Height 100 gives top ratio
                    // (150-100)/400 = 0.125 and height ratio 0.25. On a new canvas 800 high with
                    // an image 600 high, this gives newTop 0.125*600+100 = 175 and a height of
                    // 150.
                    double PreviousGridRatioH = elementData.Height / previousTotalHeight;
                    double PreviousGridRatioTop = (elementData.Top - (previousHeight - previousTotalHeight) / 2) / previousTotalHeight;

                    double PreviousGridRatioW = elementData.Width / previousTotalWidth;
                    double PreviousGridRatioLeft = (elementData.Left - (previousWidth - previousTotalWidth) / 2) / previousTotalWidth;

                    double newHeigth = PreviousGridRatioH * actualTotalHeight;
                    double newTop = PreviousGridRatioTop * actualTotalHeight + (newHeight - actualTotalHeight) / 2;

                    double newGridWidth = PreviousGridRatioW * actualTotalWidth;
                    double newLeft = PreviousGridRatioLeft * actualTotalWidth + (newWidth - actualTotalWidth) / 2;

                    // Read before UpdateElectrodesGridPosition overwrites the grid in the view
                    // model, because strip positions are worked out from the grid as it was before
                    // the change.
                    var (oldOriginalGridHeight, oldOriginalGridWidth) = vm.ElectrodesGrid.Dimensions;
                    var (oldOriginalGridTop, oldOriginalGridLeft) = vm.ElectrodesGrid.Offsets;

                    // The order matters: first the grid, then the electrodes measured against it,
                    // then the strips measured against the old grid.
                    UpdateElectrodesGridPosition(element, (newHeigth, newGridWidth), (newTop, newLeft));
                    UpdateElectrodesPosition();
                    UpdateElectrodesGridStripPositions((oldOriginalGridHeight, oldOriginalGridWidth), (oldOriginalGridTop, oldOriginalGridLeft));
                }
            }
        }

        /// <summary>
        /// The rotate thumb works on the main canvas and is blocked in read-only mode. When a
        /// rotation ends, the electrodes inside the strip are placed again to follow the new angle.
        /// </summary>
        private void ElectrodeGridStripRotateThumb_Loaded(object sender, RoutedEventArgs e)
        {
            ElectrodePositionSetupViewModel vm = this.DataContext as ElectrodePositionSetupViewModel;
            ElectrodeGridStrip view = (sender as RotateThumb).GetVisualParent<ElectrodeGridStrip>();

            (sender as RotateThumb).Canvas = MainCanvas;
            (sender as RotateThumb).CanMove = () => !vm.IsReadOnly;
            (sender as RotateThumb).RotationComplete = (angle) => {
                UpdateGridStripElectrodesPosition(view);
            };
        }

        /// <summary>
        /// Resize callback for the electrode grid. It keeps the requested rectangle inside the
        /// canvas, then moves the grid, its electrodes and the dependent strips.
        /// </summary>
        private void ElectrodeGridResizeThumb_Loaded(object sender, RoutedEventArgs e)
        {
            ElectrodePositionSetupViewModel vm = this.DataContext as ElectrodePositionSetupViewModel;
            
            (sender as ResizeThumb).Canvas = MainCanvas;
            (sender as ResizeThumb).CanMove = () => !vm.IsReadOnly;
            (sender as ResizeThumb).UpdateContentDimensions = (container, dimensions, offsets) => 
            {
                var (height, width) = dimensions;
                var (offsetTop, offsetLeft) = offsets;
                double maxHeight = MainCanvas.ActualHeight;
                double maxWidth = MainCanvas.ActualWidth;

                // A negative offset is cut back to the edge and the overflow is taken off the
                // size. For example, top -20 with height 200 becomes top 0 with height 180. If top
                // is 400 and height 180 on a canvas 500 high, the excess of 80 leaves a height of
                // 100.
                if (offsetTop < 0)
                {
                    height = height + offsetTop;
                    offsetTop = 0;
                }
                if (offsetLeft < 0)
                {
                    width = width + offsetLeft;
                    offsetLeft = 0;
                }
                double exceedingHeight = offsetTop + height - maxHeight;
                if (exceedingHeight > 0)
                {
                    height = height - exceedingHeight;
                }
                double exceedingWidth = offsetLeft + width - maxWidth;
                if (exceedingWidth > 0)
                {
                    width = width - exceedingWidth;
                }
                // Snapshot of the grid before the resize, for the same reason as in
                // Canvas_SizeChanged.
                var (oldOriginalGridHeight, oldOriginalGridWidth) = vm.ElectrodesGrid.Dimensions;
                var (oldOriginalGridTop, oldOriginalGridLeft) = vm.ElectrodesGrid.Offsets;

                UpdateElectrodesGridPosition(container, (height, width), (offsetTop, offsetLeft));
                UpdateElectrodesPosition();
                UpdateElectrodesGridStripPositions((oldOriginalGridHeight, oldOriginalGridWidth), (oldOriginalGridTop, oldOriginalGridLeft));


            };
        }

        /// <summary>
        /// Resize callback for a grid strip. It uses the same canvas limits as the grid resize, but
        /// it moves no other shape, so no grid snapshot is taken.
        /// </summary>
        private void ElectrodeGridStripResizeThumb_Loaded(object sender, RoutedEventArgs e)
        {
            ElectrodePositionSetupViewModel vm = this.DataContext as ElectrodePositionSetupViewModel;
            
            (sender as ResizeThumb).Canvas = MainCanvas;
            (sender as ResizeThumb).CanMove = () => !vm.IsReadOnly;
            (sender as ResizeThumb).UpdateContentDimensions = (container, dimensions, offsets) => 
            {
                var (height, width) = dimensions;
                var (offsetTop, offsetLeft) = offsets;
                double maxHeight = MainCanvas.ActualHeight;
                double maxWidth = MainCanvas.ActualWidth;

                if (offsetTop < 0)
                {
                    height = height + offsetTop;
                    offsetTop = 0;
                }
                if (offsetLeft < 0)
                {
                    width = width + offsetLeft;
                    offsetLeft = 0;
                }
                double exceedingHeight = offsetTop + height - maxHeight;
                if (exceedingHeight > 0)
                {
                    height = height - exceedingHeight;
                }
                double exceedingWidth = offsetLeft + width - maxWidth;
                if (exceedingWidth > 0)
                {
                    width = width - exceedingWidth;
                }
                UpdateElectrodeGridStripPosition(container, (height, width), (offsetTop, offsetLeft));
                // Resizing changes the coordinates of the strip's electrodes, so the table is
                // reloaded.
                vm.RefreshTableDelegate();
            };
        }

        /// <summary>
        /// The view model decides whether the window may close. A false result from OnWindowClosing
        /// keeps it open.
        /// </summary>
        private void ElectrodePositionSetupView_Closing(object sender, CancelEventArgs e)
        {
            ElectrodePositionSetupViewModel vm = this.DataContext as ElectrodePositionSetupViewModel;
            if (!vm.OnWindowClosing())
            {
                e.Cancel = true; // Cancels the window close.
            }
        }

        /// <summary>
        /// Single electrodes are moved entirely through the view model, which updates the position
        /// while dragging, completes it at the end and decides whether a move is allowed.
        /// </summary>
        private void ElectrodeItemMoveThumb_Loaded(object sender, RoutedEventArgs e)
        {
            ElectrodePositionSetupViewModel vm = this.DataContext as ElectrodePositionSetupViewModel;

            (sender as MoveThumb).PositionChanging = (ctx, offsets) =>
            {
                vm.ItemPositionChanging(ctx, offsets);
            };
            (sender as MoveThumb).PositionChanged = vm.ItemPositionChanged;
            (sender as MoveThumb).CanMove = vm.ElectrodeItemCanMove;
        }

        /// <summary>
        /// Strip moves also place the strip's electrodes again on every drag step, so they follow
        /// the strip live and not only at the end.
        /// </summary>
        private void ElectrodeGridStripMoveThumb_Loaded(object sender, RoutedEventArgs e)
        {
            ElectrodePositionSetupViewModel vm = this.DataContext as ElectrodePositionSetupViewModel;
            ElectrodeGridStrip view = (sender as MoveThumb).GetVisualParent<ElectrodeGridStrip>();
            GridStrip element = view.DataContext as GridStrip;

            (sender as MoveThumb).PositionChanging = (ctx, offsets) =>
            {
                vm.ItemPositionChanging(ctx, offsets);
                UpdateGridStripElectrodesPosition(view);
            };
            (sender as MoveThumb).PositionChanged = vm.ItemPositionChanged;
            (sender as MoveThumb).CanMove = (ctx, offset) =>
            {
                // MoveThumb passes (X, Y): the vertical offset is added to Top and the horizontal
                // one to Left. A move is allowed while the shifted strip, widened by half its size
                // on each side, still overlaps the canvas. For example, Height 100 on a canvas 600
                // high allows Top from -50 to 650.
                var (horizontalOffset, verticalOffset) = offset;
                if ((element.Top + verticalOffset + (element.Height / 2)) < 0 ||
                    (element.Top + verticalOffset - (element.Height / 2)) > MainCanvas.ActualHeight)
                { return false; }
                else if ((element.Left + horizontalOffset + (element.Width / 2)) < 0 ||
                    (element.Left + horizontalOffset - (element.Width / 2)) > MainCanvas.ActualWidth)
                { return false; }
                else { return true; }
            };

        }

        /// <summary>
        /// Updates the strip's electrodes for a strip action. Init takes them off the map and locks
        /// them. Cancel and Delete remove the strip and unlock its electrodes. Reset and Init place
        /// them again through the view model. Every action ends by refreshing visibility, the table
        /// and the electrode positions.
        /// </summary>
        private void ElectrodeGridStrip_StateUpdated(object sender, GridStripEventArgs e)
        {
            ElectrodePositionSetupViewModel vm = this.DataContext as ElectrodePositionSetupViewModel;
            GridStrip element = (sender as ElectrodeGridStrip).DataContext as GridStrip;

            if (e.Action == GridStripAction.Init)
            {
                foreach (NotifyElectrode item in element.Electrodes.OfType<NotifyElectrode>())
                {
                    item.IsInMap = false;
                }
                LockElectrodes(element.Electrodes.OfType<NotifyElectrode>());
            }
            if(e.Action != GridStripAction.Reset && e.Action != GridStripAction.Init)
            {
                NotifyElectrode[,] matrix = element.Electrodes;
                // GetUpperBound returns the last valid index, not a count, so the loops use <= and
                // start from GetLowerBound.
                int rows = matrix.GetUpperBound(0);
                int columns = matrix.GetUpperBound(1);
                for (int i = matrix.GetLowerBound(0); i <= rows; ++i)
                {
                    for (int j = matrix.GetLowerBound(1); j <= columns; ++j)
                    {
                        // Delete sets IsInMap to false for every electrode in the strip; every
                        // other action reaching this loop sets it to true.
                        matrix[i, j].IsInMap = (e.Action != GridStripAction.Delete ? true : false);
                    }
                }
            }
            if(e.Action == GridStripAction.Cancel || e.Action == GridStripAction.Delete)
            {
                // The strip is taken out of the collection before its electrodes are unlocked.
                vm.GridStripCollection.Remove(element);
                UnlockElectrodes(element.Electrodes.OfType<NotifyElectrode>());
            }
            if (e.Action == GridStripAction.Reset || e.Action == GridStripAction.Init)
            {
                (sender as ElectrodeGridStrip).UpdateElectrodesPosition(MainCanvas, (element, electrode, absDim, relDim, absRealDim, relRealDim) =>
                {
                    // Passes the absolute real coordinates through the view model's own move path,
                    // so Reset and Init save positions the same way a drag does.
                    vm.ItemPositionChanging(electrode, absRealDim);
                    vm.ItemPositionChanged(electrode);
                });
            }

            UpdateElectrodesVisibility();
            vm.RefreshTableDelegate();
            UpdateElectrodesPosition();
        }

        /// <summary>
        /// When a skew ends, the electrodes inside the strip get the inverse of the skew matrix.
        /// The translation is set to zero so that only the linear part is reversed, and the
        /// electrodes are then placed again.
        /// </summary>
        private void ElectrodeGridStripSkewThumb_Loaded(object sender, RoutedEventArgs e)
        {
            ElectrodePositionSetupViewModel vm = this.DataContext as ElectrodePositionSetupViewModel;
            (sender as SkewThumb).CanMove = () => !vm.IsReadOnly;
            (sender as SkewThumb).SkewComplete = (element, data, skew) =>
            {
                var view = element.GetVisualChild<ElectrodeGridStrip>();
                MatrixTransform newSkew = (skew.Inverse as MatrixTransform);
                Matrix skewMatrix = newSkew.Matrix;
                newSkew.Matrix = new Matrix(skewMatrix.M11, skewMatrix.M12, skewMatrix.M21, skewMatrix.M22, 0.0, 0.0);
                view.UpdateElectrodesTransform(newSkew);
                UpdateGridStripElectrodesPosition(view);
            };
        }

        /// <summary>
        /// Only canvas children bound to NotifyElectrode are handled. An electrode is shown only
        /// when IsInMap is true and is collapsed otherwise.
        /// </summary>
        public void UpdateElectrodesVisibility()
        {
            foreach (FrameworkElement element in MainCanvas.Children)
            {
                NotifyElectrode data = element.DataContext as NotifyElectrode;
                if (data != null)
                {
                    ElectrodeItem item = element.GetVisualChild<ElectrodeItem>();
                    item.Visibility = (data.IsInMap == true) ? Visibility.Visible : Visibility.Collapsed;
                }
            }
        }

        /// <summary>
        /// Moves every electrode container on the main canvas to the position the view model
        /// currently computes for it.
        /// </summary>
        public void UpdateElectrodesPosition()
        {
            foreach (FrameworkElement element in MainCanvas.Children)
            {
                NotifyElectrode data = element.DataContext as NotifyElectrode;
                if (data != null)
                {
                    UpdateElectrodePosition(element as ContentPresenter, data);
                }
            }
        }

        /// <summary>
        /// Electrodes taken into a strip can no longer be dragged on their own.
        /// </summary>
        public void LockElectrodes(IEnumerable<NotifyElectrode> electrodes)
        {
            SetElectrodesDraggable(electrodes, false);
        }

        /// <summary>
        /// Electrodes released from a strip can be dragged on their own again.
        /// </summary>
        public void UnlockElectrodes(IEnumerable<NotifyElectrode> electrodes)
        {
            SetElectrodesDraggable(electrodes, true);
        }

        private void SetElectrodesDraggable(IEnumerable<NotifyElectrode> electrodes, bool draggable)
        {
            var set = new HashSet<NotifyElectrode>(electrodes);
            foreach (FrameworkElement element in MainCanvas.Children)
            {
                if (element.DataContext is NotifyElectrode data && set.Contains(data))
                {
                    element.IsHitTestVisible = draggable;
                }
            }
        }

        public void UpdateElectrodePosition(ContentPresenter container, NotifyElectrode electrode)
        {
            // The view model returns (top, left) in main-canvas coordinates, and these become the
            // container's Canvas.Top and Canvas.Left.
            var (top, left) = (this.DataContext as ElectrodePositionSetupViewModel).ElectrodeActualPosition(electrode);
            Canvas.SetTop(container, top);
            Canvas.SetLeft (container, left);
        }

        /// <summary>
        /// Writes one size into the view model grid, the container and the ellipse, and sets its
        /// offsets. Later snapshots of Dimensions and Offsets read these values back.
        /// </summary>
        public void UpdateElectrodesGridPosition(FrameworkElement container, (double height, double width) dimensions, (double top, double left) offsets)
        {
            Ellipse grid = container.GetVisualChild<Ellipse>();
            var viewModel = (this.DataContext as ElectrodePositionSetupViewModel);
            var viewModelGrid = viewModel.ElectrodesGrid;
            var (height, width) = dimensions;
            var (top, left) = offsets;

            viewModelGrid.Height = container.Height = grid.Height = height;
            viewModelGrid.Width = container.Width = grid.Width = width;
            viewModelGrid.Top = top;
            viewModelGrid.Left = left;
            Canvas.SetTop(container, top);
            Canvas.SetLeft(container, left);
        }

        /// <summary>
        /// Same as the grid update, but for a strip and its GridStrip data. Afterwards it places
        /// the electrodes inside the strip, because they depend on its new size and offset.
        /// </summary>
        public void UpdateElectrodeGridStripPosition(FrameworkElement container, (double height, double width) dimensions, (double top, double left) offsets)
        {
            ElectrodeGridStrip view = container.GetVisualChild<ElectrodeGridStrip>();
            GridStrip data = view.DataContext as GridStrip;
            var (height, width) = dimensions;
            var (top, left) = offsets;

            data.Height = container.Height = view.Height = height;
            data.Width = container.Width = view.Width = width;
            data.Top = top;
            data.Left = left;
            Canvas.SetTop(container, top);
            Canvas.SetLeft(container, left);
            UpdateGridStripElectrodesPosition(view);
        }

        /// <summary>
        /// Strips keep their own height and width. Only their top and left are recomputed by the
        /// view model from the grid's dimensions and position before the change.
        /// </summary>
        public void UpdateElectrodesGridStripPositions((double height, double width) originalGridDimensions, (double top, double left) originalGridPosition)
        {
            ElectrodePositionSetupViewModel vm = this.DataContext as ElectrodePositionSetupViewModel;
            foreach (FrameworkElement element in MainCanvas.Children)
            {
                GridStrip data = element.DataContext as GridStrip;
                if (data != null)
                {
                    var (top, left) = vm.GridStripActualPosition(data, originalGridDimensions, originalGridPosition);
                    UpdateElectrodeGridStripPosition(element as ContentPresenter, (data.Height, data.Width), (top, left));
                }
            }
        }

        /// <summary>
        /// The default placement is computed by the view model from the current canvas size. The
        /// electrodes are placed again afterwards because their positions depend on the grid.
        /// </summary>
        private void SetGridToDefaultPosition(FrameworkElement container, Ellipse grid, ElectrodeGridData gridData)
        {
            var viewCanvas = MainCanvas;
            var (height, width, top, left) = (this.DataContext as ElectrodePositionSetupViewModel).ElectrodesGridActualPosition(viewCanvas.ActualHeight, viewCanvas.ActualWidth);
            UpdateElectrodesGridPosition(container, (height, width), (top, left));
            UpdateElectrodesPosition(); // Update Electrodes position on Grid
        }

        //Update Positions of Electrodes inside a Grid Strip
        public void UpdateGridStripElectrodesPosition(ElectrodeGridStrip view)
        {
            // The strip's own inner canvas is needed to convert main-canvas points into the
            // strip's coordinates.
            var internalCanvas = view.MainCanvas;
            ElectrodePositionSetupViewModel vm = this.DataContext as ElectrodePositionSetupViewModel;
            // For each electrode, the view model converts the absolute real position into latitude
            // and longitude, which are stored on the electrode. The electrode is then placed
            // inside the strip.
            view.UpdateElectrodesPosition(MainCanvas, (element, electrode, absDim, relDim, absRealDim, relRealDim) =>
            {
                var (lat, lon) = vm.XYToLatLon(absRealDim); // Latitude / Longitude
                double cappedLat = 0;
                double cappedLon = 0;

                // Only upper limits are applied: latitude is capped at 90 and longitude at 360.
                // For example, a computed latitude of 95 is stored as 90, and a value below the
                // cap is stored unchanged.
                if (lat > 90)
                {
                    cappedLat = 90;
                }
                else
                {
                    cappedLat = lat;
                }
                if (lon > 360)
                {
                    cappedLon = 360;
                }
                else
                {
                    cappedLon = lon;
                }
                electrode.MapLatitude = cappedLat;
                electrode.MapLongitude = cappedLon;
                // At latitude 90 the electrode is not placed from the strip's relative
                // coordinates. It is placed at the view model's main-canvas position for that
                // latitude and longitude, which TransformToVisual turns into a point on the
                // strip's inner canvas.
                if (electrode.MapLatitude == 90)
                {
                    var (top, left) = vm.ElectrodeActualPosition(electrode);
                    Point transformation = MainCanvas.TransformToVisual(internalCanvas).Transform(new Point(left, top));
                    Canvas.SetTop(element, transformation.Y);
                    Canvas.SetLeft(element, transformation.X);
                }
                else
                {
                    // Otherwise the relative real position, already expressed in the strip's
                    // coordinates, is used directly.
                    var (top, left) = relRealDim;
                    Canvas.SetTop(element, top);
                    Canvas.SetLeft(element, left);
                }
            });
        }

        /// <summary>
        /// Only the latitude and longitude columns are changed. Their values are shown with two
        /// decimals, so 45.678 appears as 45.68; other columns keep their default text.
        /// </summary>
        private void MainGrid_CustomColumnDisplayText(object sender, DevExpress.Xpf.Grid.CustomColumnDisplayTextEventArgs e)
        {
            if (!e.Column.Equals(latitude) && !e.Column.Equals(longitude))
            {
                return;
            }
            e.DisplayText = $"{(double)e.Value :0.00}";
        }
    }
}
