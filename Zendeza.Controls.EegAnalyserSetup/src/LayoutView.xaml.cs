/*
 * Edits the analyser protocols (layouts) bound in through ProtocolList, using the trend, user
 * index and alarm lists to fill the cells. Selecting a layout in listLayouts fills the properties
 * and cells grids, and IsEditable decides whether they can be edited. Selecting a cell runs
 * ShowCellTrends, which lists the cell's trends and indexes and the candidates that may still be
 * added. The commands change the bound lists in place, refresh the affected ItemsControl by hand
 * and set HasChangedLayoutView, which two-way binding hands back. Column widths are star fractions
 * that round-trip between SetColumns and the splitter handler.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Resources;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using DevExpress.Mvvm;
using DevExpress.Xpf.Core;
using Zendeza.Domain.Entities;
using Zendeza.Domain.Types;
using Zendeza.Framework.Utility;
using Zendeza.Infrastructure.EegCommon.Analyser;

namespace Zendeza.Controls.EegAnalyserSetup
{
    /// <summary>
    /// Protocol (layout) editor of the analyser setup: the layouts with their general properties, the cells of the
    /// selected layout and the trends or user indexes of the selected cell. Archived layouts are shown, not edited.
    /// </summary>
    public partial class LayoutView : UserControl
    {
        /// <summary>
        /// Width of each of the two grid splitters; both are subtracted from the grid width before
        /// the column fractions are computed.
        /// </summary>
        private const double splitterSize = 5.0;
        /// <summary>
        /// Upper bound on the cells of one layout, enforced only by the CanExecute of
        /// CommandAddCell.
        /// </summary>
        private const int maxCells = 20;
        private readonly ResourceManager resMgr = ResourceHelper.GetResourceManagerFromAssembly(Assembly.GetExecutingAssembly());

        public static readonly DependencyProperty ProtocolListProperty = DependencyProperty.Register("ProtocolList", typeof(List<AnalyserProtocol>), typeof(LayoutView),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));
        public static readonly DependencyProperty TrendListProperty = DependencyProperty.Register("TrendList", typeof(List<AnalyserTrendDefinition>), typeof(LayoutView));
        public static readonly DependencyProperty UserIndexListProperty = DependencyProperty.Register("UserIndexList", typeof(List<AnalyserIndexDefinition>), typeof(LayoutView));
        public static readonly DependencyProperty AlarmListProperty = DependencyProperty.Register("AlarmList", typeof(List<AnalyserAlarmDefinition>), typeof(LayoutView));
        public static readonly DependencyProperty SelectedAnalyserProtocolIDProperty = DependencyProperty.Register("SelectedAnalyserProtocolID", typeof(Guid), typeof(LayoutView),
            new FrameworkPropertyMetadata(Guid.Empty, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));
        public static readonly DependencyProperty HasChangedLayoutViewProperty = DependencyProperty.Register("HasChangedLayoutView", typeof(bool), typeof(LayoutView),
            new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));
        /// <summary>
        /// The three width properties are star weights, not pixels: the defaults 1 : 3 : 1.5 split
        /// the grid into about 18%, 55% and 27%. A change to any of them reapplies all three
        /// through SetColumns.
        /// </summary>
        public static readonly DependencyProperty LayoutsColumnWidthProperty = DependencyProperty.Register("LayoutsColumnWidth", typeof(double), typeof(LayoutView),
            new FrameworkPropertyMetadata(1D, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, (d, e) => ((LayoutView)d).SetColumns()));
        public static readonly DependencyProperty CellsColumnWidthProperty = DependencyProperty.Register("CellsColumnWidth", typeof(double), typeof(LayoutView),
            new FrameworkPropertyMetadata(3D, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, (d, e) => ((LayoutView)d).SetColumns()));
        public static readonly DependencyProperty CellLayoutsColumnWidthProperty = DependencyProperty.Register("CellLayoutsColumnWidth", typeof(double), typeof(LayoutView),
            new FrameworkPropertyMetadata(1.5, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, (d, e) => ((LayoutView)d).SetColumns()));

        public LayoutView()
        {
            InitializeComponent();
            comboPageLength.ItemsSource = Globals.PageLengthList;
            columnAlarmThresholdType.ItemsSource = Enum.GetValues(typeof(AnalyserAlarmThresholdType));
            // Only protocols whose ArchivedStatusType is External count against
            // MAX_PROTOCOLS_SETUP, so archived layouts in the list do not block adding; a null
            // ProtocolList disables the command.
            CommandAddLayout = new DelegateCommand(AddLayout, () => ProtocolList != null && ProtocolList.Count(p => p.ArchivedStatusType == ArchivedStatusType.External) < MaxElementDefinitions.MAX_PROTOCOLS_SETUP);
            // Copying needs an editable selection and the same free slot that adding needs.
            CommandCopyLayout = new DelegateCommand(CopyLayout, () => IsEditable && CommandAddLayout.CanExecute(null));
            CommandRemoveLayout = new DelegateCommand(RemoveLayout, () => IsEditable);
            // At maxCells cells the command is disabled; SelectedProtocol is only dereferenced
            // after IsEditable has proved it non-null.
            CommandAddCell = new DelegateCommand(AddCell, () => IsEditable && SelectedProtocol.CellDefinitions.Count < maxCells);
            CommandRemoveCell = new DelegateCommand(RemoveCell, () => IsEditable && SelectedCell != null);
            // Adding needs a candidate picked in comboTrends; removing needs an entry picked in
            // listCellTrends.
            CommandAddTrend = new DelegateCommand(AddTrend, () => IsEditable && SelectedCell != null && comboTrends.SelectedItem != null);
            CommandRemoveTrend = new DelegateCommand(RemoveTrend, () => IsEditable && SelectedCell != null && listCellTrends.SelectedItem != null);
        }

        public List<AnalyserProtocol> ProtocolList { get => (List<AnalyserProtocol>)GetValue(ProtocolListProperty); set => SetValue(ProtocolListProperty, value); }
        public List<AnalyserTrendDefinition> TrendList { get => (List<AnalyserTrendDefinition>)GetValue(TrendListProperty); set => SetValue(TrendListProperty, value); }
        public List<AnalyserIndexDefinition> UserIndexList { get => (List<AnalyserIndexDefinition>)GetValue(UserIndexListProperty); set => SetValue(UserIndexListProperty, value); }
        public List<AnalyserAlarmDefinition> AlarmList { get => (List<AnalyserAlarmDefinition>)GetValue(AlarmListProperty); set => SetValue(AlarmListProperty, value); }
        public Guid SelectedAnalyserProtocolID { get => (Guid)GetValue(SelectedAnalyserProtocolIDProperty); set => SetValue(SelectedAnalyserProtocolIDProperty, value); }
        public bool HasChangedLayoutView { get => (bool)GetValue(HasChangedLayoutViewProperty); set => SetValue(HasChangedLayoutViewProperty, value); }
        public double LayoutsColumnWidth { get => (double)GetValue(LayoutsColumnWidthProperty); set => SetValue(LayoutsColumnWidthProperty, value); }
        public double CellsColumnWidth { get => (double)GetValue(CellsColumnWidthProperty); set => SetValue(CellsColumnWidthProperty, value); }
        public double CellLayoutsColumnWidth { get => (double)GetValue(CellLayoutsColumnWidthProperty); set => SetValue(CellLayoutsColumnWidthProperty, value); }

        public DelegateCommand CommandAddLayout { get; }
        public DelegateCommand CommandCopyLayout { get; }
        public DelegateCommand CommandRemoveLayout { get; }
        public DelegateCommand CommandAddCell { get; }
        public DelegateCommand CommandRemoveCell { get; }
        public DelegateCommand CommandAddTrend { get; }
        public DelegateCommand CommandRemoveTrend { get; }

        private AnalyserProtocol SelectedProtocol => listLayouts.SelectedItem as AnalyserProtocol;
        private AnalyserCellDefinition SelectedCell => gridCells.SelectedItem as AnalyserCellDefinition;
        /// <summary>
        /// A layout is editable only when one is selected and its ArchivedStatusType is External;
        /// every edit command and the enabled state of the properties grid go through this check.
        /// </summary>
        private bool IsEditable => SelectedProtocol != null && SelectedProtocol.ArchivedStatusType == ArchivedStatusType.External;

        private void layoutViewUserControl_Loaded(object sender, RoutedEventArgs e)
        {
            SetColumns();
            // AlarmList is read only here, so the alarm column shows the list present at load
            // time.
            columnAlarm.ItemsSource = AlarmList;
            // Restores the selection from SelectedAnalyserProtocolID. An unknown ID falls back to
            // the first layout, and a null or empty list leaves nothing selected.
            listLayouts.SelectedItem = ProtocolList?.FirstOrDefault(p => p.ID == SelectedAnalyserProtocolID) ?? ProtocolList?.FirstOrDefault();
        }

        private void SetColumns()
        {
            columnLayouts.Width = new GridLength(LayoutsColumnWidth, GridUnitType.Star);
            columnCells.Width = new GridLength(CellsColumnWidth, GridUnitType.Star);
            columnCellLayouts.Width = new GridLength(CellLayoutsColumnWidth, GridUnitType.Star);
        }

        private void GridSplitter_DragCompleted(object sender, DragCompletedEventArgs e)
        {
            // Computes fractions of the usable width. With mainGrid 1010 px wide the usable width
            // is 1000, so columns of 200, 550 and 250 px give 0.2, 0.55 and 0.25. Writing them
            // back triggers SetColumns, which keeps the same proportions as star weights, and
            // two-way binding passes them to the host.
            var width = mainGrid.ActualWidth - 2 * splitterSize;
            LayoutsColumnWidth = columnLayouts.ActualWidth / width;
            CellsColumnWidth = columnCells.ActualWidth / width;
            CellLayoutsColumnWidth = columnCellLayouts.ActualWidth / width;
        }

        private void listLayouts_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // When the selection becomes null, the previous ID is kept rather than cleared.
            if (SelectedProtocol != null)
                SelectedAnalyserProtocolID = SelectedProtocol.ID;
            // Archived layouts stay visible, but their properties and cells are locked.
            gridLayoutProperties.IsEnabled = IsEditable;
            gridCells.IsReadOnly = !IsEditable;
            ShowCellTrends();
        }

        private void gridCells_SelectionChanged(object sender, SelectionChangedEventArgs e) => ShowCellTrends();

        private void gridCells_CellEditEnding(object sender, DataGridCellEditEndingEventArgs e)
        {
            // Only committed edits count as changes; a cancelled edit leaves the flag as it was.
            if (e.EditAction == DataGridEditAction.Commit)
                HasChangedLayoutView = true;
        }

        private void Edit_SourceUpdated(object sender, DataTransferEventArgs e)
        {
            // Raised by bindings that notify on source update; the layout list is redrawn so any
            // edited values it shows are current.
            HasChangedLayoutView = true;
            listLayouts.Items.Refresh();
        }

        /// <summary>The trends (or user indexes) of the selected cell, and those that may still be added to it.</summary>
        private void ShowCellTrends()
        {
            var cell = SelectedCell;
            if (cell == null)
            {
                listCellTrends.ItemsSource = comboTrends.ItemsSource = null;
                return;
            }

            // Each stored ID is looked up in TrendList. IDs without a matching definition are
            // dropped, a null TrendList yields nothing, and a null ID list counts as empty. The
            // list shows the cell's trends in stored order, followed by its user indexes.
            var trends = (cell.TrendDefinitionIDs ?? new List<Guid>()).Select(id => TrendList?.FirstOrDefault(t => t.ID == id)).Where(t => t != null).Cast<object>();
            var indexes = (cell.IndexDefinitionIDs ?? new List<Guid>()).Select(id => UserIndexList?.FirstOrDefault(i => i.ID == id)).Where(i => i != null).Cast<object>();
            listCellTrends.ItemsSource = trends.Concat(indexes).ToList();

            // A DSA or CFM cell shows one trend; a trend cell more trends of other kinds; a user index cell user indexes.
            IEnumerable<object> candidates;
            // Example: a Trends cell holding trend A offers every trend except A and the Psd and
            // Cfm kinds. An Undefined cell offers all trends and user indexes, and any other cell
            // type offers nothing.
            switch (cell.CellType)
            {
                case AnalyserCellType.Undefined:
                    candidates = (TrendList ?? new List<AnalyserTrendDefinition>()).Cast<object>().Concat(UserIndexList ?? new List<AnalyserIndexDefinition>());
                    break;
                case AnalyserCellType.Trends:
                    candidates = (TrendList ?? new List<AnalyserTrendDefinition>()).Where(t => t.TrendType != AnalyserTrendType.Psd && t.TrendType != AnalyserTrendType.Cfm && !cell.TrendDefinitionIDs.Contains(t.ID));
                    break;
                case AnalyserCellType.UserIndex:
                    candidates = (UserIndexList ?? new List<AnalyserIndexDefinition>()).Where(i => !cell.IndexDefinitionIDs.Contains(i.ID));
                    break;
                default:
                    candidates = new List<object>();
                    break;
            }

            // Only definitions whose ArchivedStatusType is External are offered, whichever kind
            // they are.
            comboTrends.ItemsSource = candidates.Where(c => !(c is AnalyserTrendDefinition t) || t.ArchivedStatusType == ArchivedStatusType.External)
                .Where(c => !(c is AnalyserIndexDefinition i) || i.ArchivedStatusType == ArchivedStatusType.External).ToList();
        }

        private void AddLayout()
        {
            // OrderNumber goes one past the highest in use, or 0 for an empty list: orders 0, 1
            // and 4 give 5. ProtocolList is non-null here because CommandAddLayout's CanExecute
            // requires it.
            var protocol = new AnalyserProtocol
            {
                ID = Guid.NewGuid(),
                Name = resMgr.GetString("StrNewLayout"),
                GrandEpochPeriod = TimeSpan.FromSeconds(1),
                PageLength = Globals.PageLengthList.First(),
                OrderNumber = ProtocolList.Count == 0 ? 0 : ProtocolList.Max(p => p.OrderNumber) + 1
            };
            ShowNewLayout(protocol);
        }

        private void CopyLayout()
        {
            // The copy gets a new ID, a suffixed name and the next free OrderNumber, so it sorts
            // after every existing layout.
            var protocol = SelectedProtocol.Clone();
            protocol.ID = Guid.NewGuid();
            protocol.Name = SelectedProtocol.Name + " " + resMgr.GetString("StrCopy");
            protocol.OrderNumber = ProtocolList.Max(p => p.OrderNumber) + 1;
            // Like the protocol, each cell definition of the copy is given a new ID.
            protocol.CellDefinitions.ForEach(c => c.ID = Guid.NewGuid());
            ShowNewLayout(protocol);
        }

        private void ShowNewLayout(AnalyserProtocol protocol)
        {
            // ProtocolList is a plain List without change notification, so the ItemsControl is
            // refreshed by hand. Selecting the new item runs listLayouts_SelectionChanged, which
            // publishes its ID and unlocks the editors.
            ProtocolList.Add(protocol);
            listLayouts.Items.Refresh();
            listLayouts.SelectedItem = protocol;
            HasChangedLayoutView = true;
        }

        private void RemoveLayout()
        {
            // Nothing changes unless the user answers Yes.
            if (DXMessageBox.Show(resMgr.GetString("StrWantToRemoveLayout"), "", MessageBoxButton.YesNo, MessageBoxImage.Warning) != MessageBoxResult.Yes)
                return;
            ProtocolList.Remove(SelectedProtocol);
            listLayouts.Items.Refresh();
            // Selects the first remaining layout, or none when the list is empty, which locks the
            // editors again.
            listLayouts.SelectedItem = ProtocolList.FirstOrDefault();
            HasChangedLayoutView = true;
        }

        private void AddCell()
        {
            var cells = SelectedProtocol.CellDefinitions;
            // Row goes one past the highest row, starting at 1: rows 1, 2 and 5 give 6. The ID and
            // definition lists start empty, so AddTrend can append to the ID lists directly.
            var cell = new AnalyserCellDefinition
            {
                ID = Guid.NewGuid(),
                Description = resMgr.GetString("StrNewCell"),
                Row = cells.Count == 0 ? 1 : cells.Max(c => c.Row) + 1,
                TrendDefinitionIDs = new List<Guid>(),
                TrendDefinitions = new List<AnalyserTrendDefinition>(),
                IndexDefinitionIDs = new List<Guid>(),
                IndexDefinitions = new List<AnalyserIndexDefinition>()
            };
            cells.Add(cell);
            // The cells are a plain List as well, so the grid is refreshed by hand before the new
            // cell is selected for editing.
            gridCells.Items.Refresh();
            gridCells.SelectedItem = cell;
            HasChangedLayoutView = true;
        }

        private void RemoveCell()
        {
            // Nothing changes unless the user answers Yes.
            if (DXMessageBox.Show(resMgr.GetString("StrWantToRemoveCell"), "", MessageBoxButton.YesNo, MessageBoxImage.Warning) != MessageBoxResult.Yes)
                return;
            SelectedProtocol.CellDefinitions.Remove(SelectedCell);
            gridCells.Items.Refresh();
            HasChangedLayoutView = true;
        }

        private void AddTrend()
        {
            var cell = SelectedCell;
            if (comboTrends.SelectedItem is AnalyserTrendDefinition trend)
            {
                // Both the ID list, which ShowCellTrends reads, and the definition object list are
                // extended; the object list is created first if it is missing.
                cell.TrendDefinitionIDs.Add(trend.ID);
                (cell.TrendDefinitions ?? (cell.TrendDefinitions = new List<AnalyserTrendDefinition>())).Add(trend);
            }
            else if (comboTrends.SelectedItem is AnalyserIndexDefinition index)
            {
                cell.IndexDefinitionIDs.Add(index.ID);
                (cell.IndexDefinitions ?? (cell.IndexDefinitions = new List<AnalyserIndexDefinition>())).Add(index);
            }

            // Runs after the lists change and before ShowCellTrends, which chooses the candidates
            // from cell.CellType.
            cell.SetCellType();
            gridCells.Items.Refresh();
            ShowCellTrends();
            HasChangedLayoutView = true;
        }

        private void RemoveTrend()
        {
            var cell = SelectedCell;
            if (listCellTrends.SelectedItem is AnalyserTrendDefinition trend)
            {
                // List.Remove drops only the first matching ID, while RemoveAll on the object list
                // drops every match and skips null entries.
                cell.TrendDefinitionIDs.Remove(trend.ID);
                cell.TrendDefinitions?.RemoveAll(t => t?.ID == trend.ID);
            }
            else if (listCellTrends.SelectedItem is AnalyserIndexDefinition index)
            {
                cell.IndexDefinitionIDs.Remove(index.ID);
                cell.IndexDefinitions?.RemoveAll(i => i?.ID == index.ID);
            }

            // Uses the same order as AddTrend, so the candidate list follows the updated CellType.
            cell.SetCellType();
            gridCells.Items.Refresh();
            ShowCellTrends();
            HasChangedLayoutView = true;
        }
    }
}
