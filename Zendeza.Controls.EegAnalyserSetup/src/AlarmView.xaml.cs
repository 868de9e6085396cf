/*
 * A WPF control for listing, adding, removing and editing alarm definitions in a DevExpress grid
 * bound to AlarmList, with ProtocolList used to check which alarms are in use. The host supplies
 * both lists through dependency properties. The Loaded handler binds the grid and selects the
 * first alarm, so AlarmList must be set before the control loads. The add and remove commands
 * change the list in place and refresh the grid, the edit command opens the focused row's context
 * menu, and the inline name and description editors write straight into the selected definition.
 * Each change sets HasChangedAlarmView to true, and the control itself only ever sets it to true.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using Zendeza.Domain.Entities;
using DevExpress.Xpf.Bars;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Grid;
using Zendeza.Domain.Types;
using DevExpress.Xpf.Editors;
using DevExpress.Mvvm;
using DevExpress.Mvvm.UI;

using Common.Logging;
using System.Resources;
using Zendeza.Framework.Utility;
using System.Reflection;

namespace Zendeza.Controls.EegAnalyserSetup
{
    /// <summary>
    /// Logica di interazione per AlarmView.xaml
    /// </summary>
    public partial class AlarmView : UserControl
    {
        /// <summary>
        /// Static logger, so every instance of the control writes to the same "filelogger" logger.
        /// </summary>
        private static readonly ILog log = LogManager.GetLogger("filelogger");

        #region <<< Dependency Properties >>>

        /// <summary>
        /// Identifies the <see cref="HasChangedAlarmView"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty HasChangedAlarmViewProperty =
            DependencyProperty.Register("HasChangedAlarmView",
                                        typeof(bool),
                                        typeof(AlarmView),
                                        new PropertyMetadata(false));
        /// <summary>
        /// Gets or sets the list of available protocols for poligraph data
        /// </summary>
        public static readonly DependencyProperty ProtocolListProperty =
            DependencyProperty.Register("ProtocolList",
                                        typeof(List<AnalyserProtocol>),
                                        typeof(AlarmView),
                                        new FrameworkPropertyMetadata((IList<AnalyserProtocol>)null));

        /// <summary>
        /// Gets or sets the list of alarm definitions
        /// </summary>
        public static readonly DependencyProperty AlarmListProperty =
            DependencyProperty.Register("AlarmList",
                                        typeof(List<AnalyserAlarmDefinition>),
                                        typeof(AlarmView),
                                        new FrameworkPropertyMetadata((IList<AnalyserAlarmDefinition>)null));

        #endregion
        /// <summary>
        /// Only builds the XAML tree; the grid is bound later in the Loaded handler, once the host
        /// has had the chance to assign AlarmList.
        /// </summary>
        public AlarmView()
        {
            InitializeComponent();
        }

        // Set when the alarm definitions have been changed
        public bool HasChangedAlarmView
        {
            get { return (bool)GetValue(HasChangedAlarmViewProperty); }
            set { SetValue(HasChangedAlarmViewProperty, value); }
        }

        /// <summary>
        /// Read only by the remove command's CanExecute, which iterates it with no null check, so
        /// it must be set before a row is selected.
        /// </summary>
        public List<AnalyserProtocol> ProtocolList
        {
            get { return (List<AnalyserProtocol>)GetValue(ProtocolListProperty); }
            set { SetValue(ProtocolListProperty, value); }
        }

        /// <summary>
        /// The control adds and removes items on this same list instance, so the host sees every
        /// change through the reference it passed in.
        /// </summary>
        public List<AnalyserAlarmDefinition> AlarmList
        {
            get { return (List<AnalyserAlarmDefinition>)GetValue(AlarmListProperty); }
            set { SetValue(AlarmListProperty, value); }
        }

        private object selectedAlarmItem;

        /// <summary>
        /// Set only after a removal and on load, and raises no change notification. It does not
        /// follow later grid selection changes, so it can differ from gridAlarms.SelectedItem.
        /// </summary>
        public object SelectedAlarmItem
        {
            get { return selectedAlarmItem; }
            set 
            { 
                selectedAlarmItem = value; 
            }
        }

        private DevExpress.Mvvm.DelegateCommand commandCreateNewAlarmDefinition;

        /// <summary>
        /// The command is created on first access and reused afterwards; its enabled state comes
        /// from CanExecuteCreateNewAlarmDefinition.
        /// </summary>
        public DevExpress.Mvvm.DelegateCommand CommandCreateNewAlarmDefinition
        {
            get
            {
                if (commandCreateNewAlarmDefinition == null)
                {
                    commandCreateNewAlarmDefinition = new DevExpress.Mvvm.DelegateCommand(
                            (Action)(() => ExecuteCreateNewAlarmDefinition()),
                            (Func<bool>)(() => CanExecuteCreateNewAlarmDefinition()), null);
                }
                return commandCreateNewAlarmDefinition;
            }
        }

        /// <summary>
        /// Caps user-created alarms: only definitions with ArchivedStatusType.External count. With
        /// ten External alarms the command is disabled, however many Archived ones exist. The
        /// design-mode check returns before AlarmList is read, since no list is assigned in the
        /// designer.
        /// </summary>
        private bool CanExecuteCreateNewAlarmDefinition()
        {
            if (DesignerProperties.GetIsInDesignMode(new DependencyObject()))
                return false;
            List<AnalyserAlarmDefinition> archivedAlarms = AlarmList.FindAll(t => t.ArchivedStatusType == ArchivedStatusType.External);
            return archivedAlarms.Count >= 10 ? false : true;
        }

        /// <summary>
        /// One resource manager per instance, used for every localized string below, including the
        /// grid column's field name.
        /// </summary>
        private readonly ResourceManager resMgr = ResourceHelper.GetResourceManagerFromAssembly(Assembly.GetExecutingAssembly());

        private void ExecuteCreateNewAlarmDefinition()
        {
            log.Info("Create new alarm");
            log.Debug("Create new alarm starting");
            // The new alarm gets a fresh Guid and the localized default text as both name and
            // description. It is Acoustic by default and External, so it counts toward the
            // ten-alarm cap and stays editable and removable.
            AnalyserAlarmDefinition newDefinition = new AnalyserAlarmDefinition()
            {
                ID = Guid.NewGuid(),
                Name = (string)resMgr.GetString("StrNewAlarm"),
                Description = (string)resMgr.GetString("StrNewAlarm"),
                AlarmType = AnalyserAlarmType.Acoustic,
                ArchivedStatusType = ArchivedStatusType.External
            };
            AlarmList.Add(newDefinition); // add at last position

            // refresh view
            this.gridAlarms.ItemsSource = AlarmList;
            // AlarmList is a plain List with no change notification, so RefreshData makes the grid
            // re-read it after the in-place Add.
            this.gridAlarms.RefreshData();
            // Scroll to bottom and make new alarm current item
            this.tableViewAlarms.MoveLastRow();
            // Last() is the definition just appended, so the new row becomes the selected one.
            this.gridAlarms.SelectedItem = this.AlarmList.Last();
            this.HasChangedAlarmView = true;
            log.Debug("Create new alarm ended");
        }

        private DevExpress.Mvvm.DelegateCommand commandRemoveAlarmDefinition;

        public DevExpress.Mvvm.DelegateCommand CommandRemoveAlarmDefinition
        {
            get
            {
                if (commandRemoveAlarmDefinition == null)
                {
                    commandRemoveAlarmDefinition = new DevExpress.Mvvm.DelegateCommand(
                            (Action)(() => ExecuteRemoveAlarmDefinition()),
                            (Func<bool>)(() => CanExecuteRemoveAlarmDefinition()), null);
                }
                return commandRemoveAlarmDefinition;
            }
        }

        /// <summary>
        /// Acts on gridAlarms.SelectedItem cast to AnalyserAlarmDefinition.
        /// CanExecuteRemoveAlarmDefinition only enables the command when that cast succeeds, and
        /// nothing is removed unless the user answers Yes.
        /// </summary>
        private void ExecuteRemoveAlarmDefinition()
        {
            if (DXMessageBox.Show(resMgr.GetString("StrWantToRemoveAlarm"), "", MessageBoxButton.YesNo, MessageBoxImage.Warning) == MessageBoxResult.Yes)
            {
                log.InfoFormat("Removing Alarm {0} ", ((AnalyserAlarmDefinition)this.gridAlarms.SelectedItem).Description);
                log.Debug("Removing alarm starting");
                // Get in advance the position of the removed alarm
                int indexOfProtocol = AlarmList.IndexOf(((AnalyserAlarmDefinition)this.gridAlarms.SelectedItem));

                // Removing from alarm list
                AlarmList.Remove(((AnalyserAlarmDefinition)this.gridAlarms.SelectedItem));

                // refresh view
                this.gridAlarms.ItemsSource = AlarmList;
                this.gridAlarms.RefreshData();

                try
                {
                    // Selects the row just above the removed one. For example, removing index 3
                    // selects the alarm now at index 2. Removing index 0 makes the index -1, and
                    // the list indexer throws.
                    SelectedAlarmItem = AlarmList[indexOfProtocol - 1];
                    this.gridAlarms.SelectedItem = SelectedAlarmItem;
                }
                catch
                {
                    // The exception path selects the new first alarm, or selects nothing if the
                    // list is now empty.
                    if (AlarmList.Count > 0)
                    {
                        SelectedAlarmItem = AlarmList.First();
                        this.gridAlarms.SelectedItem = SelectedAlarmItem;
                    } 
                }

                this.HasChangedAlarmView = true;
                log.Debug("Removing alarm ended");
            }
        }

        /// <summary>
        /// Removal is blocked during design, when nothing is selected, for Archived alarms, and for
        /// any alarm that some protocol cell still references.
        /// </summary>
        private bool CanExecuteRemoveAlarmDefinition()
        {
            if (DesignerProperties.GetIsInDesignMode(new DependencyObject()))
                return false;
            AnalyserAlarmDefinition currentAlarm = this.gridAlarms.SelectedItem as AnalyserAlarmDefinition;
            if (currentAlarm == null)
                return false;
            if (currentAlarm.ArchivedStatusType == ArchivedStatusType.Archived)
                return false;

            // Collects the ID of every alarm referenced by any cell of any protocol, with
            // duplicates kept.
            List<Guid> useAlarmIdList = new List<Guid>();
            foreach(AnalyserProtocol protocol in ProtocolList)
            {
                foreach(AnalyserCellDefinition cell in protocol.CellDefinitions)
                {
                    if (cell.Alarm != null)
                    {
                        useAlarmIdList.Add(cell.Alarm.ID);
                    }
                }
            }
            // True only when no collected ID matches the selected alarm. For example, if a cell in
            // any protocol has Alarm.ID equal to the selection's ID, the count is 1 and removal is
            // refused.
            bool canExecuteRemoveAlarm = currentAlarm.ArchivedStatusType != ArchivedStatusType.Archived && useAlarmIdList.FindAll(t => t == currentAlarm.ID).Count == 0;
            return canExecuteRemoveAlarm;
        }

        private DevExpress.Mvvm.DelegateCommand commandEditAlarmDefinition;

        public DevExpress.Mvvm.DelegateCommand CommandEditAlarmDefinition
        {
            get
            {
                if (commandEditAlarmDefinition == null)
                {
                    commandEditAlarmDefinition = new DevExpress.Mvvm.DelegateCommand(
                            (Action)(() => ExecuteEditAlarmDefinition()),
                            (Func<bool>)(() => CanExecuteEditAlarmDefinition()), null);
                }
                return commandEditAlarmDefinition;
            }
        }

        /// <summary>
        /// Enabled for any selected definition, Archived ones included, and without the design-mode
        /// check the other commands use.
        /// </summary>
        private bool CanExecuteEditAlarmDefinition()
        {
            if (this.gridAlarms.SelectedItem as AnalyserAlarmDefinition == null)
                return false;
            return true;
        }

        private void ExecuteEditAlarmDefinition()
        {
            log.Debug("Alarm details showing");
            // Works on the focused row handle rather than SelectedItem and fetches that row's
            // visual element. The method returns silently when no element exists for that handle.
            var row_conStack = this.gridAlarms.View.GetRowElementByRowHandle(this.gridAlarms.View.FocusedRowHandle);
            if (row_conStack == null)
                return;
            // Searches the row's visual children for its RowIndicator. The alarm details are
            // reached through the context menu attached to that indicator, so nothing opens if it
            // is missing.
            var rowIndicator = LayoutTreeHelper.GetVisualChildren(row_conStack).OfType<RowIndicator>().FirstOrDefault();
            if (rowIndicator == null)
                return;

            ContextMenuManager.ShowElementContextMenu(rowIndicator, DevExpress.Xpf.Bars.ContextMenuOpenReason.OnClick);
            log.Debug("Alarm details shown");
        }

        /// <summary>
        /// A custom unbound column is under construction, so set its value for its cells.
        /// </summary>
        private void gridAlarms_CustomUnboundColumnData(object sender, GridColumnDataEventArgs e)
        {
            // Skips all rows while the grid has no current alarm, and also skips row indexes
            // outside AlarmList, so the lookup below cannot go out of range.
            if (this.gridAlarms.CurrentItem as AnalyserAlarmDefinition == null)
                return;
            if (e.ListSourceRowIndex < 0 || e.ListSourceRowIndex >= AlarmList.Count)
                return;

            // The unbound column is matched by comparing FieldName with the localized StrAlarmType
            // string, so the column's field name must equal that resource text in the current
            // culture.
            string strAlarmType = (string)resMgr.GetString("StrAlarmType");
            // Only read requests are served; values written to the column are ignored.
            if (e.IsGetData && e.Column.FieldName == strAlarmType)
            {
                // Maps the enum to a localized label; any AlarmType outside these four cases
                // leaves e.Value unset.
                switch(AlarmList[e.ListSourceRowIndex].AlarmType)
                {
                    case AnalyserAlarmType.Acoustic:
                        e.Value = (string)resMgr.GetString("StrAnalyserAlarmTypeAcoustic");
                        break;
                    case AnalyserAlarmType.Visible:
                        e.Value = (string)resMgr.GetString("StrAnalyserAlarmTypeVisible");
                        break;
                    case AnalyserAlarmType.Mail:
                        e.Value = (string)resMgr.GetString("StrAnalyserAlarmTypeMail");
                        break;
                    case AnalyserAlarmType.Tcp:
                        e.Value = (string)resMgr.GetString("StrAnalyserAlarmTypeTcp");
                        break;
                }
            }
        }

        /// <summary>
        /// Inclusive upper limits checked by the name and description validators.
        /// </summary>
        const int MAX_ALARM_NAME_LENGTH = 32;
        const int MAX_ALARM_DESCRIPTION_LENGTH = 64;

        private void tableViewAlarms_ShowGridMenu(object sender, GridMenuEventArgs e)
        {
        }

        /// <summary>
        /// Makes Archived alarms read-only in the grid and blocks editing when no alarm is
        /// selected. The check uses the selected item, not the row the editor belongs to.
        /// </summary>
        private void tableViewAlarms_ShowingEditor(object sender, ShowingEditorEventArgs e)
        {
            if (this.gridAlarms.SelectedItem as AnalyserAlarmDefinition == null)
                e.Cancel = true;
            else if ((this.gridAlarms.SelectedItem as AnalyserAlarmDefinition).ArchivedStatusType == ArchivedStatusType.Archived)
                e.Cancel = true;
        }

        private void comboAlarmType_EditorActivated(object sender, RoutedEventArgs e)
        {
        }

        private void comboAlarmType_SelectedIndexChanged(object sender, RoutedEventArgs e)
        {
        }

        private void alarmViewUserControl_Loaded(object sender, RoutedEventArgs e)
        {
            if (DesignerProperties.GetIsInDesignMode(new DependencyObject()))
                return;
            // Binds the grid here rather than in the constructor, and returns earlier in design
            // mode. AlarmList is read without a null check.
            gridAlarms.ItemsSource = AlarmList;
            gridAlarms.ExpandAllGroups();
            if (this.AlarmList.Count > 0)
            {
                this.gridAlarms.SelectedItem = this.AlarmList.First();
                // Assigns the backing field directly, which has the same effect as the property
                // setter because the setter only stores the value.
                selectedAlarmItem = this.AlarmList.First();
            }

        }
        private void nameAlarm_EditorActivated(object sender, RoutedEventArgs e)
        {
            TextEdit editor = sender as TextEdit;
            AnalyserAlarmDefinition alarm = this.gridAlarms.SelectedItem as AnalyserAlarmDefinition;
            if (alarm == null)
                return;

            // Loads the selected alarm's name into the editor when editing starts, so the editor
            // shows the current value of the selected definition.
            editor.EditValue = alarm.Name;
        }

        private void nameAlarm_EditValueChanged(object sender, EditValueChangedEventArgs e)
        {
            AnalyserAlarmDefinition alarm = this.gridAlarms.SelectedItem as AnalyserAlarmDefinition;
            if (alarm == null)
                return;
            // Writes each new value straight into the selected definition and flags the view as
            // changed; there is no separate commit step.
            alarm.Name = (string)e.NewValue;
            this.HasChangedAlarmView = true;
        }

        private void nameAlarm_Validate(object sender, ValidationEventArgs e)
        {
			try
			{
				string validatorText = e.Value as string;
				// Rejects null, empty, or text over 32 characters. A 32-character name passes and
				// a 33-character one fails with a critical error and the localized message.
				if (validatorText == null || validatorText == string.Empty || validatorText.Length > MAX_ALARM_NAME_LENGTH)
				{
					e.IsValid = false;
					e.Handled = true;
					e.ErrorType = DevExpress.XtraEditors.DXErrorProvider.ErrorType.Critical;
					e.ErrorContent = resMgr.GetString("StrInvalidName");
				}
			
			}
            catch (Exception exp)
            {
                // Exceptions are only logged at debug level, and the value is then treated as
                // valid.
                log.DebugFormat("error in alarm name validation {0}", exp.Message);
            }
        }

        private void descriptionAlarm_EditorActivated(object sender, RoutedEventArgs e)
        {
            TextEdit editor = sender as TextEdit;
            AnalyserAlarmDefinition alarm = this.gridAlarms.SelectedItem as AnalyserAlarmDefinition;
            if (alarm == null)
                return;

            // Loads the selected alarm's description into the editor when editing starts.
            editor.EditValue = alarm.Description;
        }

        private void descriptionAlarm_EditValueChanged(object sender, EditValueChangedEventArgs e)
        {
            AnalyserAlarmDefinition alarm = this.gridAlarms.SelectedItem as AnalyserAlarmDefinition;
            if (alarm == null)
                return;
            // Same as the name handler: the selected definition is updated on each value change,
            // and the dirty flag is set.
            alarm.Description = (string)e.NewValue;
            this.HasChangedAlarmView = true;

        }

        private void descriptionAlarm_Validate(object sender, ValidationEventArgs e)
        {
			try
			{
				string validatorText = e.Value as string;
				// Same checks as for the name, with a 64-character limit. A 64-character
				// description passes and a 65-character one fails.
				if (validatorText == null || validatorText == string.Empty || validatorText.Length > MAX_ALARM_DESCRIPTION_LENGTH)
				{
					e.IsValid = false;
					e.Handled = true;
					e.ErrorType = DevExpress.XtraEditors.DXErrorProvider.ErrorType.Critical;
					e.ErrorContent = resMgr.GetString("StrInvalidDescription");
				}
			
			}
            catch (Exception exp)
            {
                // As with the name validator, an exception is only logged, and the value is then
                // treated as valid.
                log.DebugFormat("error in alarm description validation {0}", exp.Message);
            }
        }
    }
}
