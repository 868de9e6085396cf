using System.Windows.Controls;

namespace Zendeza.Controls.ImpedanceManagement.View
{
    /// <summary>
    /// Offline impedances panel, bound to OfflineImpedanceViewModel.
    /// </summary>
    public partial class OfflineImpedanceView : UserControl
    {
        public OfflineImpedanceView()
        {
            InitializeComponent();
        }
    }
}
