/*
 * Message pairing the ID of a new report with a flag for whether the parent context closes. It has
 * the same shape as the anamnesis message, so receivers tell the two apart only by type.
 */
namespace Zendeza.Controls.Reporting.Messages
{
    /// <summary>
    /// Message send when create new report
    /// </summary>
    public sealed class MessageCreateNewReport
    {
        /// <summary>
        /// Id of the new report
        /// </summary>
        public int ID;

        /// <summary>
        /// Is closing the parent context
        /// </summary>
        public bool IsClosing;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="id">Id report</param>
        /// <param name="isClosing">Is closing</param>
        public MessageCreateNewReport(int id, bool isClosing)
        {
            ID = id;
            IsClosing = isClosing;
        }
    }
}
