/*
 * Code-behind for the screen capture view, which only loads its XAML-defined content in the
 * constructor.
 */
using System.Windows.Controls;
using System.Windows;
using Zendeza.Controls.Settings.ViewModel;

namespace Zendeza.Controls.Settings.View
{
    /// <summary>
    /// Interaction logic for OptionsScreenCaptureView.xaml
    /// </summary>
    public partial class OptionsScreenCaptureView : UserControl
    {
        public OptionsScreenCaptureView()
        {
            InitializeComponent();
        }
    }
}
