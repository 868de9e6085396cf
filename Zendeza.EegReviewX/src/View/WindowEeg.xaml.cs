/*
 * Handles input and layout events for a DevExpress ribbon window whose DataContext is a
 * WindowEegModel. Key presses become shortcut strings passed to the model's RunShortcut, and
 * base-time choices in a combo box are vetoed through its CanDisplayBaseTime. Video layout panels
 * push their floating and maximised state into their VideoViewModel. The loaded EEG document view
 * is exposed through the Target dependency property. A WindowState placed in Tag is applied once
 * the window has loaded.
 */
using Common.Logging;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Docking;
using DevExpress.Xpf.Docking.Base;
using Zendeza.Controls.PluginsManagement;
using Zendeza.Controls.Video.ViewModel;
using Zendeza.Domain.ComplexTypes;
using Zendeza.EegReviewX.ViewModel;
using System;
using System.Windows;
using System.Windows.Input;
using DevExpress.Xpf.Core.Native;

using Zendeza.Controls.Eeg;
using System.Windows.Controls;
using System.Windows.Media;
using DevExpress.Xpf.Grid;
using Zendeza.Controls.ImpedanceManagement;

namespace Zendeza.EegReviewX.View
{
    /// <summary>
    /// Interaction logic for WindowEeg.xaml
    /// </summary>
    /// <remarks>
    /// History:
    /// 11/11/2016 Creata
    /// </remarks>
    public partial class WindowEeg : DevExpress.Xpf.Ribbon.DXRibbonWindow
    {
        private static readonly ILog log = LogManager.GetLogger("filelogger");

        /// <summary>
        /// Holds the element passed in by eegDocumentView_Loaded, so XAML bindings can reach that
        /// view through the window.
        /// </summary>
        public System.Windows.FrameworkElement Target
        {
            get { return (System.Windows.FrameworkElement) GetValue(TargetProperty); }
            set { SetValue(TargetProperty, value); }
        }

        // Using a DependencyProperty as the backing store for Target.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty TargetProperty =
            DependencyProperty.Register("Target", typeof(System.Windows.FrameworkElement), typeof(WindowEeg), new FrameworkPropertyMetadata(null));


        #region Constructors and Destructors
        /// <summary>
        /// Initializes a new instance of the <see cref="WindowEeg" /> class.
        /// </summary>
        public WindowEeg()
        {
            InitializeComponent();
            log.Trace("ctor WindowEeg");
        }
        #endregion

        ChildControl FindVisualChild<ChildControl>(DependencyObject DependencyObj) where ChildControl : DependencyObject
        {
            // Searches depth first and returns the first descendant of the requested type in
            // visual-tree order; it returns null when nothing matches or the element has no
            // children.
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(DependencyObj); i++)
            {
                DependencyObject child = VisualTreeHelper.GetChild(DependencyObj, i);
                if (child != null && child is ChildControl) { return (ChildControl)child; }
                else
                {
                    ChildControl childItem = FindVisualChild<ChildControl>(child);
                    if (childItem != null) return childItem;
                }
            }
            return null;
        }

        private void dockLayoutManager_ShowingDockHints(object sender, ShowingDockHintsEventArgs e)
        {
            // Hides the centre hint, so a dragged panel cannot be dropped on the centre of a
            // target.
            e.Hide(DockHint.Center);
        }

        private void DXRibbonWindow_Loaded(object sender, RoutedEventArgs e)
        {
            log.Trace("WindowEeg Loaded");

            if (Tag != null)
                WindowState = ((System.Windows.WindowState)Tag);
        }

        private void DXRibbonWindow_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.Tab:
                    // Marking Tab handled in the tunnelling preview stops it before child controls
                    // see it, so Tab neither moves focus nor reaches the shortcut lookup.
                    e.Handled = true;
                    break;
                default:
                    // The shortcut list (Zendeza.Controls.Shortcuts) names its keys as "CTRL+"/"SHIFT+" and the key's name, or its symbol.
                    if (e.OriginalSource is TextBox || !(DataContext is WindowEegModel model))
                        break;
                    // Numeric-keypad operators map to their symbols and every other key to its
                    // enum name, so Ctrl with keypad Multiply becomes "CTRL+*" and Shift with F5
                    // becomes "SHIFT+F5".
                    string key = e.Key == Key.Multiply ? "*" : e.Key == Key.Divide ? "/" : e.Key == Key.Add ? "+" : e.Key == Key.Subtract ? "-" : e.Key.ToString();
                    // Modifiers are compared for equality, so combinations such as Ctrl+Shift
                    // match neither test and the key is sent without a prefix.
                    if (Keyboard.Modifiers == ModifierKeys.Control) key = "CTRL+" + key;
                    else if (Keyboard.Modifiers == ModifierKeys.Shift) key = "SHIFT+" + key;
                    // The event is consumed only when the model reports that a shortcut ran, so
                    // unmatched keys keep their normal handling.
                    e.Handled = model.RunShortcut(key);
                    break;
            }
        }

        // The LayoutPanel that contains the user control ( left panel as in left panel docked )
        private void VideoLayoutPanel_Loaded(object sender, RoutedEventArgs e)
        {
            LayoutPanel panel = sender as LayoutPanel;
            var data = panel.DataContext;
            if (data is VideoViewModel)
            {
                var dc = panel.DataContext as VideoViewModel;
                dc.IsFloating = panel.IsFloating;
                dc.LoadCaption();
            }
        }

        private void VideoLayoutPanel_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            LayoutPanel panel = sender as LayoutPanel;

            // Only floating panels update the model; IsFullScreen is true when the float state is
            // Maximized and false for any other state.
            if (panel.IsFloating == true)
            {
                var dc = panel.DataContext as VideoViewModel;
                if (dc != null)
                    dc.IsFullScreen = (panel.FloatState == FloatState.Maximized);
            }
        }

        private void eegDocumentView_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            var v = sender as FrameworkElement;
            this.Target = v;
        }

        private void expanderButton_Click(object sender, RoutedEventArgs e)
        {
            expander.IsExpanded = !expander.IsExpanded;           
        }

        private void RibbonControl_BackstageOpened(object sender, EventArgs e)
        {

        }

        private void OptionsTabItem_Click(object sender, EventArgs e)
        {
            ribbonControl.CloseApplicationMenu();
        }

        private void ComboBoxEdit_EditValueChanging(object sender, DevExpress.Xpf.Editors.EditValueChangingEventArgs e)
        {
            // Acts only when the proposed value's type is named BaseTime; other values and
            // clearing the selection pass unchecked.
            if (e.NewValue == null || e.NewValue.GetType().Name != "BaseTime")
                return;

            var ctx = (this.DataContext as WindowEegModel);
            if (!ctx.CanDisplayBaseTime((BaseTime)e.NewValue))
            {
                // Cancelling the change leaves the combo box on its previous value.
                e.IsCancel = true;
            }
        }
    }
}
