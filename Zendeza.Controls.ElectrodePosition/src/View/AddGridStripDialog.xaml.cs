/*
 * Draws the view model's electrode matrix as a grid of bordered cells on a canvas. It also gives
 * the view model delegates to close the hosting window and to redraw. On load, the delegates are
 * wired and the canvas is drawn once. The view model can redraw later by invoking
 * RefreshCanvasDelegate with a new matrix.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Zendeza.Controls.ElectrodePosition.Common;
using Zendeza.Controls.ElectrodePosition.Model;
using Zendeza.Controls.ElectrodePosition.ViewModel;

namespace Zendeza.Controls.ElectrodePosition.View
{
    /// <summary>
    /// Interaction logic for AddGridStripDialog.xaml
    /// </summary>
    public partial class AddGridStripDialog : UserControl
    {
        public AddGridStripDialog() => InitializeComponent();

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // DataContext must already be an AddGridStripDialogViewModel when Loaded fires.
            var vm = (DataContext as AddGridStripDialogViewModel);
            // The hosting window is looked up each time the delegate runs, not when it is
            // assigned.
            vm.CloseWindowDelegate = new Action(() => Window.GetWindow(this).Close());
            vm.RefreshCanvasDelegate = new Action <NotifyElectrode[,]>(RefreshCanvas);
            RefreshCanvas(vm.Matrix);
        }

        public void RefreshCanvas(NotifyElectrode[,] matrix)
        {
            // Dimension 0 gives rows and dimension 1 gives columns, so cell [r, c] is placed at
            // top r*40 and left c*80.
            int rows = matrix.GetLength(0);
            int cols = matrix.GetLength(1);
            
            MainCanvas.Children.Clear();
            var backgroundColor = new SolidColorBrush(Colors.White);
            var borderColor = new SolidColorBrush(Colors.Black);
            var selectionColor = new SolidColorBrush(Colors.Red);
            Model.NotifyElectrode electrode = null;
            for (int r = 0; r < rows; r++)
                for (int c = 0; c < cols; c++)
                {
                    electrode = matrix[r, c];
                    // Each cell draws only its top and left border, adding a right border in the
                    // last column and a bottom border in the last row, so neighbouring cells never
                    // double up; in a 2x3 grid, cell [1,2] gets 1 on all sides. Only cell [0,0]
                    // has a red label.
                    var frame = new Frame()
                    {
                        Height = 40,
                        Width = 80,
                        Background = backgroundColor,
                        BorderThickness = new System.Windows.Thickness(1, 1, c == cols - 1 ? 1 : 0, r == rows - 1 ? 1 : 0),
                        BorderBrush = borderColor,
                        Content = new TextBlock()
                        {
                            VerticalAlignment = System.Windows.VerticalAlignment.Center,
                            Margin = new Thickness(20, 0, 0, 0),
                            Text = electrode.NotInvertingInputLabel,
                            Foreground = (r == 0 && c == 0) ? selectionColor : borderColor
                        }
                    };
                    MainCanvas.Children.Add(frame);
                    Canvas.SetTop(frame, r * 40);
                    Canvas.SetLeft(frame, c * 80);
                }
            // Requires an ancestor ScrollViewer.
            var scrollViewer = this.MainCanvas.GetVisualParent<ScrollViewer>();
            // The canvas fills at least the viewport and grows past it to enable scrolling; for
            // example, 10 rows need 400, so a 300-high viewer gets a canvas height of 400.
            MainCanvas.Height = rows * 40 <= scrollViewer.ActualHeight ? scrollViewer.ActualHeight : rows * 40;
            MainCanvas.Width = cols * 80 <= scrollViewer.ActualWidth ? scrollViewer.ActualWidth : cols * 80;
        }
    }
}
