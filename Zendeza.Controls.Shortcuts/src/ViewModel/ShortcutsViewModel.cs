/*
 * Builds the fixed catalogue of keyboard and mouse shortcuts for one window and exposes it as a
 * dockable panel view model. The constructor reads the resource strings once from the executing
 * assembly and builds the list. Every entry except one gets a DelegateCommand that sends a
 * ShortcutMessageType value through the DevExpress default Messenger, using the window id as
 * token, so only receivers registered with a matching token act on it. Caption and IsClosed live
 * in the ViewModelBase property store. When IsClosed turns true, the Closed event is raised.
 */
using DevExpress.Mvvm;
using DevExpress.Xpf.Docking;
using Zendeza.Controls.Shortcuts.Messages;
using Zendeza.Controls.Core.ViewModelContracts;
using Zendeza.Framework.Utility;
using Zendeza.Infrastructure.EegCommon.General;
using System;
using System.Collections.Generic;
using System.Text;
using System.Reflection;
using System.Resources;

namespace Zendeza.Controls.Shortcuts.ViewModel
{
    /// <summary>
    /// ShortcutsViewModel
    /// </summary>
    public sealed class ShortcutsViewModel : ViewModelBase, IMVVMDockingProperties, IDockedLayoutPanel
    {
        #region Private Members
        /// <summary>
        /// Resource manager for the assembly this class is compiled into. It is created once in the
        /// constructor and read only while the list is built. Every GetString call resolves against
        /// the current UI culture at that moment, so the descriptions keep that language for the
        /// life of the instance even if the culture changes later. ResourceManager.GetString
        /// returns null for a key that is absent, which would leave that description null rather
        /// than throw.
        /// </summary>
        private readonly ResourceManager resMgr;
        /// <summary>
        /// Window id passed to the constructor. The command lambdas built there capture the
        /// constructor parameter of the same name rather than this field, but both hold the same
        /// value, so the messages carry the same token either way.
        /// </summary>
        private readonly int windowId;
        #endregion

        #region IMVVMDockingProperties Implementation
        /// <summary>
        /// Part of IMVVMDockingProperties. It starts as null and this class never reads or writes
        /// it again, so any value it holds is assigned from outside.
        /// </summary>
        public string TargetName { get; set; } = null;
        /// <summary>
        /// Also part of IMVVMDockingProperties and also null until set from outside. It is a plain
        /// auto-property, so changing it raises no PropertyChanged, unlike Caption and IsClosed.
        /// </summary>
        public string BindableName { get; set; } = null;
        #endregion

        #region IDockedLayoutPanel Implementation

        /// <summary>
        /// Panel caption kept in the ViewModelBase property store rather than in a backing field.
        /// The constructor never sets it, so it reads as the default null until something assigns
        /// it.
        /// </summary>
        public string Caption
        {
            // GetProperty receives the property as an expression, and the store uses the
            // property's name as its key. The getter and the setter pass the same lambda, so they
            // always address the same slot.
            get { return GetProperty(() => Caption); }
            // SetProperty stores the value and raises PropertyChanged for Caption only when the
            // new value differs from the stored one. Assigning the same caption twice therefore
            // notifies bindings once.
            set { SetProperty(() => Caption, value); }
        }

        /// <summary>
        /// Closed state of the docked panel. Its change to true is the only trigger for the Closed
        /// event in this class.
        /// </summary>
        public bool IsClosed
        {
            // Reads from the property store. Before any assignment it returns the default false,
            // so a new panel starts open.
            get { return GetProperty(() => IsClosed); }
            // The third argument is a change callback that SetProperty runs only after the stored
            // value has actually changed. Traced: false to true stores true and runs OnClosed.
            // True to true changes nothing and raises nothing. True to false stores false, and the
            // callback runs but skips OnClosed. So a panel must be reopened with false before a
            // later close announces itself again.
            set { SetProperty(() => IsClosed, value, () => {
                // The lambda captures the setter's value, so the check tests the value that was
                // just stored, not the one it replaced.
                if (value) OnClosed();
                }
            ); }
        }

