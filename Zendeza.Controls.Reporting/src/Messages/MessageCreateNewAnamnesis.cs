/*
 * Message pairing the ID of a new anamnesis with a flag for whether the parent context closes;
 * both are copied as given into public fields.
 */
namespace Zendeza.Controls.Reporting.Messages
{
    /// <summary>
    /// Message send when create new anamnesis
    /// </summary>
    public sealed class MessageCreateNewAnamnesis
    {
        /// <summary>
        /// Id of the new anamenis
        /// </summary>
        public int ID;

        /// <summary>
        /// Is closing the parent context
        /// </summary>
        public bool IsClosing;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="id">Id anamnesis</param>
        /// <param name="isClosing">Is closing</param>
        public MessageCreateNewAnamnesis(int id, bool isClosing)
        {
            // No check is made, so zero or negative IDs pass through unchanged.
            ID = id;
            IsClosing = isClosing;
        }
    }
}
