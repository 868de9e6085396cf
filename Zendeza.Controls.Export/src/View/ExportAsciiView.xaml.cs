/*
 * Code-behind for an export user control whose constructor only loads its markup.
 */
using System.Windows.Controls;

namespace Zendeza.Controls.Export.View
{
    public partial class ExportAsciiView : UserControl
    {
        public ExportAsciiView()
        {
            InitializeComponent();
        }
    }
}
