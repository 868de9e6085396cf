// Stand-in for DevExpress.Xpf.Grid (not served): a grid that keeps its rows, columns, selection and focus as plain WPF state; it draws nothing of its own.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using DevExpress.Data;
using DevExpress.Utils;
using DevExpress.Xpf.Bars;

namespace DevExpress.Data
{
    public enum UnboundColumnType { Bound, Integer, Decimal, DateTime, String, Boolean, Object }
}

namespace DevExpress.Xpf.Grid
{
    public enum AutoGenerateColumnsMode { None, AddNew, KeepOld, RemoveOld }

    public enum FixedStyle { None, Left, Right }

    public delegate void GridColumnDataEventHandler(object sender, GridColumnDataEventArgs e);
    public delegate void CustomGroupDisplayTextEventHandler(object sender, CustomGroupDisplayTextEventArgs e);
    public delegate void CustomColumnDisplayTextEventHandler(object sender, CustomColumnDisplayTextEventArgs e);
    public delegate void SelectedItemChangedEventHandler(object sender, SelectedItemChangedEventArgs e);
    public delegate void CellValueChangedEventHandler(object sender, CellValueChangedEventArgs e);
    public delegate void ShowingEditorEventHandler(object sender, ShowingEditorEventArgs e);
    public delegate void GridMenuEventHandler(object sender, GridMenuEventArgs e);
    public delegate void CustomCellAppearanceEventHandler(object sender, CustomCellAppearanceEventArgs e);

    public class GridColumn : DependencyObject
    {
        public string FieldName { get; set; }
        public object Header { get; set; }
        public int GroupIndex { get; set; } = -1;
        public UnboundColumnType UnboundType { get; set; }
        public bool ReadOnly { get; set; }
        public bool Visible { get; set; } = true;
        public DataTemplate CellTemplate { get; set; }
        public DefaultBoolean AllowEditing { get; set; } = DefaultBoolean.Default;
        public FixedStyle Fixed { get; set; }
        public double Width { get; set; } = double.NaN;
        public int VisibleIndex { get; internal set; }
    }

    public class GridColumnCollection : ObservableCollection<GridColumn>
    {
    }

    public class GridColumnDataEventArgs : EventArgs
    {
        public GridColumnDataEventArgs(GridColumn column, int listSourceRowIndex, object value, bool isGetData)
        {
            Column = column;
            ListSourceRowIndex = listSourceRowIndex;
            Value = value;
            IsGetData = isGetData;
        }

        public GridColumn Column { get; private set; }
        public int ListSourceRowIndex { get; private set; }
        public bool IsGetData { get; private set; }
        public bool IsSetData { get { return !IsGetData; } }
        public object Value { get; set; }
    }

    public class CellValueEventArgs : RoutedEventArgs
    {
        public CellValueEventArgs(GridColumn column, int rowHandle, object value)
        {
            Column = column;
            RowHandle = rowHandle;
            Value = value;
        }

        public GridColumn Column { get; private set; }
        public int RowHandle { get; private set; }
        public object Value { get; private set; }
    }

    public class CellValueChangedEventArgs : CellValueEventArgs
    {
        public CellValueChangedEventArgs(GridColumn column, int rowHandle, object value) : base(column, rowHandle, value)
        {
        }
    }

    public class ShowingEditorEventArgs : CellValueEventArgs
    {
        public ShowingEditorEventArgs(GridColumn column, int rowHandle, object value) : base(column, rowHandle, value)
        {
        }

        public bool Cancel { get; set; }
    }

    /// <summary>Lets a handler replace the text shown for a group row's value.</summary>
    public class CustomGroupDisplayTextEventArgs : CellValueEventArgs
    {
        public CustomGroupDisplayTextEventArgs(GridColumn column, int rowHandle, object value, string displayText) : base(column, rowHandle, value)
        {
            DisplayText = displayText;
        }

        public string DisplayText { get; set; }
    }

    /// <summary>Lets a handler replace the text shown for a cell's value.</summary>
    public class CustomColumnDisplayTextEventArgs : CellValueEventArgs
    {
        public CustomColumnDisplayTextEventArgs(GridColumn column, int rowHandle, object value, string displayText) : base(column, rowHandle, value)
        {
            DisplayText = displayText;
        }

        public string DisplayText { get; set; }
    }

    public class SelectedItemChangedEventArgs : RoutedEventArgs
    {
        public SelectedItemChangedEventArgs(object oldItem, object newItem)
        {
            OldItem = oldItem;
            NewItem = newItem;
        }

        public object OldItem { get; private set; }
        public object NewItem { get; private set; }
    }

    public class GridMenuInfo
    {
        public PopupMenu Menu { get; internal set; }
    }

    public class GridMenuEventArgs : RoutedEventArgs
    {
        public GridMenuEventArgs(FrameworkElement targetElement, PopupMenu menu)
        {
            TargetElement = targetElement;
            MenuInfo = new GridMenuInfo { Menu = menu };
        }

        public FrameworkElement TargetElement { get; private set; }
        public GridMenuInfo MenuInfo { get; private set; }
    }

