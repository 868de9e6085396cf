using System.Windows.Controls;

namespace Zendeza.Controls.Export.View
{
    public partial class ExportEventsView : UserControl
    {
        public ExportEventsView()
        {
            InitializeComponent();
        }
    }
}
