namespace Zendeza.Framework.BqCommunication.EventArguments
{
    public class AuditLogInfoEventArgs
    {
        /// <summary>
        /// Gets the id activity.
        /// </summary>
        public int Activity { get; }

        /// <summary>
        /// Gets the activity parameters
        /// </summary>
        public string Parameters { get; }

        /// <summary>
        /// Gets the activity description
        /// </summary>
        public string Description { get; }

        public AuditLogInfoEventArgs(int activity, string paramenters, string description)
        {
            Activity = activity;
            Parameters = paramenters;
            Description = description;
        }

    }
}
