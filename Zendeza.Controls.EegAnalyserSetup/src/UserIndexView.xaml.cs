/*
 * Code-behind for a DevExpress grid that edits the analyser index definitions held in
 * UserIndexList. Each definition refers to four trends (A to D), carries two operators
 * (OperatorNum and OperatorDenum) and a K value. Commands add a new External index, remove a
 * selected index that no protocol cell refers to, and open the focused row's menu. That menu loads
 * the row's four trends into the trendA to trendD editors. Grid and editor events write each edit
 * straight into the selected definition and set HasChangedUserIndexView; Archived definitions
 * can't be edited or removed. TrendList, ProtocolList and UserIndexList must be assigned before
 * the control loads or a command is queried, because those paths dereference them directly.
 */
using Common.Logging;
using DevExpress.Mvvm;
using DevExpress.Mvvm.UI;
using DevExpress.Xpf.Bars;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Grid;
using Zendeza.Domain.Entities;
using Zendeza.Domain.Types;
using Zendeza.Framework.Utility;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Resources;
using System.Windows;
using System.Windows.Controls.Primitives;

namespace Zendeza.Controls.EegAnalyserSetup
{

    public partial class UserIndexView
    {

        #region Dependency properties
        /// <summary>
        /// Every editing path in this class sets the flag to true. Nothing here clears it;
        /// ShowGridMenu only puts back the value it had before loading the trend editors.
        /// </summary>
        public static readonly DependencyProperty HasChangedUserIndexViewProperty =
            DependencyProperty.Register("HasChangedUserIndexView", typeof(bool), typeof(UserIndexView), new PropertyMetadata(false));

        /// <summary>
        /// Read only when deciding whether an index may be removed, by collecting the index IDs
        /// that every protocol's cells refer to.
        /// </summary>
        public static readonly DependencyProperty ProtocolListProperty =
            DependencyProperty.Register("ProtocolList", typeof(List<AnalyserProtocol>), typeof(UserIndexView), new FrameworkPropertyMetadata((PropertyChangedCallback)null));

        /// <summary>
        /// Source for every trend lookup: the candidates for a new index, the filtered lists, and
        /// the values loaded into the trend editors.
        /// </summary>
        public static readonly DependencyProperty TrendListProperty =
            DependencyProperty.Register("TrendList", typeof(List<AnalyserTrendDefinition>), typeof(UserIndexView), new FrameworkPropertyMetadata((PropertyChangedCallback)null));

        /// <summary>
        /// Bound to the grid as ItemsSource and changed in place by add, remove and edit, so
        /// whoever supplied the list sees the changes.
        /// </summary>
        public static readonly DependencyProperty UserIndexListProperty =
            DependencyProperty.Register("UserIndexList", typeof(List<AnalyserIndexDefinition>), typeof(UserIndexView), new FrameworkPropertyMetadata((PropertyChangedCallback)null));
        #endregion

        #region Properties
        public bool HasChangedUserIndexView
        {
            get { return (bool)GetValue(HasChangedUserIndexViewProperty); }
            set { SetValue(HasChangedUserIndexViewProperty, value); }
        }

        public List<AnalyserProtocol> ProtocolList
        {
            get { return (List<AnalyserProtocol>)GetValue(ProtocolListProperty); }
            set { SetValue(ProtocolListProperty, value); }
        }

        public List<AnalyserTrendDefinition> TrendList
        {
            get { return (List<AnalyserTrendDefinition>)GetValue(TrendListProperty); }
            set { SetValue(TrendListProperty, value); }
        }

        /// <summary>
        /// Built anew on each read from the selected grid row. An Archived index gets the Archived
        /// trends and an External index gets the External trends, in both cases leaving out trends
        /// whose TrendType is Default or External. No selection or any other status gives an empty
        /// list. Assigned values are ignored.
        /// </summary>
        public List<AnalyserTrendDefinition> ArchivedOrExternalTrendList
        {
            get
            {
                AnalyserIndexDefinition userIndexDefinition = gridUserIndex.SelectedItem as AnalyserIndexDefinition;
                if (userIndexDefinition == null) return new List<AnalyserTrendDefinition>();
                switch (userIndexDefinition.ArchivedStatusType)
                {
                    case ArchivedStatusType.Archived:
                        return TrendList.FindAll(t => t.ArchivedStatusType == ArchivedStatusType.Archived
                            && t.TrendType != AnalyserTrendType.Default
                            && t.TrendType != AnalyserTrendType.External);
                    case ArchivedStatusType.External:
                        return TrendList.FindAll(t => t.ArchivedStatusType == ArchivedStatusType.External
                            && t.TrendType != AnalyserTrendType.Default
                            && t.TrendType != AnalyserTrendType.External);
                    default:
                        return new List<AnalyserTrendDefinition>();
                }
            }
            set { }
        }

