using System.Windows;

namespace Zendeza.Controls.Core.ServiceContracts
{
    /// <summary>
    /// View service that copies a picture of an element (the EEG page) with a title and a line of statistics into
    /// the report.
    /// </summary>
    public interface ICopyToReportService
    {
        void CopyEEGPageToReport(FrameworkElement target, string title, string stats);
    }
}
