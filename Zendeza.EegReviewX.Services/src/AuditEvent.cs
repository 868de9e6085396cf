namespace Zendeza.EegReviewX.Services
{
    /// <summary>
    /// Audit trail activity codes sent through AuditLogService.SendEvent. The code of a settings change is
    /// not known from the other callers (22-37 are taken); 38 is the next free code.
    /// </summary>
    public enum AuditEvent
    {
        SettingsChanged = 38
    }
}
