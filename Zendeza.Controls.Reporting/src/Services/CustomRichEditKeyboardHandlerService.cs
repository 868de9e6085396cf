/*
 * Replaces the rich edit control's keyboard handling so that Ctrl plus a main-row digit key asks
 * the owning window to insert a block, instead of passing the key to the editor. Each digit
 * becomes a string made of an underscore and that digit, handed to
 * IKeyboardManagement.InsertBlockFromKeyboard. Every other key press goes to the base handler.
 * Key-up events are not forwarded to the base handler at all.
 */
using DevExpress.Portable.Input;
using DevExpress.Utils.KeyboardHandler;
using DevExpress.XtraRichEdit;
using DevExpress.XtraRichEdit.Commands;
using DevExpress.XtraRichEdit.Internal;
using DevExpress.XtraRichEdit.Services.Implementation;

namespace Zendeza.Controls.Reporting.Services
{
    public sealed class CustomRichEditKeyboardHandlerService : RichEditKeyboardHandlerService
    {
        /// <summary>
        /// Both are captured from the constructor. mywin is the receiver of every block insert
        /// request made by OnKeyDown.
        /// </summary>
        private InnerRichEditControl mycontrol;
        private IKeyboardManagement mywin;

        public CustomRichEditKeyboardHandlerService(InnerRichEditControl control, IKeyboardManagement e)
            : base(control)
        {
            mycontrol = control;
            mywin = e;
            var oldHandler = Handler as CommandBasedKeyboardHandler<RichEditCommandId>;
        }

        /// <summary>
        /// Empty, and it does not call the base, so the base keyboard handler never sees key-up
        /// events.
        /// </summary>
        public override void OnKeyUp(PortableKeyEventArgs e)
        {
        }

        public override void OnKeyDown(PortableKeyEventArgs e)
        {
            // This is an equality test, not a flag test, so only Ctrl on its own qualifies.
            // Ctrl+Shift+1 has Modifiers equal to Control|Shift, so it skips the block insert and
            // goes to the base handler.
            if (e.Modifiers == PortableKeys.Control)
            {
                // Only the key codes D0 to D9 are matched. Any other key code pressed with Ctrl
                // goes to the base handler.
                if (e.KeyCode == PortableKeys.D0 || e.KeyCode == PortableKeys.D1 ||
                    e.KeyCode == PortableKeys.D2 || e.KeyCode == PortableKeys.D3 ||
                    e.KeyCode == PortableKeys.D4 || e.KeyCode == PortableKeys.D5 ||
                    e.KeyCode == PortableKeys.D6 || e.KeyCode == PortableKeys.D7 ||
                    e.KeyCode == PortableKeys.D8 || e.KeyCode == PortableKeys.D9)
                {
                    // For example, Ctrl+3 calls InsertBlockFromKeyboard with "_3". A handled key
                    // is not forwarded to the base, so the editor runs no Ctrl+digit command of
                    // its own for it.
                    switch (e.KeyCode)
                    {
                        case PortableKeys.D0:
                            {
                                mywin.InsertBlockFromKeyboard("_0");
                                break;
                            }

                        case PortableKeys.D1:
                            {
                                mywin.InsertBlockFromKeyboard("_1");
                                break;
                            }

                        case PortableKeys.D2:
                            {
                                mywin.InsertBlockFromKeyboard("_2");
                                break;
                            }

                        case PortableKeys.D3:
                            {
                                mywin.InsertBlockFromKeyboard("_3");
                                break;
                            }

                        case PortableKeys.D4:
                            {
                                mywin.InsertBlockFromKeyboard("_4");
                                break;
                            }

                        case PortableKeys.D5:
                            {
                                mywin.InsertBlockFromKeyboard("_5");
                                break;
                            }

                        case PortableKeys.D6:
                            {
                                mywin.InsertBlockFromKeyboard("_6");
                                break;
                            }

                        case PortableKeys.D7:
                            {
                                mywin.InsertBlockFromKeyboard("_7");
                                break;
                            }

                        case PortableKeys.D8:
                            {
                                mywin.InsertBlockFromKeyboard("_8");
                                break;
                            }

                        case PortableKeys.D9:
                            {
                                mywin.InsertBlockFromKeyboard("_9");
                                break;
                            }

                        // Cannot be reached, because the outer condition admits only D0 to D9 and
                        // each of them has its own case.
                        default:
                            {
                                base.OnKeyDown(e);
                                break;
                            }
                    }
                }
                else
                {
                    base.OnKeyDown(e);
                }
            }
            else
            {
                base.OnKeyDown(e);
            }
        }
    }
}
