using System.Windows.Controls;

namespace Zendeza.Controls.Export.View
{
    /// <summary>
    /// Interaction logic for ExportAnalyserDataView.xaml
    /// </summary>
    public partial class ExportAnalyserDataView : UserControl
    {
        public ExportAnalyserDataView()
        {            
            InitializeComponent();
        }
    }
}
