/*
 * Only MessageType gives a montage message its meaning, and nothing here fills the payload, so
 * lists stay null and MontageID stays Guid.Empty unless the sender sets them. There is no send
 * helper, so callers build the message and send it through the Messenger themselves.
 */
using System;
using System.Collections.Generic;
using Zendeza.Domain.Entities;

namespace Zendeza.Controls.Core.Messages
{
    public enum MontageMessageType
    {
        ContentLoaded,
        SetMontageLines,
        SetMontageName,
        SetSelectedMontageId,
        SelectedLines,
        HilitedLines,
        MontageSelectionChanged,
        MontageUpdated,
        ChangedAll,
        Select,
        DataChanged,
        SaveMontage,
        ChangeMontage,
    }

    /// <summary>
    /// Montage notification sent through the Messenger with the window id as token.
    /// </summary>
    public class MontageMessage
    {
        public MontageMessageType MessageType { get; set; }
        public List<MontageLine> MontageLines { get; set; }
        public string MontageName { get; set; }
        public Guid MontageID { get; set; }
        public List<int> CurrentSelectedLines { get; set; }
        public List<int> CurrentHilitedLines { get; set; }
    }
}
