/*
 * Message object holding a single flag, set by its constructor and kept in a public field that any
 * receiver can read or overwrite.
 */
namespace Zendeza.Controls.Reporting.Messages
{
    /// <summary>
    /// Mesage anonymize
    /// </summary>
    public sealed class MessageAnonymize
    {
        /// <summary>
        /// Is anonymize
        /// </summary>
        public bool IsAnonymized;


        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="isAnonymized">Is anonymize</param>
        public MessageAnonymize(bool isAnonymized)
        {
            IsAnonymized = isAnonymized;
        }
    }
}
