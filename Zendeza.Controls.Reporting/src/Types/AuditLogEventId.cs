namespace Zendeza.Controls.Reporting.Types
{
    /// <summary>
    /// Audit trail activity codes of the report editor (the codes the editor's view model sends as numbers).
    /// </summary>
    public enum AuditLogEventId
    {
        ReportModify = 35,
        ReportModelModify = 37
    }
}