        /// <summary>
        /// Raised when IsClosed changes to true. The sender is this view model and the event args
        /// are null, so subscribers must not read members of e.
        /// </summary>
        public event EventHandler Closed;
        /// <summary>
        /// Private raiser, called only from the IsClosed change callback. It never runs for the
        /// initial false value or for repeated assignments of true.
        /// </summary>
        void OnClosed()
        {
            // Copying the delegate into a local first means that if a handler is removed between
            // the null check and the call, the copy stays non-null. The call then cannot fail with
            // NullReferenceException, even though the field may have changed.
            EventHandler handler = Closed;
            // With no subscribers the close passes silently; IsClosed still holds true either way,
            // because it was stored before this raiser ran.
            if (handler != null)
                handler(this, null);
        }
        #endregion

        #region Public Members

        /// <summary>
        /// Gets or sets shortcuts
        /// </summary>
        public List<Shortcut> Shortcuts
        {
            // Returns the instance last assigned, the same reference each time. Callers therefore
            // see, and can change, the live list rather than a copy.
            get => GetProperty(() => Shortcuts);
            // Only assigning a new list raises PropertyChanged. Adding, removing or editing
            // entries in the existing List<T> gives bindings no notice, because List<T> does not
            // report changes. Code that edits the catalogue after construction must assign a new
            // list for bound views to refresh.
            set => SetProperty(() => Shortcuts, value);
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Constructor
        /// </summary>
        public ShortcutsViewModel(int windowId)
        {
            // The this. qualifier is needed because the parameter shadows the field. Without it,
            // the assignment would copy the parameter onto itself and the field would stay 0.
            this.windowId = windowId;            

            // The resource manager has to exist before the list below is built, because every
            // entry's initializer calls resMgr. If this line moved after the list, resMgr would
            // still be null there and construction would throw NullReferenceException.
            // Assembly.GetExecutingAssembly returns the assembly holding this code, so the keys
            // are looked up in this project's own resources.
            resMgr = ResourceHelper.GetResourceManagerFromAssembly(Assembly.GetExecutingAssembly());


            // The list is built in one collection initializer and assigned through the Shortcuts
            // setter, which raises a single PropertyChanged. Its order is: navigation,
            // visualization, miscellaneous, mouse wheel, then ten system and ten archived montage
            // entries. Each DelegateCommand is built without a can-execute predicate, so it is
            // always enabled. Executing it only sends one ShortcutMessageType value on the default
            // Messenger with windowId as the token; the real work happens in the receivers
            // registered for that message type and token. Each lambda reads windowId when it runs,
            // so every command targets the window this instance was created for.
            this.Shortcuts = new List<Shortcut>
            {
                // Navigazione
                new Shortcut
                {
                    // Each entry has the same shape. Key holds the gesture text, such as
                    // "SHIFT+Left", and the three descriptions come from resource keys that share
                    // a name stem. The montage entries differ in two ways. They set KeyDescription
                    // to literal text like "SHIFT + 1" instead of a resource. They build both
                    // descriptions from one shared key per group through
                    // ResourceHelper.GetFormattedString, passing the number as text. For the tenth
                    // montage, Key is "D0" while the text passed is "10". The
                    // "SHIFT+MouseLeftClick" entry has no Command and sets IsActive to false.
                    Category = ShortcutCategoryType.Navigation,
                    Key = "Home",
                    KeyDescription = resMgr.GetString("StrShortcutKeyDescriptionExamBegin"),
                    ShortDescription = resMgr.GetString("StrShortcutShortDescriptionExamBegin"),
                    LongDescription = resMgr.GetString("StrShortcutLongDescriptionExamBegin"),
                    Command = new DelegateCommand(() => Messenger.Default.Send<ShortcutMessageType>(ShortcutMessageType.GotoExamBegin, windowId))
                },
                new Shortcut
                {
                    Category = ShortcutCategoryType.Navigation,
                    Key = "End",
                    KeyDescription = resMgr.GetString("StrShortcutKeyDescriptionExamEnd"),
                    ShortDescription = resMgr.GetString("StrShortcutShortDescriptionExamEnd"),
                    LongDescription = resMgr.GetString("StrShortcutLongDescriptionExamEnd"),
                    Command = new DelegateCommand(() => Messenger.Default.Send<ShortcutMessageType>(ShortcutMessageType.GotoExamEnd, windowId))
                },
                new Shortcut
                {
                    Category = ShortcutCategoryType.Navigation,
                    Key = "Left",
                    KeyDescription = resMgr.GetString("StrShortcutKeyDescriptionBackOnePage"),
                    ShortDescription = resMgr.GetString("StrShortcutShortDescriptionBackOnePage"),
                    LongDescription = resMgr.GetString("StrShortcutLongDescriptionBackOnePage"),
                    Command = new DelegateCommand(() => Messenger.Default.Send<ShortcutMessageType>(ShortcutMessageType.BackOnePage, windowId))
                },
                new Shortcut
                {
                    Category = ShortcutCategoryType.Navigation,
                    Key = "Right",
                    KeyDescription = resMgr.GetString("StrShortcutKeyDescriptionForwardOnePage"),
                    ShortDescription = resMgr.GetString("StrShortcutShortDescriptionForwardOnePage"),
                    LongDescription = resMgr.GetString("StrShortcutLongDescriptionForwardOnePage"),
                    Command = new DelegateCommand(() => Messenger.Default.Send<ShortcutMessageType>(ShortcutMessageType.ForwardOnePage, windowId))
                },
                new Shortcut
                {
                    Category = ShortcutCategoryType.Navigation,
                    Key = "SHIFT+Left",
                    KeyDescription = resMgr.GetString("StrShortcutKeyDescriptionBackHalfPage"),
                    ShortDescription = resMgr.GetString("StrShortcutShortDescriptionBackHalfPage"),
                    LongDescription = resMgr.GetString("StrShortcutLongDescriptionBackHalfPage"),
                    Command = new DelegateCommand(() => Messenger.Default.Send<ShortcutMessageType>(ShortcutMessageType.BackHalfPage, windowId))
                },
                new Shortcut
                {
                    Category = ShortcutCategoryType.Navigation,
                    Key = "SHIFT+Right",
                    KeyDescription = resMgr.GetString("StrShortcutKeyDescriptionForwardHalfPage"),
                    ShortDescription = resMgr.GetString("StrShortcutShortDescriptionForwardHalfPage"),
                    LongDescription = resMgr.GetString("StrShortcutLongDescriptionForwardHalfPage"),
                    Command = new DelegateCommand(() => Messenger.Default.Send<ShortcutMessageType>(ShortcutMessageType.ForwardHalfPage, windowId))
                },
                new Shortcut
                {
                    Category = ShortcutCategoryType.Navigation,
                    Key = "CTRL+Left",
                    KeyDescription = resMgr.GetString("StrShortcutKeyDescriptionBackOneSecond"),
                    ShortDescription = resMgr.GetString("StrShortcutShortDescriptionBackOneSecond"),
                    LongDescription = resMgr.GetString("StrShortcutLongDescriptionBackOneSecond"),
                    Command = new DelegateCommand(() => Messenger.Default.Send<ShortcutMessageType>(ShortcutMessageType.BackOneSecond, windowId))
                },
                new Shortcut
                {
                    Category = ShortcutCategoryType.Navigation,
                    Key = "CTRL+Right",
                    KeyDescription = resMgr.GetString("StrShortcutKeyDescriptionForwardOneSecond"),
                    ShortDescription = resMgr.GetString("StrShortcutShortDescriptionForwardOneSecond"),
                    LongDescription = resMgr.GetString("StrShortcutLongDescriptionForwardOneSecond"),
                    Command = new DelegateCommand(() => Messenger.Default.Send<ShortcutMessageType>(ShortcutMessageType.ForwardOneSecond, windowId))
                },
                new Shortcut
                {
                    Category = ShortcutCategoryType.Navigation,
                    Key = "CTRL+P",
                    KeyDescription = resMgr.GetString("StrShortcutKeyDescriptionGotoPreviousEvent"),
                    ShortDescription = resMgr.GetString("StrShortcutShortDescriptionGotoPreviousEvent"),
                    LongDescription = resMgr.GetString("StrShortcutLongDescriptionGotoPreviousEvent"),
                    Command = new DelegateCommand(() => Messenger.Default.Send<ShortcutMessageType>(ShortcutMessageType.GotoPreviousEvent, windowId))
                },
                new Shortcut
                {
                    Category = ShortcutCategoryType.Navigation,
                    Key = "CTRL+N",
                    KeyDescription = resMgr.GetString("StrShortcutKeyDescriptionGotoNextEvent"),
                    ShortDescription = resMgr.GetString("StrShortcutShortDescriptionGotoNextEvent"),
                    LongDescription = resMgr.GetString("StrShortcutLongDescriptionGotoNextEvent"),
                    Command = new DelegateCommand(() => Messenger.Default.Send<ShortcutMessageType>(ShortcutMessageType.GotoNextEvent, windowId))
                },
                new Shortcut
                {
                    Category = ShortcutCategoryType.Navigation,
                    Key = "PageDown",
                    KeyDescription = resMgr.GetString("StrShortcutKeyDescriptionGotoPreviousInterval"),
                    ShortDescription = resMgr.GetString("StrShortcutShortDescriptionGotoPreviousInterval"),
                    LongDescription = resMgr.GetString("StrShortcutLongDescriptionGotoPreviousInterval"),
                    Command = new DelegateCommand(() => Messenger.Default.Send<ShortcutMessageType>(ShortcutMessageType.GotoPreviousInterval, windowId))
                },
                new Shortcut
                {
                    Category = ShortcutCategoryType.Navigation,
                    Key = "PageUp",
                    KeyDescription = resMgr.GetString("StrShortcutKeyDescriptionGotoNextInterval"),
                    ShortDescription = resMgr.GetString("StrShortcutShortDescriptionGotoNextInterval"),
                    LongDescription = resMgr.GetString("StrShortcutLongDescriptionGotoNextInterval"),
                    Command = new DelegateCommand(() => Messenger.Default.Send<ShortcutMessageType>(ShortcutMessageType.GotoNextInterval, windowId))
                },
                new Shortcut
                {
                    Category = ShortcutCategoryType.Navigation,
                    Key = "Down",
                    KeyDescription = resMgr.GetString("StrShortcutKeyDescriptionToggleScrollBack"),
                    ShortDescription = resMgr.GetString("StrShortcutShortDescriptionToggleScrollBack"),
                    LongDescription = resMgr.GetString("StrShortcutLongDescriptionToggleScrollBack"),
                    Command = new DelegateCommand(() => Messenger.Default.Send<ShortcutMessageType>(ShortcutMessageType.ToggleAutoScrollBackward, windowId))
                },
                new Shortcut
                {
                    Category = ShortcutCategoryType.Navigation,
                    Key = "Up",
                    KeyDescription = resMgr.GetString("StrShortcutKeyDescriptionToggleScrollForward"),
                    ShortDescription = resMgr.GetString("StrShortcutShortDescriptionToggleScrollForward"),
                    LongDescription = resMgr.GetString("StrShortcutLongDescriptionToggleScrollForward"),
                    Command = new DelegateCommand(() => Messenger.Default.Send<ShortcutMessageType>(ShortcutMessageType.ToggleAutoScrollForward, windowId))
                },
                new Shortcut
                {
                    Category = ShortcutCategoryType.Navigation,
                    Key = "*",
                    KeyDescription = resMgr.GetString("StrShortcutKeyDescriptionIncreaseScrollSpeed"),
                    ShortDescription = resMgr.GetString("StrShortcutShortDescriptionIncreaseScrollSpeed"),
                    LongDescription = resMgr.GetString("StrShortcutLongDescriptionIncreaseScrollSpeed"),
                    Command = new DelegateCommand(() => Messenger.Default.Send<ShortcutMessageType>(ShortcutMessageType.IncreaseAutoScrollSpeed, windowId))
                },
                new Shortcut
                {
                    Category = ShortcutCategoryType.Navigation,
                    Key = "/",
                    KeyDescription = resMgr.GetString("StrShortcutKeyDescriptionDecreaseScrollSpeed"),
                    ShortDescription = resMgr.GetString("StrShortcutShortDescriptionDecreaseScrollSpeed"),
                    LongDescription = resMgr.GetString("StrShortcutLongDescriptionDecreaseScrollSpeed"),
                    Command = new DelegateCommand(() => Messenger.Default.Send<ShortcutMessageType>(ShortcutMessageType.DecreaseAutoScrollSpeed, windowId))
                },
                new Shortcut
                {
                    Category = ShortcutCategoryType.Navigation,
                    Key = "CTRL+F",
                    KeyDescription = resMgr.GetString("StrShortcutKeyDescriptionFixRulerCursor"),
                    ShortDescription = resMgr.GetString("StrShortcutShortDescriptionFixRuler"),
                    LongDescription = resMgr.GetString("StrShortcutLongDescriptionFixRuler"),
                    Command = new DelegateCommand(() => Messenger.Default.Send<ShortcutMessageType>(ShortcutMessageType.MoveCursor, windowId))
                },

                // Visualizzazione
                new Shortcut
                {
                    Category = ShortcutCategoryType.Visualization,
                    Key = "+",
                    KeyDescription = resMgr.GetString("StrShortcutKeyDescriptionIncreaseMasterGain"),
                    ShortDescription = resMgr.GetString("StrShortcutShortDescriptionIncreaseMasterGain"),
                    LongDescription = resMgr.GetString("StrShortcutLongDescriptionIncreaseMasterGain"),
                    Command = new DelegateCommand(() => Messenger.Default.Send<ShortcutMessageType>(ShortcutMessageType.IncreaseGain, windowId))
                },
                new Shortcut
                {
                    Category = ShortcutCategoryType.Visualization,
                    Key = "-",
                    KeyDescription = resMgr.GetString("StrShortcutKeyDescriptionDecreaseMasterGain"),
                    ShortDescription = resMgr.GetString("StrShortcutShortDescriptionDecreaseMasterGain"),
                    LongDescription = resMgr.GetString("StrShortcutLongDescriptionDecreaseMasterGain"),
                    Command = new DelegateCommand(() => Messenger.Default.Send<ShortcutMessageType>(ShortcutMessageType.DecreaseGain, windowId))
                },

                // Misc
                new Shortcut
                {
                    Category = ShortcutCategoryType.Miscellaneous,
                    Key = "Space",
                    KeyDescription = resMgr.GetString("StrShortcutKeyDescriptionTogglePlayVideo"),
                    ShortDescription = resMgr.GetString("StrShortcutShortDescriptionTogglePlayVideo"),
                    LongDescription = resMgr.GetString("StrShortcutLongDescriptionTogglePlayVideo"),
                    Command = new DelegateCommand(() => Messenger.Default.Send<ShortcutMessageType>(ShortcutMessageType.TogglePlayVideo, windowId))
                },
                new Shortcut
                {
                    Category = ShortcutCategoryType.Miscellaneous,
                    Key = "SHIFT+MouseLeftClick",
                    KeyDescription = resMgr.GetString("StrShortcutKeyDescriptionCursorPosition"),
                    ShortDescription = resMgr.GetString("StrShortcutShortDescriptionCursorPosition"),
                    LongDescription = resMgr.GetString("StrShortcutLongDescriptionCursorPosition"),
                    IsActive = false
                },

                // Rotellina Mouse multimontaggio
                new Shortcut
                {
                    Category = ShortcutCategoryType.MouseWheel,
                    Key = "WheelUp",
                    KeyDescription = resMgr.GetString("StrShortcutKeyDescriptionWheelUp"),
                    ShortDescription = resMgr.GetString("StrShortcutShortDescriptionWheelUp"),
                    LongDescription = resMgr.GetString("StrShortcutLongDescriptionWheelUp"),
                    Command = new DelegateCommand(() => Messenger.Default.Send<ShortcutMessageType>(ShortcutMessageType.WheelUp, windowId))
                },
                new Shortcut
                {
                    Category = ShortcutCategoryType.MouseWheel,
                    Key = "WheelDown",
                    KeyDescription = resMgr.GetString("StrShortcutKeyDescriptionWheelDown"),
                    ShortDescription = resMgr.GetString("StrShortcutShortDescriptionWheelDown"),
                    LongDescription = resMgr.GetString("StrShortcutLongDescriptionWheelDown"),
                    Command = new DelegateCommand(() => Messenger.Default.Send<ShortcutMessageType>(ShortcutMessageType.WheelDown, windowId))
                 },

                 new Shortcut
                {
                    Category = ShortcutCategoryType.MouseWheel,
                    Key = "CTRL+WheelUp",
                    KeyDescription = resMgr.GetString("StrShortcutKeyDescriptionControlWheelUp"),
                    ShortDescription = resMgr.GetString("StrShortcutShortDescriptionControlWheelUp"),
                    LongDescription = resMgr.GetString("StrShortcutLongDescriptionControlWheelUp"),
                    Command = new DelegateCommand(() => Messenger.Default.Send<ShortcutMessageType>(ShortcutMessageType.CtrlWheelUp, windowId))
                },
                new Shortcut
                {
                    Category = ShortcutCategoryType.MouseWheel,
                    Key = "CTRL+WheelDown",
                    KeyDescription = resMgr.GetString("StrShortcutKeyDescriptionControlWheelDown"),
                    ShortDescription = resMgr.GetString("StrShortcutShortDescriptionControlWheelDown"),
                    LongDescription = resMgr.GetString("StrShortcutLongDescriptionControlWheelDown"),
                    Command = new DelegateCommand(() => Messenger.Default.Send<ShortcutMessageType>(ShortcutMessageType.CtrlWheelDown, windowId))
                 },
                 new Shortcut
                {
                    Category = ShortcutCategoryType.MouseWheel,
                    Key = "SHIFT+WheelUp",
                    KeyDescription = resMgr.GetString("StrShortcutKeyDescriptionShiftWheelUp"),
                    ShortDescription = resMgr.GetString("StrShortcutShortDescriptionShiftWheelUp"),
                    LongDescription = resMgr.GetString("StrShortcutLongDescriptionShiftWheelUp"),
                    Command = new DelegateCommand(() => Messenger.Default.Send<ShortcutMessageType>(ShortcutMessageType.ShiftWheelUp, windowId))
                },
                new Shortcut
                {
                    Category = ShortcutCategoryType.MouseWheel,
                    Key = "SHIFT+WheelDown",
                    KeyDescription = resMgr.GetString("StrShortcutKeyDescriptionShiftWheelDown"),
                    ShortDescription = resMgr.GetString("StrShortcutShortDescriptionShiftWheelDown"),
                    LongDescription = resMgr.GetString("StrShortcutLongDescriptionShiftWheelDown"),
                    Command = new DelegateCommand(() => Messenger.Default.Send<ShortcutMessageType>(ShortcutMessageType.ShiftWheelDown, windowId))
                 },

                // Montaggi
                new Shortcut
                {
                    Category = ShortcutCategoryType.Montage,
                    Key = "D1",
                    KeyDescription = "1",
                    ShortDescription = ResourceHelper.GetFormattedString(resMgr, "StrShortcutShortDescriptionMontageSystem", "1"),
                    LongDescription = ResourceHelper.GetFormattedString(resMgr, "StrShortcutLongDescriptionMontageSystem", "1"),
                    Command = new DelegateCommand(() => Messenger.Default.Send<ShortcutMessageType>(ShortcutMessageType.SelectSystemMontage1, windowId))
                },
                new Shortcut
                {
                    Category = ShortcutCategoryType.Montage,
                    Key = "D2",
                    KeyDescription = "2",
                    ShortDescription = ResourceHelper.GetFormattedString(resMgr, "StrShortcutShortDescriptionMontageSystem", "2"),
                    LongDescription = ResourceHelper.GetFormattedString(resMgr, "StrShortcutLongDescriptionMontageSystem", "2"),
                    Command = new DelegateCommand(() => Messenger.Default.Send<ShortcutMessageType>(ShortcutMessageType.SelectSystemMontage2, windowId))
                },
                new Shortcut
                {
                    Category = ShortcutCategoryType.Montage,
                    Key = "D3",
                    KeyDescription = "3",
                    ShortDescription = ResourceHelper.GetFormattedString(resMgr, "StrShortcutShortDescriptionMontageSystem", "3"),
                    LongDescription = ResourceHelper.GetFormattedString(resMgr, "StrShortcutLongDescriptionMontageSystem", "3"),
                    Command = new DelegateCommand(() => Messenger.Default.Send<ShortcutMessageType>(ShortcutMessageType.SelectSystemMontage3, windowId))
                },
                new Shortcut
                {
                    Category = ShortcutCategoryType.Montage,
                    Key = "D4",
                    KeyDescription = "4",
                    ShortDescription = ResourceHelper.GetFormattedString(resMgr, "StrShortcutShortDescriptionMontageSystem", "4"),
                    LongDescription = ResourceHelper.GetFormattedString(resMgr, "StrShortcutLongDescriptionMontageSystem", "4"),
                    Command = new DelegateCommand(() => Messenger.Default.Send<ShortcutMessageType>(ShortcutMessageType.SelectSystemMontage4, windowId))
                },
                new Shortcut
                {
                    Category = ShortcutCategoryType.Montage,
                    Key = "D5",
                    KeyDescription = "5",
                    ShortDescription = ResourceHelper.GetFormattedString(resMgr, "StrShortcutShortDescriptionMontageSystem", "5"),
                    LongDescription = ResourceHelper.GetFormattedString(resMgr, "StrShortcutLongDescriptionMontageSystem", "5"),
                    Command = new DelegateCommand(() => Messenger.Default.Send<ShortcutMessageType>(ShortcutMessageType.SelectSystemMontage5, windowId))
                },
                new Shortcut
                {
                    Category = ShortcutCategoryType.Montage,
                    Key = "D6",
                    KeyDescription = "6",
                    ShortDescription = ResourceHelper.GetFormattedString(resMgr, "StrShortcutShortDescriptionMontageSystem", "6"),
                    LongDescription = ResourceHelper.GetFormattedString(resMgr, "StrShortcutLongDescriptionMontageSystem", "6"),
                    Command = new DelegateCommand(() => Messenger.Default.Send<ShortcutMessageType>(ShortcutMessageType.SelectSystemMontage6, windowId))
                },
                new Shortcut
                {
                    Category = ShortcutCategoryType.Montage,
                    Key = "D7",
                    KeyDescription = "7",
                    ShortDescription = ResourceHelper.GetFormattedString(resMgr, "StrShortcutShortDescriptionMontageSystem", "7"),
                    LongDescription = ResourceHelper.GetFormattedString(resMgr, "StrShortcutLongDescriptionMontageSystem", "7"),
                    Command = new DelegateCommand(() => Messenger.Default.Send<ShortcutMessageType>(ShortcutMessageType.SelectSystemMontage7, windowId))
                },
                new Shortcut
                {
                    Category = ShortcutCategoryType.Montage,
                    Key = "D8",
                    KeyDescription = "8",
                    ShortDescription = ResourceHelper.GetFormattedString(resMgr, "StrShortcutShortDescriptionMontageSystem", "8"),
                    LongDescription = ResourceHelper.GetFormattedString(resMgr, "StrShortcutLongDescriptionMontageSystem", "8"),
                    Command = new DelegateCommand(() => Messenger.Default.Send<ShortcutMessageType>(ShortcutMessageType.SelectSystemMontage8, windowId))
                },
                new Shortcut
                {
                    Category = ShortcutCategoryType.Montage,
                    Key = "D9",
                    KeyDescription = "9",
                    ShortDescription = ResourceHelper.GetFormattedString(resMgr, "StrShortcutShortDescriptionMontageSystem", "9"),
                    LongDescription = ResourceHelper.GetFormattedString(resMgr, "StrShortcutLongDescriptionMontageSystem", "9"),
                    Command = new DelegateCommand(() => Messenger.Default.Send<ShortcutMessageType>(ShortcutMessageType.SelectSystemMontage9, windowId))
                },
                new Shortcut
                {
                    Category = ShortcutCategoryType.Montage,
                    Key = "D0",
                    KeyDescription = "10",
                    ShortDescription = ResourceHelper.GetFormattedString(resMgr, "StrShortcutShortDescriptionMontageSystem", "10"),
                    LongDescription = ResourceHelper.GetFormattedString(resMgr, "StrShortcutLongDescriptionMontageSystem", "10"),
                    Command = new DelegateCommand(() => Messenger.Default.Send<ShortcutMessageType>(ShortcutMessageType.SelectSystemMontage10, windowId))
                },
                new Shortcut
                {
                    Category = ShortcutCategoryType.Montage,
                    Key = "SHIFT+D1",
                    KeyDescription = "SHIFT + 1",
                    ShortDescription = ResourceHelper.GetFormattedString(resMgr, "StrShortcutShortDescriptionMontageArchived", "1"),
                    LongDescription = ResourceHelper.GetFormattedString(resMgr, "StrShortcutLongDescriptionMontageArchived", "1"),
                    Command = new DelegateCommand(() => Messenger.Default.Send<ShortcutMessageType>(ShortcutMessageType.SelectArchivedMontage1, windowId))
                },
                new Shortcut
                {
                    Category = ShortcutCategoryType.Montage,
                    Key = "SHIFT+D2",
                    KeyDescription = "SHIFT + 2",
                    ShortDescription = ResourceHelper.GetFormattedString(resMgr, "StrShortcutShortDescriptionMontageArchived", "2"),
                    LongDescription = ResourceHelper.GetFormattedString(resMgr, "StrShortcutLongDescriptionMontageArchived", "2"),
                    Command = new DelegateCommand(() => Messenger.Default.Send<ShortcutMessageType>(ShortcutMessageType.SelectArchivedMontage2, windowId))
                },
                new Shortcut
                {
                    Category = ShortcutCategoryType.Montage,
                    Key = "SHIFT+D3",
                    KeyDescription = "SHIFT + 3",
                    ShortDescription = ResourceHelper.GetFormattedString(resMgr, "StrShortcutShortDescriptionMontageArchived", "3"),
                    LongDescription = ResourceHelper.GetFormattedString(resMgr, "StrShortcutLongDescriptionMontageArchived", "3"),
                    Command = new DelegateCommand(() => Messenger.Default.Send<ShortcutMessageType>(ShortcutMessageType.SelectArchivedMontage3, windowId))
                },
                new Shortcut
                {
                    Category = ShortcutCategoryType.Montage,
                    Key = "SHIFT+D4",
                    KeyDescription = "SHIFT + 4",
                    ShortDescription = ResourceHelper.GetFormattedString(resMgr, "StrShortcutShortDescriptionMontageArchived", "4"),
                    LongDescription = ResourceHelper.GetFormattedString(resMgr, "StrShortcutLongDescriptionMontageArchived", "4"),
                    Command = new DelegateCommand(() => Messenger.Default.Send<ShortcutMessageType>(ShortcutMessageType.SelectArchivedMontage4, windowId))
                },
                new Shortcut
                {
                    Category = ShortcutCategoryType.Montage,
                    Key = "SHIFT+D5",
                    KeyDescription = "SHIFT + 5",
                    ShortDescription = ResourceHelper.GetFormattedString(resMgr, "StrShortcutShortDescriptionMontageArchived", "5"),
                    LongDescription = ResourceHelper.GetFormattedString(resMgr, "StrShortcutLongDescriptionMontageArchived", "5"),
                    Command = new DelegateCommand(() => Messenger.Default.Send<ShortcutMessageType>(ShortcutMessageType.SelectArchivedMontage5, windowId))
                },
                new Shortcut
                {
                    Category = ShortcutCategoryType.Montage,
                    Key = "SHIFT+D6",
                    KeyDescription = "SHIFT + 6",
                    ShortDescription = ResourceHelper.GetFormattedString(resMgr, "StrShortcutShortDescriptionMontageArchived", "6"),
                    LongDescription = ResourceHelper.GetFormattedString(resMgr, "StrShortcutLongDescriptionMontageArchived", "6"),
                    Command = new DelegateCommand(() => Messenger.Default.Send<ShortcutMessageType>(ShortcutMessageType.SelectArchivedMontage6, windowId))
                },
                new Shortcut
                {
                    Category = ShortcutCategoryType.Montage,
                    Key = "SHIFT+D7",
                    KeyDescription = "SHIFT + 7",
                    ShortDescription = ResourceHelper.GetFormattedString(resMgr, "StrShortcutShortDescriptionMontageArchived", "7"),
                    LongDescription = ResourceHelper.GetFormattedString(resMgr, "StrShortcutLongDescriptionMontageArchived", "7"),
                    Command = new DelegateCommand(() => Messenger.Default.Send<ShortcutMessageType>(ShortcutMessageType.SelectArchivedMontage7, windowId))
                },
                new Shortcut
                {
                    Category = ShortcutCategoryType.Montage,
                    Key = "SHIFT+D8",
                    KeyDescription = "SHIFT + 8",
                    ShortDescription = ResourceHelper.GetFormattedString(resMgr, "StrShortcutShortDescriptionMontageArchived", "8"),
                    LongDescription = ResourceHelper.GetFormattedString(resMgr, "StrShortcutLongDescriptionMontageArchived", "8"),
                    Command = new DelegateCommand(() => Messenger.Default.Send<ShortcutMessageType>(ShortcutMessageType.SelectArchivedMontage8, windowId))
                },
                new Shortcut
                {
                    Category = ShortcutCategoryType.Montage,
                    Key = "SHIFT+D9",
                    KeyDescription = "SHIFT + 9",
                    ShortDescription = ResourceHelper.GetFormattedString(resMgr, "StrShortcutShortDescriptionMontageArchived", "9"),
                    LongDescription = ResourceHelper.GetFormattedString(resMgr, "StrShortcutLongDescriptionMontageArchived", "9"),
                    Command = new DelegateCommand(() => Messenger.Default.Send<ShortcutMessageType>(ShortcutMessageType.SelectArchivedMontage9, windowId))
                },
                new Shortcut
                {
                    Category = ShortcutCategoryType.Montage,
                    Key = "SHIFT+D0",
                    KeyDescription = "SHIFT + 10",
                    ShortDescription = ResourceHelper.GetFormattedString(resMgr, "StrShortcutShortDescriptionMontageArchived", "10"),
                    LongDescription = ResourceHelper.GetFormattedString(resMgr, "StrShortcutLongDescriptionMontageArchived", "10"),
                    Command = new DelegateCommand(() => Messenger.Default.Send<ShortcutMessageType>(ShortcutMessageType.SelectArchivedMontage10, windowId))
                }
            };
        }
        #endregion
    }
}
