/*
 * When the control loads, this hands ConfigurationDialogViewModel two delegates: one closes the
 * hosting window and one shows a message in a DevExpress message box.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Zendeza.Controls.ElectrodePosition.ViewModel;

namespace Zendeza.Controls.ElectrodePosition.View
{
    /// <summary>
    /// Interaction logic for ConfigurationDialog.xaml
    /// </summary>
    public partial class ConfigurationDialog : UserControl
    {
        public ConfigurationDialog() => InitializeComponent();

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // DataContext must already be a ConfigurationDialogViewModel when Loaded fires.
            var vm = (DataContext as ConfigurationDialogViewModel);
            vm.CloseWindowDelegate = new Action(() => Window.GetWindow(this).Close());
            vm.ShowMessageDelegate = new Action<string>((m) => DevExpress.Xpf.Core.DXMessageBox.Show(m));
        }
    }
}
