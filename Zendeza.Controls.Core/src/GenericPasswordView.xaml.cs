/*
 * Shows a tooltip below the password box while Caps Lock is toggled on, and removes it once Caps
 * Lock is off. The key state is checked on every key press in the box, and the tooltip text comes
 * from the assembly's resources under StrCapsLockOn.
 */
using DevExpress.Xpf.Editors;
using Zendeza.Framework.Utility;
using System.Reflection;
using System.Resources;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace Zendeza.Controls.Core
{
    /// <summary>
    /// Interaction logic for GenericPasswordView.xaml
    /// </summary>
    public partial class GenericPasswordView
    {
        private static readonly ResourceManager resMgr = ResourceHelper.GetResourceManagerFromAssembly(Assembly.GetExecutingAssembly());

        public GenericPasswordView()
        {
            this.InitializeComponent();
        }

        private void PasswordBoxEdit_KeyDown(object sender, KeyEventArgs e)
        {
            if ((Keyboard.GetKeyStates(Key.CapsLock) & KeyStates.Toggled) == KeyStates.Toggled)
            {
                // A tooltip is built only when none is set, so further key presses with Caps Lock
                // on keep the one already open instead of creating more.
                if (this.passwordBox.ToolTip == null)
                {
                    var toolTip = new System.Windows.Controls.ToolTip();
                    toolTip.Content = resMgr.GetString("StrCapsLockOn");
                    toolTip.PlacementTarget = sender as UIElement;
                    toolTip.Placement = PlacementMode.Bottom;
                    this.passwordBox.ToolTip = toolTip;
                    toolTip.IsOpen = true;
                }
            }
            else
            {
                var tt = this.passwordBox.ToolTip as System.Windows.Controls.ToolTip;

                if (tt != null)
                {
                    tt.IsOpen = false;
                }

                // Clearing the property lets the next key press with Caps Lock on create and open
                // a new tooltip.
                this.passwordBox.ToolTip = null;
            }
        }
    }
}
