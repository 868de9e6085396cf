namespace Zendeza.Services.Dto.Types
{
    /// <summary>
    /// Format of an exported event or analyser data file.
    /// </summary>
    public enum ExportFileTypes
    {
        TxtFile,
        ExcelFile
    }
}
