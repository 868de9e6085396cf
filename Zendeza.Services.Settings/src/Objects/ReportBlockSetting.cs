using Zendeza.Services.Dto.Types;

namespace Zendeza.Services.Settings.Objects
{
    /// <summary>
    /// One report block file.
    /// </summary>
    public class ReportBlockSetting
    {
        public string Filepath { get; set; }
        public ReportBlockType BlockType { get; set; }
    }
}