        public List<AnalyserIndexDefinition> UserIndexList
        {
            get { return (List<AnalyserIndexDefinition>)GetValue(UserIndexListProperty); }
            set { SetValue(UserIndexListProperty, value); }
        }

        /// <summary>
        /// Assigned on load and after a removal, so it matches the row the grid selects at those
        /// points.
        /// </summary>
        public object SelectedIndexItem { get; set; }


        #endregion

        #region Commands

        /// <summary>
        /// Created on first access and cached, so bindings always get the same command instance.
        /// </summary>
        private DelegateCommand commandCreateNewIndexDefinition;

        public DelegateCommand CommandCreateNewIndexDefinition
        {
            get
            {
                if (commandCreateNewIndexDefinition == null)
                {
                    commandCreateNewIndexDefinition = new DelegateCommand(ExecuteCreateNewIndexDefinition, CanExecuteCreateNewIndexDefinition);
                }
                return commandCreateNewIndexDefinition;
            }
        }

        /// <summary>
        /// Creation is allowed only outside the designer, while fewer than 20 External indexes
        /// exist, and when at least one External trend whose type is neither Default nor External
        /// can be picked. For example, with 20 External indexes the command is disabled even if
        /// trends are available.
        /// </summary>
        private bool CanExecuteCreateNewIndexDefinition()
        {
            if (DesignerProperties.GetIsInDesignMode(new DependencyObject())) return false;
            if (UserIndexList.FindAll(i => i.ArchivedStatusType == ArchivedStatusType.External).Count >= 20) return false;
            if (TrendList.FindAll(t => t.ArchivedStatusType == ArchivedStatusType.External
                                          && t.TrendType != AnalyserTrendType.Default
                                          && t.TrendType != AnalyserTrendType.External).Count < 1) return false;
            return true;
        }

        /// <summary>
        /// The new index is External, uses K 0.5, Addition and Subtraction as its operators, and
        /// points all four trend slots at the first qualifying External trend. That trend exists
        /// because CanExecuteCreateNewIndexDefinition demanded one.
        /// </summary>
        private void ExecuteCreateNewIndexDefinition()
        {
            log.Info("Create new user index");
            log.Debug("Create new user index starting");
            AnalyserIndexDefinition defaultIndexDefinition = new AnalyserIndexDefinition
            {
                ID = Guid.NewGuid(),
                Name = resMgr.GetString("StrNewIndex"),
                Description = resMgr.GetString("StrNewIndex"),
                ArchivedStatusType = ArchivedStatusType.External,
                K = 0.5m,
                OperatorNum = AnalyserIndexOperatorType.Addition,
                OperatorDenum = AnalyserIndexOperatorType.Subtraction,
                TrendAId = TrendList.FindAll(t => t.ArchivedStatusType == ArchivedStatusType.External
                                                  && t.TrendType != AnalyserTrendType.Default
                                                  && t.TrendType != AnalyserTrendType.External).ElementAt(0).ID,
                TrendBId = TrendList.FindAll(t => t.ArchivedStatusType == ArchivedStatusType.External
                                                  && t.TrendType != AnalyserTrendType.Default
                                                  && t.TrendType != AnalyserTrendType.External).ElementAt(0).ID,
                TrendCId = TrendList.FindAll(t => t.ArchivedStatusType == ArchivedStatusType.External
                                                  && t.TrendType != AnalyserTrendType.Default
                                                  && t.TrendType != AnalyserTrendType.External).ElementAt(0).ID,
                TrendDId = TrendList.FindAll(t => t.ArchivedStatusType == ArchivedStatusType.External
                                                  && t.TrendType != AnalyserTrendType.Default
                                                  && t.TrendType != AnalyserTrendType.External).ElementAt(0).ID
            };

            // The shared list is changed in place, so the grid is re-pointed at it and refreshed
            // before the new last row is focused and selected.
            UserIndexList.Add(defaultIndexDefinition);
            gridUserIndex.ItemsSource = UserIndexList;
            gridUserIndex.RefreshData();
            tableViewUserIndexes.MoveLastRow();
            gridUserIndex.SelectedItem = UserIndexList.Last();
            HasChangedUserIndexView = true;
            log.Debug("Create new user index ended");
        }

