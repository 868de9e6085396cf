using System.Collections.Generic;
using Zendeza.Services.Dto;
using Zendeza.Services.Dto.Types;

namespace Zendeza.EegReviewX.DataContext
{
    /// <summary>
    /// What the report model window lists: the models found and the operation it is opened for.
    /// </summary>
    public sealed class WindowReportModel
    {
        public List<ReportModelElement> ReportModelElements { get; set; } = new List<ReportModelElement>();

        public ReportOperation ReportOperation { get; set; }
    }
}
