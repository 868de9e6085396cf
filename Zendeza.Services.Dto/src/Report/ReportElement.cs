using Zendeza.Services.Dto.Types;

namespace Zendeza.Services.Dto
{
    /// <summary>
    /// One report file with its kind and whether it may be modified.
    /// </summary>
    public class ReportElement
    {
        public ReportElement(ReportType reportType, string filePath, ExamFileCanModifyDto modifiable)
        {
            ReportType = reportType;
            FilePath = filePath;
            Modifiable = modifiable;
        }

        public ReportType ReportType { get; private set; }

        public string FilePath { get; private set; }

        public ExamFileCanModifyDto Modifiable { get; private set; }
    }
}
