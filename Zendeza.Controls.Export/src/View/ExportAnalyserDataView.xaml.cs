/*
 * Code-behind for an export user control that fills its file-type combo box with every value of
 * the ExportFileTypes enum once its markup is loaded.
 */
using System;
using System.Windows.Controls;
using Zendeza.Services.Dto.Types;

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
            // This must follow InitializeComponent, because comboFileType exists only after the
            // markup has been loaded.
            comboFileType.ItemsSource = Enum.GetValues(typeof(ExportFileTypes));
        }
    }
}