        private DelegateCommand commandRemoveUserIndexDefinition;

        public DelegateCommand CommandRemoveUserIndexDefinition
        {
            get
            {
                if (commandRemoveUserIndexDefinition == null)
                {
                    commandRemoveUserIndexDefinition = new DelegateCommand(ExecuteRemoveIndexDefinition, CanExecuteRemoveIndexDefinition);
                }
                return commandRemoveUserIndexDefinition;
            }
        }

        /// <summary>
        /// Asks the user first. On Yes it removes the selected definition by ID and then selects
        /// the row just before it.
        /// </summary>
        private void ExecuteRemoveIndexDefinition()
        {
            if (DXMessageBox.Show(
                resMgr.GetString("StrWantToRemoveIndex"),
                "", MessageBoxButton.YesNo, MessageBoxImage.Warning) == MessageBoxResult.Yes)
            {
                log.InfoFormat("Removing Index {0} ", ((AnalyserIndexDefinition)gridUserIndex.SelectedItem).Description);
                log.Debug("Removing index starting");
                // The position is taken before removal so the row that preceded the removed one
                // can be selected afterwards.
                int index = UserIndexList.IndexOf((AnalyserIndexDefinition)gridUserIndex.SelectedItem);
                UserIndexList.Remove(UserIndexList.Find(u => u.ID == ((AnalyserIndexDefinition)gridUserIndex.SelectedItem).ID));
                gridUserIndex.ItemsSource = UserIndexList;
                gridUserIndex.RefreshData();
                gridUserIndex.ExpandAllGroups();
                // If three rows exist and the one at position 2 is removed, the row at position 1
                // is selected. If the row at position 0 is removed, index - 1 is -1 and the
                // indexer throws, so the catch selects the new first row, or nothing if the list
                // is now empty.
                try
                {
                    SelectedIndexItem = UserIndexList[index - 1];
                    gridUserIndex.SelectedItem = SelectedIndexItem;
                }
                catch
                {
                    if (UserIndexList.Count > 0)
                    {
                        SelectedIndexItem = UserIndexList.First();
                        gridUserIndex.SelectedItem = SelectedIndexItem;
                    }
                }
                HasChangedUserIndexView = true;
                log.Debug("Removing index ended");
            }
        }

        /// <summary>
        /// Removal needs a selected, non-Archived definition whose ID appears in no cell of any
        /// protocol in ProtocolList. For example, an External index listed in one cell's
        /// IndexDefinitionIDs can't be removed.
        /// </summary>
        private bool CanExecuteRemoveIndexDefinition()
        {
            if (DesignerProperties.GetIsInDesignMode(new DependencyObject())) return false;
            AnalyserIndexDefinition currentIndex = gridUserIndex.SelectedItem as AnalyserIndexDefinition;
            if (currentIndex == null) return false;
            if (currentIndex.ArchivedStatusType == ArchivedStatusType.Archived) return false;
            List<Guid> allGridIndexIds = new List<Guid>();
            foreach (var protocol in ProtocolList)
            {
                foreach (var cell in protocol.CellDefinitions)
                {
                    foreach (var index in cell.IndexDefinitionIDs)
                    {
                        allGridIndexIds.Add(index);
                    }
                }
            }
            if (currentIndex.ArchivedStatusType != ArchivedStatusType.Archived && allGridIndexIds.FindAll(t => t == currentIndex.ID).Count == 0)
            {
                return true;
            }
            return false;
        }

        private DelegateCommand commandEditIndexDefinition;

        public DelegateCommand CommandEditIndexDefinition
        {
            get
            {
                if (commandEditIndexDefinition == null)
                {
                    commandEditIndexDefinition = new DelegateCommand(ExecuteEditIndexDefinition, CanExecuteEditIndexDefinition);
                }
                return commandEditIndexDefinition;
            }
        }

        /// <summary>
        /// The edit command only needs a selected row. Archived rows still open the menu, but
        /// ShowGridMenu disables their trend editors.
        /// </summary>
        private bool CanExecuteEditIndexDefinition()
        {
            if ((AnalyserIndexDefinition)gridUserIndex.SelectedItem == null) return false;
            return true;
        }

