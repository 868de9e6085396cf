/*
 * Treats a marker as editable when any of its delete, insert, reassign, position or text
 * permissions is set.
 */
using Zendeza.Controls.Core.Objects;

namespace Zendeza.Controls.Core.Helpers
{
    public static class MarkerExtension
    {
        public static bool CanEdit(this Marker value)
        {
            var result = value.CanDelete || value.CanInsert || value.CanReassign || value.CanUpdatePosition || value.CanUpdateText;
            return result;
        }
    }
}
