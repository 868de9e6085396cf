namespace Zendeza.Framework.BqCommunication.EventArguments
{
    /// <summary>
    /// Audit trail activity codes sent as AuditLogInfoEventArgs.Activity (export is 34, as the other export views send it).
    /// </summary>
    public enum BqAuditLogGroup
    {
        Export = 34
    }
}
