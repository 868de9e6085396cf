// Stand-in for DevExpress.Xpf.Docking (not served): layout manager, groups and panels as plain WPF containers; they draw nothing of their own.
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using DevExpress.Xpf.Docking.Base;

namespace DevExpress.Xpf.Docking
{
    /// <summary>A view model that names the layout group its panel goes into.</summary>
    public interface IMVVMDockingProperties
    {
        string TargetName { get; set; }
    }

    public enum FloatState { Normal, Maximized }

    /// <summary>Shows its layout root.</summary>
    public class DockLayoutManager : ContentControl
    {
        public LayoutGroup LayoutRoot
        {
            get { return Content as LayoutGroup; }
            set { Content = value; }
        }

        public event ShowingDockHintsEventHandler ShowingDockHints;
    }

    /// <summary>Lays its items out in one row (horizontal) or one column (vertical), sharing the space.</summary>
    public class LayoutGroup : ItemsControl
    {
        public static readonly DependencyProperty OrientationProperty = DependencyProperty.Register(
            "Orientation", typeof(Orientation), typeof(LayoutGroup), new PropertyMetadata(Orientation.Horizontal, (d, e) => ((LayoutGroup)d).UpdatePanel()));

        public LayoutGroup()
        {
            UpdatePanel();
        }

        public Orientation Orientation
        {
            get { return (Orientation)GetValue(OrientationProperty); }
            set { SetValue(OrientationProperty, value); }
        }

        private void UpdatePanel()
        {
            var panel = new FrameworkElementFactory(typeof(UniformGrid));
            panel.SetValue(Orientation == Orientation.Horizontal ? UniformGrid.RowsProperty : UniformGrid.ColumnsProperty, 1);
            ItemsPanel = new ItemsPanelTemplate(panel);
        }
    }

    public class LayoutPanel : ContentControl
    {
        public bool IsFloating { get; set; }
        public FloatState FloatState { get; set; }
    }
}

namespace DevExpress.Xpf.Docking.Base
{
    public enum DockHint { Center }

    public delegate void ShowingDockHintsEventHandler(object sender, ShowingDockHintsEventArgs e);

    /// <summary>Lets a handler hide some of the dock hints about to be shown.</summary>
    public class ShowingDockHintsEventArgs : EventArgs
    {
        private readonly System.Collections.Generic.HashSet<DockHint> hidden = new System.Collections.Generic.HashSet<DockHint>();

        public void Hide(DockHint hint)
        {
            hidden.Add(hint);
        }
    }
}
