using System.Windows.Controls;

namespace Zendeza.Controls.EventManagement.View
{
    /// <summary>
    /// Interaction logic for MarkerInfoDialog.xaml
    /// </summary>
    public partial class MarkerInfoDialog : UserControl
    {
        public MarkerInfoDialog()
        {
            InitializeComponent();
        }
    }
}
