using Zendeza.Services.Dto.Types;

namespace Zendeza.Services.Settings.Objects
{
    /// <summary>
    /// One report model file.
    /// </summary>
    public class ReportModelSetting
    {
        public string Filepath { get; set; }
        public ReportModelType ModelType { get; set; }
    }
}
