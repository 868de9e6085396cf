namespace Zendeza.Controls.Reporting.Types
{
    /// <summary>
    /// What the report editor is doing: the mode its ribbon, browser and save paths follow.
    /// </summary>
    public enum RepOperation
    {
        OpenReport,
        CreateReport,
        CreateReportFromModel,
        OpenModel,
        ManageModels,
        ChooseModels,
        OpenBlocks,
        SaveBlocks
    }
}
