/*
 * Carries a picked report model from the model window to its receiver: the chosen file source, an
 * integer id, the ReportService to use, and the window's model list and operation. Each is set
 * once in the constructor and is read-only afterwards.
 */
using Zendeza.Controls.Reporting.DataContext;
using Zendeza.EegReviewX.DataContext;
using Zendeza.EegReviewX.Services;

namespace Zendeza.EegReviewX.Messages
{
    /// <summary>
    /// Sent by the model window when the user picked a report model.
    /// </summary>
    public sealed class MessageReportModelSelected
    {
        public MessageReportModelSelected(CardWinExplorerFileSource item, int id, ReportService reportService, WindowReportModel reportModel)
        {
            Item = item;
            Id = id;
            ReportService = reportService;
            ReportModel = reportModel;
        }

        public CardWinExplorerFileSource Item { get; private set; }

        public int Id { get; private set; }

        public ReportService ReportService { get; private set; }

        public WindowReportModel ReportModel { get; private set; }
    }
}