        private void ExecuteEditIndexDefinition()
        {
            // show the context menu for the focused row to change the trends
            log.Debug("Index details showing");
            // The row element exists only for a realized row. If either the row or its
            // RowIndicator is missing, the method returns without showing anything.
            var row_conStack = gridUserIndex.View.GetRowElementByRowHandle(gridUserIndex.View.FocusedRowHandle);
            if (row_conStack == null)
                return;
            var rowIndicator = LayoutTreeHelper.GetVisualChildren(row_conStack).OfType<RowIndicator>().FirstOrDefault();
            if (rowIndicator == null)
                return;
            // The menu is shown from the row indicator, and ShowGridMenu places menus opened on a
            // RowIndicator to its right.
            ContextMenuManager.ShowElementContextMenu(rowIndicator);
            log.Debug("Trend details shown");
        }
        #endregion

        #region Constructor
        /// <summary>
        /// Localized strings come from the executing assembly's resources. They supply the default
        /// name and description, the operator texts, the unbound column field names and the
        /// validation messages.
        /// </summary>
        readonly ResourceManager resMgr = ResourceHelper.GetResourceManagerFromAssembly(Assembly.GetExecutingAssembly());
        private static readonly ILog log = LogManager.GetLogger("filelogger");

        public UserIndexView()
        {
            InitializeComponent();
        }

        #endregion

        #region Events

        /// <summary>
        /// Skipped in the designer. At run time it binds the grid to UserIndexList and selects the
        /// first definition, so the commands have a row to act on.
        /// </summary>
        private void userIndexViewUserControl_Loaded(object sender, RoutedEventArgs e)
        {
            if (DesignerProperties.GetIsInDesignMode(new DependencyObject())) return;
            gridUserIndex.ItemsSource = UserIndexList;
            gridUserIndex.ExpandAllGroups();
            if (UserIndexList.Count > 0)
            {
                gridUserIndex.SelectedItem = UserIndexList.First();
                SelectedIndexItem = UserIndexList.First();
            }
        }

