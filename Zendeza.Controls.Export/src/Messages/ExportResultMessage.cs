/*
 * Carries the outcome of an export (icon, title, message and, on success, the written file path)
 * to messenger subscribers.
 */
using Zendeza.Controls.Core.Messages;

namespace Zendeza.Controls.Export.Messages
{
    public class ExportResultMessage : IAlertMessage
    {
        public AlertMessageIcons Icon { get; set; }
        public string FilePath { get; set; } = "";
        public string Title { get; set; } = "";
        public string Message { get; set; } = "";
    }
}
