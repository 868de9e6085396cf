/*
 * Announces an export that is queued or running, and lets subscribers follow it through progress
 * and completion events that the exporting code raises on this same instance.
 */
using System;

using Zendeza.Controls.Core.Messages;

namespace Zendeza.Controls.Export.Messages
{
    public class ExportStartMessage : IAlertMessage
    {
        public AlertMessageIcons Icon { get; set; }

        /// <summary>
        /// Raised with each progress value the export reports, passing this message as the sender.
        /// </summary>
        public event EventHandler<int> ProgressChanged;
        public event EventHandler Completed;
        public void OnProgressChanged(int progress)
        {
            ProgressChanged?.Invoke(this, progress);
        }
        public void OnCompleted()
        {
            Completed?.Invoke(this, new EventArgs());
        }

        public string Title { get; set; } = "";
        public string Message { get; set; } = "";
    }
}
