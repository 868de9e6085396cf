/*
 * Moves the system mouse pointer to a WPF Point through the Windows Forms Cursor API; the method
 * is marked obsolete.
 */
using System;

namespace Zendeza.Controls.Eeg.ExtensionMethods
{
    static class MouseCursorExtension
    {
        [Obsolete]
        public static void SetMousePosition(this System.Windows.Point position)
        {
            // Adding 0.5 before the int cast rounds non-negative coordinates to the nearest pixel,
            // so 10.6 becomes 11 and 10.4 becomes 10.
            System.Windows.Forms.Cursor.Position = new System.Drawing.Point(
                (int)(position.X + 0.5),
                (int)(position.Y + 0.5));
        }
    }

}
