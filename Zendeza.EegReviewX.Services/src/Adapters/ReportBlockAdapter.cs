using System.Collections.Generic;
using Zendeza.Services.Dto;
using Zendeza.Services.Settings.Objects;
using Zendeza.Services.Dto.Types;

namespace Zendeza.EegReviewX.Services.Adapters
{
    /// <summary>
    /// Adapter to adapt ReportBlock objects into ReportBlockElements
    /// </summary>
    public static class ReportBlockAdapter
    {
        /// <summary>
        /// Adapts a ReportBlock setting into a ReportBlockElement object.
        /// </summary>
        /// <param name="reportBlockSetting">The ReportBlock object to be adapted.</param>
        /// <returns>Returns a ReportBlockElement containing the ReportBlock setting information.</returns>
        public static ReportBlockElement ToReportBlock(ReportBlockSetting reportBlockSetting)
        {
            ReportBlockType blockType = reportBlockSetting.BlockType;

            ReportBlockElement dto = new ReportBlockElement(reportBlockSetting.Filepath, blockType);

            return dto;
        }

        public static List<ReportBlockElement> ToReportBlocks(List<ReportBlockSetting> reportBlockSetting)
        {
            List<ReportBlockElement> dtos = new List<ReportBlockElement>();

            foreach (var block in reportBlockSetting)
            {
                dtos.Add(ToReportBlock(block));
            }

            return dtos;
        }
    }
}
