/*
 * When its data context becomes an IOptionsCalibrationDelegate, the view gives that view model a
 * callback for resizing the ruler viewbox and then initializes it.
 */
using System.Windows;
using System.Windows.Controls;
using Zendeza.Controls.Settings.Abstractions;

namespace Zendeza.Controls.Settings.View
{
    /// <summary>
    /// Interaction logic for OptionsCalibrationView.xaml
    /// </summary>
    public partial class OptionsCalibrationView : UserControl
    {
        public OptionsCalibrationView()
        {
            InitializeComponent();
        }

        private void UserControl_DataContextChanged(object c, DependencyPropertyChangedEventArgs e)
        {
            if (DataContext is IOptionsCalibrationDelegate viewModel)
            {
                // The callback is set before Initialize, so any call made from there already
                // reaches rulerViewbox; x sets the width and y the height.
                viewModel.UpdateRulerDimensions = (x, y) => { rulerViewbox.Width = x; rulerViewbox.Height = y; };
                viewModel.Initialize();
            }
        }
    }
}
