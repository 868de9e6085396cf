using System.Windows;
using System.Windows.Controls;

namespace Zendeza.Controls.EventManagement.View
{
    /// <summary>
    /// Event definitions setup, bound to EventSetupDialogModel: Save stores the definitions, Close leaves.
    /// </summary>
    public partial class EventSetupView : UserControl
    {
        public EventSetupView()
        {
            InitializeComponent();
        }

        private void ButtonClose_Click(object sender, RoutedEventArgs e)
        {
            Window.GetWindow(this)?.Close();
        }
    }
}