    public class CustomCellAppearanceEventArgs : RoutedEventArgs
    {
        public CustomCellAppearanceEventArgs(int rowHandle, DependencyProperty property, object originalValue)
        {
            RowHandle = rowHandle;
            Property = property;
            Result = originalValue;
        }

        public int RowHandle { get; private set; }
        public DependencyProperty Property { get; private set; }
        public object Result { get; set; }
    }

    /// <summary>The row indicator element of a row (never created by the stand-in, which draws no rows).</summary>
    public class RowIndicator : Control
    {
    }

    /// <summary>The expand button of a group row (never created by the stand-in).</summary>
    public class GroupRowExpandButton : Control
    {
    }

    public class TableViewHitInfo
    {
        public int RowHandle { get; internal set; } = GridControl.InvalidRowHandle;
        public bool InRow { get { return RowHandle != GridControl.InvalidRowHandle; } }
    }

    /// <summary>How the grid's rows are presented; keeps the focused row (a row handle is the row's index).</summary>
    public abstract class DataViewBase : Control
    {
        public static readonly DependencyProperty FocusedRowHandleProperty = DependencyProperty.Register(
            "FocusedRowHandle", typeof(int), typeof(DataViewBase), new PropertyMetadata(GridControl.InvalidRowHandle, (d, e) => ((DataViewBase)d).Grid?.OnFocusedRowHandleChanged((int)e.NewValue)));

        internal GridControl Grid { get; set; }

        public int FocusedRowHandle
        {
            get { return (int)GetValue(FocusedRowHandleProperty); }
            set { SetValue(FocusedRowHandleProperty, value); }
        }

        public bool AllowEditing { get; set; } = true;

        /// <summary>The element showing the row; the stand-in draws no rows, so there is none.</summary>
        public FrameworkElement GetRowElementByRowHandle(int rowHandle)
        {
            // GetRowElementByRowHandle returns null for every handle in this stub, unlike
            // DevExpress, which returns the visual element of the row when that row is shown.
            return null;
        }

        public void MoveLastRow()
        {
            if (Grid != null)
                FocusedRowHandle = Grid.RowCount - 1;
        }

        /// <summary>
        /// CommitEditing does nothing in this stub, while DevExpress commits the value held in the
        /// active cell editor.
        /// </summary>
        public void CommitEditing()
        {
        }
    }

    public class TableView : DataViewBase
    {
        private readonly ObservableCollection<object> rowCellMenuCustomizations = new ObservableCollection<object>();
        private readonly ObservableCollection<object> rowIndicatorMenuCustomizations = new ObservableCollection<object>();

        public bool AutoWidth { get; set; }
        public bool ShowGroupPanel { get; set; } = true;
        public ObservableCollection<object> RowCellMenuCustomizations { get { return rowCellMenuCustomizations; } }
        public ObservableCollection<object> RowIndicatorMenuCustomizations { get { return rowIndicatorMenuCustomizations; } }

        /// <summary>
        /// The stub never raises these four view events, unlike DevExpress, which raises them while
        /// it shows, edits and styles cells and opens its context menus.
        /// </summary>
        public event CellValueChangedEventHandler CellValueChanged;
        public event ShowingEditorEventHandler ShowingEditor;
        public event GridMenuEventHandler ShowGridMenu;
        public event CustomCellAppearanceEventHandler CustomCellAppearance;

        /// <summary>Which row the element belongs to; the stand-in draws no rows, so none.</summary>
        public TableViewHitInfo CalcHitInfo(DependencyObject element)
        {
            // CalcHitInfo always returns a hit info with InvalidRowHandle here, so InRow is false
            // for any element, whereas DevExpress reports the row under the given element.
            return new TableViewHitInfo();
        }
    }

    public class CardView : DataViewBase
    {
    }

    /// <summary>
    /// Holds the rows of ItemsSource, the columns, the selected and current item and the focused row of its view.
    /// The stand-in draws no rows and groups nothing: every row handle is a data row index.
    /// </summary>
    [ContentProperty("Columns")]
    public class GridControl : Control
    {
        public const int InvalidRowHandle = int.MinValue;

