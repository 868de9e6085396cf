/*
 * Event signatures that pass only the args object, with no sender. ConnectorSender raises
 * AuditLogInfoEvent, EegClosed and CommandExecuted through them.
 */
using Zendeza.Framework.BqCommunication.EventArguments;

namespace Zendeza.Framework.BqCommunication
{
    public delegate void AuditLogInfoDelegate(AuditLogInfoEventArgs args);

    public delegate void ClosedEegDelegate(ClosedEegEventArgs args);

    public delegate void CommandExecutedDelegate(CommandExecutedEventArgs args);
}
