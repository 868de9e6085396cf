using System.Windows.Controls;
using Zendeza.Controls.Core.Capture;
using System.Windows;
using Zendeza.Controls.Settings.ViewModel;
using Zendeza.Services.Settings.Entities;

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