        public static readonly DependencyProperty ItemsSourceProperty = DependencyProperty.Register(
            "ItemsSource", typeof(object), typeof(GridControl), new PropertyMetadata(null, (d, e) => ((GridControl)d).RefreshData()));
        public static readonly DependencyProperty SelectedItemProperty = DependencyProperty.Register(
            "SelectedItem", typeof(object), typeof(GridControl), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
                (d, e) => ((GridControl)d).OnSelectedItemChanged(e.OldValue, e.NewValue)));
        public static readonly DependencyProperty CurrentItemProperty = DependencyProperty.Register(
            "CurrentItem", typeof(object), typeof(GridControl), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
                (d, e) => ((GridControl)d).OnCurrentItemChanged(e.NewValue)));
        public static readonly DependencyProperty ViewProperty = DependencyProperty.Register(
            "View", typeof(DataViewBase), typeof(GridControl), new PropertyMetadata(null, (d, e) => ((GridControl)d).OnViewChanged((DataViewBase)e.OldValue, (DataViewBase)e.NewValue)));

        private readonly GridColumnCollection columns = new GridColumnCollection();
        private readonly List<object> rows = new List<object>();
        private bool syncing;

        public GridControl()
        {
            columns.CollectionChanged += (s, e) => UpdateVisibleIndexes();
            View = new TableView();
        }

        public object ItemsSource
        {
            get { return GetValue(ItemsSourceProperty); }
            set { SetValue(ItemsSourceProperty, value); }
        }

        public object SelectedItem
        {
            get { return GetValue(SelectedItemProperty); }
            set { SetValue(SelectedItemProperty, value); }
        }

        public object CurrentItem
        {
            get { return GetValue(CurrentItemProperty); }
            set { SetValue(CurrentItemProperty, value); }
        }

        public DataViewBase View
        {
            get { return (DataViewBase)GetValue(ViewProperty); }
            set { SetValue(ViewProperty, value); }
        }

        public GridColumnCollection Columns { get { return columns; } }

        /// <summary>The rows selected in the view.</summary>
        public IList SelectedItems { get; } = new ObservableCollection<object>();

        public AutoGenerateColumnsMode AutoGenerateColumns { get; set; } = AutoGenerateColumnsMode.AddNew;

        public int GroupCount { get; set; }

        /// <summary>The value of the focused cell, as last given.</summary>
        public object CurrentCellValue { get; set; }

        internal int RowCount { get { return rows.Count; } }

        /// <summary>
        /// The stub never raises CustomUnboundColumnData, CustomGroupDisplayText or
        /// CustomColumnDisplayText, so unbound columns get no values and display text is never
        /// customized; DevExpress raises them while it loads and shows cells. Only
        /// SelectedItemChanged is raised here.
        /// </summary>
        public event GridColumnDataEventHandler CustomUnboundColumnData;
        public event CustomGroupDisplayTextEventHandler CustomGroupDisplayText;
        public event CustomColumnDisplayTextEventHandler CustomColumnDisplayText;
        public event SelectedItemChangedEventHandler SelectedItemChanged;

        /// <summary>Reads the rows of ItemsSource again (a DataTable gives its rows' views).</summary>
        public void RefreshData()
        {
            rows.Clear();
            object source = ItemsSource;
            if (source is System.ComponentModel.IListSource listSource)
                source = listSource.GetList();
            if (source is IEnumerable enumerable && !(source is string))
                rows.AddRange(enumerable.Cast<object>());
            if (View != null && View.FocusedRowHandle >= rows.Count)
                View.FocusedRowHandle = rows.Count - 1;
        }

        /// <summary>
        /// RefreshRow and the group expand and collapse methods below have empty bodies in this
        /// stub, and IsGroupRowExpanded is fixed at true, whereas DevExpress redraws the row,
        /// changes the expansion state and reports it.
        /// </summary>
        public void RefreshRow(int rowHandle)
        {
        }

        public void ExpandAllGroups()
        {
        }

        public void ExpandGroupRow(int rowHandle)
        {
        }

        public void CollapseGroupRow(int rowHandle)
        {
        }

        public bool IsGroupRowExpanded(int rowHandle)
        {
            return true;
        }

        public bool IsGroupRowHandle(int rowHandle)
        {
            return rowHandle < 0 && rowHandle != InvalidRowHandle;
        }

        public int GetDataRowHandleByGroupRowHandle(int rowHandle)
        {
            return IsGroupRowHandle(rowHandle) ? InvalidRowHandle : rowHandle;
        }

        /// <summary>Records the grouping column; the stand-in keeps the rows flat.</summary>
        public void GroupBy(GridColumn column, bool keepOther)
        {
            // GroupBy only sets the column's GroupIndex and GroupCount here; the rows stay flat
            // with no negative group row handles, while DevExpress regroups the data into group
            // rows.
            if (column != null)
                column.GroupIndex = keepOther ? GroupCount : 0;
            GroupCount = keepOther ? GroupCount + 1 : 1;
        }

        internal void OnFocusedRowHandleChanged(int rowHandle)
        {
            if (syncing)
                return;
            CurrentItem = rowHandle >= 0 && rowHandle < rows.Count ? rows[rowHandle] : null;
        }

        private void OnCurrentItemChanged(object item)
        {
            syncing = true;
            try
            {
                if (View != null)
                    View.FocusedRowHandle = item == null ? InvalidRowHandle : rows.IndexOf(item) < 0 ? InvalidRowHandle : rows.IndexOf(item);
                SelectedItem = item;
            }
            finally
            {
                syncing = false;
            }
        }

        private void OnSelectedItemChanged(object oldItem, object newItem)
        {
            if (!syncing)
                CurrentItem = newItem;
            SelectedItemChanged?.Invoke(this, new SelectedItemChangedEventArgs(oldItem, newItem));
        }

        private void OnViewChanged(DataViewBase oldView, DataViewBase newView)
        {
            if (oldView != null)
                oldView.Grid = null;
            if (newView != null)
                newView.Grid = this;
        }

        private void UpdateVisibleIndexes()
        {
            for (int i = 0; i < columns.Count; i++)
                columns[i].VisibleIndex = i;
        }
    }
}
