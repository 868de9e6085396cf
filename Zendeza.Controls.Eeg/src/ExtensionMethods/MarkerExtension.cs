/*
 * Adds a CanEdit extension to Marker that is true when any one of its five permission flags is
 * set.
 */
using Zendeza.Controls.Core.Objects;

namespace Zendeza.Controls.Eeg.ExtensionMethods
{
    static class MarkerExtension
    {
        public static bool CanEdit(this Marker value)
        {
            // Evaluation stops at the first flag that is true.
            return value.CanDelete
                || value.CanInsert
                || value.CanReassign
                || value.CanUpdatePosition
                || value.CanUpdateText;
        }
    }
}
