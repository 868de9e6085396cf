using System;
using DevExpress.Mvvm;

namespace Zendeza.Controls.Core.Messages
{
    /// <summary>
    /// The SRC matrix selected in a window, sent with the window id as token.
    /// </summary>
    public class SrcMatrixMessage
    {
        public Guid SelectedMatrixId { get; set; }

        public static void SetCurrentMatrixId(Guid matrixId, int windowId)
        {
            Messenger.Default.Send(new SrcMatrixMessage { SelectedMatrixId = matrixId }, windowId);
        }
    }
}
