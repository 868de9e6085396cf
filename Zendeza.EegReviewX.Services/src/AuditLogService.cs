/*
 * Forwards audit entries to listeners: callers reach the shared object through Instance and call
 * SendEvent, which wraps the activity, parameters and description in AuditLogInfoEventArgs for
 * every handler of SendAuditLogInfo.
 */
using Zendeza.Framework.BqCommunication.EventArguments;
using System;

namespace Zendeza.EegReviewX.Services
{
    public class AuditLogService : IDisposable
    {

        private static AuditLogService instance;
        public static AuditLogService Instance
        {
            get
            {
                // The instance is created on first read and then reused by every later caller.
                if(instance == null)
                {
                    instance = new AuditLogService();
                }
                return instance;
            }
        }

        public event EventHandler<AuditLogInfoEventArgs> SendAuditLogInfo;
        public AuditLogService()
        {

        }

        public void SendEvent(int activity, string parameters, string description)
        {
            // If nothing has subscribed, the entry is dropped without an error.
            SendAuditLogInfo?.Invoke(this, new AuditLogInfoEventArgs(activity, parameters, description));
        }
        public void Dispose()
        {
           
        }
    }
}
