/*
 * Code-behind for the configuration view; it only initializes the components defined in XAML.
 */
using System.Windows;
using System.Windows.Controls;
using Zendeza.Controls.ElectrodePosition.ViewModel;

namespace Zendeza.Controls.ElectrodePosition.View
{
    /// <summary>
    /// Interaction logic for ConfigurationView.xaml
    /// </summary>
    public partial class ConfigurationView : UserControl
    {
        public ConfigurationView() => InitializeComponent();
    }
}
