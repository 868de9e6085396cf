/*
 * Pairs a report model file path with its model type; the constructor sets both and neither can
 * change later.
 */
using Zendeza.Services.Dto.Types;

namespace Zendeza.Services.Dto
{
    /// <summary>
    /// One report model file.
    /// </summary>
    public class ReportModelElement
    {
        public ReportModelElement(string filePath, ReportModelType modelType)
        {
            FilePath = filePath;
            ModelType = modelType;
        }

        public string FilePath { get; private set; }

        public ReportModelType ModelType { get; private set; }
    }
}
