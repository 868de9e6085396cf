using System.Collections.Generic;
using Zendeza.Services.Dto;
using Zendeza.Services.Settings.Objects;
using Zendeza.Services.Dto.Types;

namespace Zendeza.EegReviewX.Services.Adapters
{
    /// <summary>
    /// Adapter to adapt ReportModel objects into ReportModelElements
    /// </summary>
    public static class ReportModelAdapter
    {
        /// <summary>
        /// Adapts a ReportModel setting into a ReportModelElement object.
        /// </summary>
        /// <param name="reportModelSetting">The ReportModel object to be adapted.</param>
        /// <returns>Returns a ReportModelElement containing the ReportModel setting information.</returns>
        public static ReportModelElement ToReportModel(ReportModelSetting reportModelSetting)
        {
            ReportModelType modelType = reportModelSetting.ModelType;
            
            ReportModelElement dto = new ReportModelElement(reportModelSetting.Filepath, modelType);

            return dto;
        }
        public static List<ReportModelElement> ToReportModels(List<ReportModelSetting> reportModelSettings)
        {
            List<ReportModelElement> dtos = new List<ReportModelElement>();

            foreach (var block in reportModelSettings)
            {
                dtos.Add(ToReportModel(block));
            }

            return dtos;
        }
    }
}