        /// <summary>
        /// Fills the unbound operator columns with localized text. The row index is checked against
        /// UserIndexList first, because the grid can ask for rows outside the list's range.
        /// </summary>
        private void gridUserIndex_CustomUnboundColumnData(object sender, GridColumnDataEventArgs e)
        {
            if (e.ListSourceRowIndex < 0 || e.ListSourceRowIndex >= UserIndexList.Count) return;
            if (UserIndexList[e.ListSourceRowIndex] == null) return;
            if (e.IsGetData)
            {
                // Columns are recognized by comparing their FieldName with a resource string, so
                // the column's FieldName in XAML must equal that resource value.
                if (e.Column.FieldName == resMgr.GetString("StrOperatorNum"))
                {

                    switch (UserIndexList[e.ListSourceRowIndex].OperatorNum)
                    {
                        case AnalyserIndexOperatorType.Multiplication:
                            e.Value = resMgr.GetString("StrAnalyserIndexOperatorTypeProduct");
                            break;
                        case AnalyserIndexOperatorType.Addition:
                            e.Value = resMgr.GetString("StrAnalyserIndexOperatorTypeAddition");
                            break;
                        case AnalyserIndexOperatorType.Subtraction:
                            e.Value = resMgr.GetString("StrAnalyserIndexOperatorTypeSubtraction");
                            break;
                        case AnalyserIndexOperatorType.AbsoluteValueSubtraction:
                            e.Value = resMgr.GetString("StrAnalyserIndexOperatorTypeAbsoluteValueSubtraction");
                            break;
                        // An operator value not named in the cases above leaves e.Value unset, so
                        // the cell shows no text.
                        default:
                            break;
                    }
                }
                if (e.Column.FieldName == resMgr.GetString("StrOperatorDenum"))
                {

                    switch (UserIndexList[e.ListSourceRowIndex].OperatorDenum)
                    {
                        case AnalyserIndexOperatorType.Multiplication:
                            e.Value = resMgr.GetString("StrAnalyserIndexOperatorTypeProduct");
                            break;
                        case AnalyserIndexOperatorType.Addition:
                            e.Value = resMgr.GetString("StrAnalyserIndexOperatorTypeAddition");
                            break;
                        case AnalyserIndexOperatorType.Subtraction:
                            e.Value = resMgr.GetString("StrAnalyserIndexOperatorTypeSubtraction");
                            break;
                        case AnalyserIndexOperatorType.AbsoluteValueSubtraction:
                            e.Value = resMgr.GetString("StrAnalyserIndexOperatorTypeAbsoluteValueSubtraction");
                            break;
                        default:
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Any cell editor is refused when no row is selected or the row is Archived.
        /// </summary>
        private void tableViewUserIndexes_ShowingEditor(object sender, ShowingEditorEventArgs e)
        {
            if ((AnalyserIndexDefinition)gridUserIndex.SelectedItem == null)
            {
                e.Cancel = true;
                return;
            }
            if (((AnalyserIndexDefinition)gridUserIndex.SelectedItem).ArchivedStatusType == ArchivedStatusType.Archived)
            {
                e.Cancel = true;
                return;
            }
            // The view is marked changed as soon as an editor opens, before any value is
            // committed.
            HasChangedUserIndexView = true;
        }

        /// <summary>
        /// Stores the chosen trend's ID in TrendAId of the selected definition; the handlers for B,
        /// C and D do the same for their own slots. The method returns when nothing is selected.
        /// </summary>
        private void combotrendA_EditValueChanged(object sender, EditValueChangedEventArgs e)
        {
            log.Info("trendA change");
            AnalyserIndexDefinition definition;
            if (!((definition = gridUserIndex.SelectedItem as AnalyserIndexDefinition) is AnalyserIndexDefinition)) return;
            log.Debug("trendA change starting");
            var trend = (sender as ComboBoxEdit).EditValue as AnalyserTrendDefinition;
            definition.TrendAId = trend.ID;
            HasChangedUserIndexView = true;
            log.Debug("trendA change ended");
        }

        private void combotrendB_EditValueChanged(object sender, EditValueChangedEventArgs e)
        {
            log.Info("trendB change");
            AnalyserIndexDefinition definition;
            if (!((definition = gridUserIndex.SelectedItem as AnalyserIndexDefinition) is AnalyserIndexDefinition)) return;
            log.Debug("trendB change starting");
            var trend = (sender as ComboBoxEdit).EditValue as AnalyserTrendDefinition;
            definition.TrendBId = trend.ID;
            HasChangedUserIndexView = true;
            log.Debug("trendB change ended");
        }

        private void combotrendC_EditValueChanged(object sender, EditValueChangedEventArgs e)
        {
            log.Info("trendC change");
            AnalyserIndexDefinition definition;
            if (!((definition = gridUserIndex.SelectedItem as AnalyserIndexDefinition) is AnalyserIndexDefinition)) return;
            log.Debug("trendC change starting");
            var trend = (sender as ComboBoxEdit).EditValue as AnalyserTrendDefinition;
            definition.TrendCId = trend.ID;
            HasChangedUserIndexView = true;
            log.Debug("trendC change ended");
        }

        private void combotrendD_EditValueChanged(object sender, EditValueChangedEventArgs e)
        {
            log.Info("trendD change");
            AnalyserIndexDefinition definition;
            if (!((definition = gridUserIndex.SelectedItem as AnalyserIndexDefinition) is AnalyserIndexDefinition)) return;
            log.Debug("trendD change starting");
            var trend = (sender as ComboBoxEdit).EditValue as AnalyserTrendDefinition;
            definition.TrendDId = trend.ID;
            HasChangedUserIndexView = true;
            log.Debug("trendD change ended");
        }

        /// <summary>
        /// Runs when a grid menu opens. It loads the current row's four trends into the editors and
        /// enables those editors only for a non-Archived index. It reads CurrentItem, not
        /// SelectedItem, and returns if that is not a definition.
        /// </summary>
        private void tableViewUserIndexes_ShowGridMenu(object sender, GridMenuEventArgs e)
        {
            log.Info("Index details");
            AnalyserIndexDefinition index; if ((index = gridUserIndex.CurrentItem as AnalyserIndexDefinition) == null) return;

            if (index.ArchivedStatusType == ArchivedStatusType.Archived)
            {
                trendA.IsEnabled = false;
                trendB.IsEnabled = false;
                trendC.IsEnabled = false;
                trendD.IsEnabled = false;
            }
            else
            {
                trendA.IsEnabled = true;
                trendB.IsEnabled = true;
                trendC.IsEnabled = true;
                trendD.IsEnabled = true;
            }

            // Setting the trend editors' values can raise their change handlers, which set the
            // flag. Saving and restoring it means loading the menu doesn't by itself mark the view
            // as changed.
            bool hasChanged = HasChangedUserIndexView;
            trendA.EditValue = TrendList.Find(t => t.ID == index.TrendAId); ;
            trendB.EditValue = TrendList.Find(t => t.ID == index.TrendBId);
            trendC.EditValue = TrendList.Find(t => t.ID == index.TrendCId);
            trendD.EditValue = TrendList.Find(t => t.ID == index.TrendDId);
            HasChangedUserIndexView = hasChanged;
            if (e.TargetElement is RowIndicator)
            {
                e.MenuInfo.Menu.Placement = PlacementMode.Right;
            }
        }
        /// <summary>
        /// Builds a new list of the boxed enum values on every read. Lookups therefore match by
        /// casting each item back to AnalyserIndexOperatorType, not by reference. Assigned values
        /// are ignored.
        /// </summary>
        public List<object> AnalyserIndexOperatorTypeList
        {
            get
            {
                List<object> list = new List<object>();
                foreach (var indexOperatorType in Enum.GetValues(typeof(AnalyserIndexOperatorType)))
                {
                    list.Add(indexOperatorType);
                }
                return list;
            }
            set { }
        }

        /// <summary>
        /// Preselects the combo item equal to the current row's OperatorDenum when its editor
        /// opens. The current row is read from CurrentItem.
        /// </summary>
        private void comboOperatorDenum_EditorActivated(object sender, RoutedEventArgs e)
        {
            log.Info("operator denum multiple choice show");
            AnalyserIndexDefinition currentIndex; if ((currentIndex = (AnalyserIndexDefinition)gridUserIndex.CurrentItem) == null) return;
            log.Debug("operator denum multiple choice starting");
            (sender as ComboBoxEdit).SelectedItem = AnalyserIndexOperatorTypeList.Find(i => (AnalyserIndexOperatorType)i == currentIndex.OperatorDenum);
            log.Debug("operator denum multiple choice ended");
        }

        /// <summary>
        /// Writes the chosen operator into the matching list entry, found by ID. The grid is then
        /// refreshed so the unbound operator column recomputes its text.
        /// </summary>
        private void comboOperatorDenum_SelectedIndexChanged(object sender, RoutedEventArgs e)
        {
            log.Info("operator denum selected item");
            AnalyserIndexDefinition currentIndex; if ((currentIndex = (AnalyserIndexDefinition)gridUserIndex.SelectedItem) == null) return;
            log.Debug("operator denum selected item starting");
            var combo = (sender as ComboBoxEdit);
            UserIndexList.Find(u => u.ID == currentIndex.ID).OperatorDenum = (AnalyserIndexOperatorType)combo.SelectedItem;
            HasChangedUserIndexView = true;
            gridUserIndex.ItemsSource = UserIndexList;
            gridUserIndex.RefreshData();
            log.Debug("operator denum selected item ended");
        }

        /// <summary>
        /// Same preselection for OperatorNum. Any exception here is swallowed, leaving the combo's
        /// selection unchanged.
        /// </summary>
        private void comboOperatorNum_EditorActivated(object sender, RoutedEventArgs e)
        {
            try
            {
                log.Info("operator num multiple choice show");
                AnalyserIndexDefinition currentIndex; if ((currentIndex = (AnalyserIndexDefinition)gridUserIndex.CurrentItem) == null) return;
                log.Debug("operator num multiple choice starting");
                (sender as ComboBoxEdit).SelectedItem = AnalyserIndexOperatorTypeList.Find(i => (AnalyserIndexOperatorType)i == currentIndex.OperatorNum);
                log.Debug("operator num multiple choice ended");
            }
            catch
            {
            }

        }

        /// <summary>
        /// Mirrors the OperatorDenum handler for OperatorNum. The refresh makes
        /// CustomUnboundColumnData produce the new operator text.
        /// </summary>
        private void comboOperatorNum_SelectedIndexChanged(object sender, RoutedEventArgs e)
        {
            log.Info("operator num selected item");
            AnalyserIndexDefinition currentIndex; if ((currentIndex = (AnalyserIndexDefinition)gridUserIndex.SelectedItem) == null) return;
            log.Debug("operator num selected item starting");
            var combo = (sender as ComboBoxEdit);
            UserIndexList.Find(u => u.ID == currentIndex.ID).OperatorNum = (AnalyserIndexOperatorType)combo.SelectedItem;

            HasChangedUserIndexView = true;
            gridUserIndex.ItemsSource = UserIndexList;
            gridUserIndex.RefreshData();
            log.Debug("operator denum selected item ended");
        }

        /// <summary>
        /// Loads the selected definition's current name into the editor when it opens.
        /// </summary>
        private void nameIndex_EditorActivated(object sender, RoutedEventArgs e)
        {
            var edit = sender as TextEdit;
            AnalyserIndexDefinition currentIndex; if ((currentIndex = (AnalyserIndexDefinition)gridUserIndex.SelectedItem) == null) return;
            edit.EditValue = currentIndex.Name;
        }

        /// <summary>
        /// Copies each new value into Name at once, before the editor's Validate handler has
        /// accepted it.
        /// </summary>
        private void nameIndex_EditValueChanged(object sender, EditValueChangedEventArgs e)
        {
            AnalyserIndexDefinition currentIndex; if ((currentIndex = (AnalyserIndexDefinition)gridUserIndex.SelectedItem) == null) return;
            (currentIndex).Name = (string)e.NewValue;
            HasChangedUserIndexView = true;
        }

        /// <summary>
        /// Rejects null, empty, or names longer than 32 characters with a critical error. For
        /// example, a 33-character name is invalid, while a 32-character one passes.
        /// </summary>
        private void nameIndex_Validate(object sender, DevExpress.Xpf.Editors.ValidationEventArgs e)
        {
            try
            {
                string name = e.Value as string;
                if (name == null || name == string.Empty || name.Length > MAX_INDEX_NAME_LENGTH)
                {
                    e.IsValid = false;
                    e.Handled = true;
                    e.ErrorType = DevExpress.XtraEditors.DXErrorProvider.ErrorType.Critical;
                    e.ErrorContent = resMgr.GetString("StrInvalidName");
                }
            }
            catch (Exception ex)
            {
                log.DebugFormat("error in index name validation {0}", ex.Message);
            }
        }

        /// <summary>
        /// Loads the selected definition's current description into the editor when it opens.
        /// </summary>
        private void descriptionIndex_EditorActivated(object sender, RoutedEventArgs e)
        {
            var edit = sender as TextEdit;
            AnalyserIndexDefinition currentIndex; if ((currentIndex = (AnalyserIndexDefinition)gridUserIndex.SelectedItem) == null) return;
            edit.EditValue = currentIndex.Description;
        }

        /// <summary>
        /// Copies each new value into Description at once and marks the view as changed.
        /// </summary>
        private void descriptionIndex_EditValueChanged(object sender, EditValueChangedEventArgs e)
        {
            AnalyserIndexDefinition currentIndex; if ((currentIndex = (AnalyserIndexDefinition)gridUserIndex.SelectedItem) == null) return;
            (currentIndex).Description = (string)e.NewValue;
            HasChangedUserIndexView = true;
        }

        /// <summary>
        /// Same rule as for names, but with a 64-character limit and the description error message.
        /// </summary>
        private void descriptionIndex_Validate(object sender, DevExpress.Xpf.Editors.ValidationEventArgs e)
        {
            try
            {
                string name = e.Value as string;
                if (name == null || name == string.Empty || name.Length > MAX_INDEX_DESCRIPTION_LENGTH)
                {
                    e.IsValid = false;
                    e.Handled = true;
                    e.ErrorType = DevExpress.XtraEditors.DXErrorProvider.ErrorType.Critical;
                    e.ErrorContent = resMgr.GetString("StrInvalidDescription");
                }
            }
            catch (Exception ex)
            {
                log.DebugFormat("error in index description validation {0}", ex.Message);
            }
        }

        /// <summary>
        /// Upper bound, in characters, used by nameIndex_Validate; exactly 32 is still accepted.
        /// </summary>
        const int MAX_INDEX_NAME_LENGTH = 32;

        /// <summary>
        /// Upper bound, in characters, used by descriptionIndex_Validate; exactly 64 is still
        /// accepted.
        /// </summary>
        const int MAX_INDEX_DESCRIPTION_LENGTH = 64;


        #endregion

    }
}
