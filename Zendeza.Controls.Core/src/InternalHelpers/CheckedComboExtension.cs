/*
 * Customizes the display text of a DevExpress checked combo box so that, when every item is
 * selected, it shows one summary string instead of the joined item names; otherwise the "; "
 * separator is restored.
 */
using DevExpress.Xpf.Editors;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Zendeza.Controls.Core.InternalHelpers
{
    internal static class CheckedComboExtension
    {
        private static string separatorString = "; ";
        public static void ManageCheckedComboCustomDisplayText(this ComboBoxEdit editor, CustomDisplayTextEventArgs e, string allItemsSelectedString)
        {
            if (editor.SelectedItems.Count > 0 && editor.SelectedItems.Count == ((IList)editor.ItemsSource).Count)
            {
                // Only the entry at the last position of EditValue gets the summary text, the
                // others get empty text and the separator is cleared, so the joined result reads
                // as the summary alone.
                if (editor.EditValue != null && ((IList)editor.EditValue).IndexOf(e.EditValue) == ((IList)editor.ItemsSource).Count - 1)
                {
                    e.DisplayText = allItemsSelectedString;
                    editor.SeparatorString = "";
                }
                else
                {
                    e.DisplayText = string.Empty;
                }
                e.Handled = true;
            }
            else
            {
                editor.SeparatorString = separatorString;
            }
        }
    }
}
