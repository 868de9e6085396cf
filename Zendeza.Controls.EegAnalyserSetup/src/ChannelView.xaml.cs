/*
 * Edits an EEG analyser's channel setup in two DevExpress grids: bipolar (Derivation) channels on
 * one side and group channels on the other. When ChannelList is assigned, its callback splits it
 * into BipolarChannel and GroupChannel; when ElectrodeList is assigned, its callback builds
 * InputChannels, which the electrode combo editors look up by ID. The create and remove commands
 * change the grid list and ChannelList together, because changing a list in place does not run the
 * ChannelList callback. Electrode and alias edits are also copied to External trend definitions in
 * TrendList that use the same channel, and they set HasChangedChannelView. Two width properties
 * set the star widths of the two columns, and a splitter drag writes them back.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Resources;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using Common.Logging;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Grid;
using Zendeza.Controls.EegAnalyserSetup.Object;
using Zendeza.Domain.Core.Entities;
using Zendeza.Domain.Entities;
using Zendeza.Domain.Types;
using Zendeza.Framework.Utility;
using Zendeza.Infrastructure.EegCommon;
using Zendeza.Infrastructure.EegCommon.Analyser;

namespace Zendeza.Controls.EegAnalyserSetup
{
	/// <summary>
	/// Interaction logic for ChannelView.xaml
	/// </summary>
	public partial class ChannelView : UserControl
	{


        /// <summary>
        /// Upper limit used by aliasChannel_Validate: an alias of 32 characters passes and one of
        /// 33 is rejected.
        /// </summary>
        private const int MAX_CHANNEL_NAME_LENGTH = 32;
        /// <summary>
        /// Common.Logging logger named "filelogger", used for info and debug traces of create,
        /// remove and edit actions.
        /// </summary>
        private static readonly ILog log = LogManager.GetLogger("filelogger");

        /// <summary>
        /// Gives the localized labels, confirmation texts and validation messages, and also the
        /// alias column's field name that the CellValueChanged handlers compare against.
        /// </summary>
        private static readonly ResourceManager resMgr = ResourceHelper.GetResourceManagerFromAssembly(System.Reflection.Assembly.GetExecutingAssembly());

        /// <summary>
        /// Backing field for SelectedChannelItem. It is a plain field, so writing it raises no
        /// change notification.
        /// </summary>
        private object selectedChannelItem;

        /// <summary>
        /// Star weight of the bipolar column. The default is 1, and it binds two-way so splitter
        /// drags reach the bound source. Any change calls SetColumns.
        /// </summary>
        public static readonly DependencyProperty MonopolarChannelsColumnWidthProperty = DependencyProperty.Register("MonopolarChannelsColumnWidth", typeof(double), typeof(ChannelView),
            new FrameworkPropertyMetadata(1.0, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, (d, e) =>
            {
                (d as ChannelView).SetColumns();
            }));
        public double MonopolarChannelsColumnWidth
        {
            get { return (double)GetValue(MonopolarChannelsColumnWidthProperty); }
            set { SetValue(MonopolarChannelsColumnWidthProperty, value); }
        }

        /// <summary>
        /// Star weight of the group column. The default is 2, so with both defaults the group
        /// column gets two thirds of the width.
        /// </summary>
        public static readonly DependencyProperty GroupChannelsColumnWidthProperty = DependencyProperty.Register("GroupChannelsColumnWidth", typeof(double), typeof(ChannelView),
            new FrameworkPropertyMetadata(2.0, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, (d, e) =>
            {
                (d as ChannelView).SetColumns();
            }));
        public double GroupChannelsColumnWidth
        {
            get { return (double)GetValue(GroupChannelsColumnWidthProperty); }
            set { SetValue(GroupChannelsColumnWidthProperty, value); }
        }
        /// <summary>
        /// Applies both weights as star widths, outside design mode only. When the weights add up
        /// to less than 1, the group column is given the rest of 1. For example, 0.3 and 0.5 add up
        /// to 0.8, so the group column becomes 0.7 and the two weights add up to 1.
        /// </summary>
        private void SetColumns()
        {
            if (!DesignerProperties.GetIsInDesignMode(this))
            {
                columnMonopolar.Width = new GridLength(MonopolarChannelsColumnWidth, GridUnitType.Star);
                columnGroup.Width = new GridLength(GroupChannelsColumnWidth, GridUnitType.Star);

                if ((MonopolarChannelsColumnWidth + GroupChannelsColumnWidth) < 1.0)
                {
                    columnGroup.Width = new GridLength(1 - MonopolarChannelsColumnWidth, GridUnitType.Star);
                }
            }
        }

        /// <summary>
        /// Selected bipolar row. It is set by the Loaded handler and after a removal, and then
        /// copied to gridChannels.SelectedItem.
        /// </summary>
        public object SelectedChannelItem
        {
            get { return selectedChannelItem; }
            set { selectedChannelItem = value; }
        }
        private object selectedGroupChannelItem;
        /// <summary>
        /// Selected group row, kept the same way as SelectedChannelItem but for gridGroupChannels.
        /// </summary>
        public object SelectedGroupChannelItem
        {
            get { return selectedGroupChannelItem; }
            set { selectedGroupChannelItem = value; }
        }

		/// <summary>
		/// Dirty flag. Create, remove, type, electrode and alias edits in this control set it to
		/// true, and nothing in this control sets it back to false.
		/// </summary>
		public static readonly DependencyProperty HasChangedChannelViewProperty = DependencyProperty.Register("HasChangedChannelView", typeof(bool), typeof(ChannelView), new PropertyMetadata(false));
        public bool HasChangedChannelView
		{
            get { return (bool)GetValue(HasChangedChannelViewProperty); }
            set { SetValue(HasChangedChannelViewProperty, value); }
        }

        /// <summary>
        /// Trend definitions that refer to channels. A channel a trend uses cannot be removed, and
        /// electrode and alias edits are copied into External trends. It must be non-null before
        /// those paths run.
        /// </summary>
        public static readonly DependencyProperty TrendListProperty = DependencyProperty.Register("TrendList", typeof(List<AnalyserTrendDefinition>), typeof(ChannelView),
            new FrameworkPropertyMetadata(null));
        public List<AnalyserTrendDefinition> TrendList
        {
            get { return (List<AnalyserTrendDefinition>)GetValue(TrendListProperty); }
            set { SetValue(TrendListProperty, value); }
        }
        /// <summary>
        /// Derivation channels taken from ChannelList. They are the same object references, so an
        /// edit made through either list shows in both. This list is the grid's source and is
        /// indexed by row in gridChannels_CustomUnboundColumnData.
        /// </summary>
        public static readonly DependencyProperty BipolarChannelProperty = DependencyProperty.Register("BipolarChannel", typeof(List<AnalyserChannel>), typeof(ChannelView));
        public List<AnalyserChannel> BipolarChannel
        {
            get { return (List<AnalyserChannel>)GetValue(BipolarChannelProperty); }
            set { SetValue(BipolarChannelProperty, value); }
        }
        /// <summary>
        /// Group channels taken from ChannelList, used like BipolarChannel but for
        /// gridGroupChannels.
        /// </summary>
        public static readonly DependencyProperty GroupChannelProperty = DependencyProperty.Register("GroupChannel", typeof(List<AnalyserChannel>), typeof(ChannelView));
        public List<AnalyserChannel> GroupChannel
        {
            get { return (List<AnalyserChannel>)GetValue(GroupChannelProperty); }
            set { SetValue(GroupChannelProperty, value); }
        }

        /// <summary>
        /// Full channel list. It is two-way by default, so the bound source sees the same list
        /// object that the create and remove commands change.
        /// </summary>
        public static readonly DependencyProperty ChannelListProperty = DependencyProperty.Register("ChannelList", typeof(List<AnalyserChannel>), typeof(ChannelView),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, ChannelListPropertyChangedCallback));
        public List<AnalyserChannel> ChannelList
        {
            get { return (List<AnalyserChannel>)GetValue(ChannelListProperty); }
            set { SetValue(ChannelListProperty, value); }
        }
        /// <summary>
        /// Runs only when a new list object is assigned and then rebuilds both filtered lists. The
        /// new value must be non-null, because FindAll is called on it directly. Channels of any
        /// other type end up in neither grid.
        /// </summary>
        private static void ChannelListPropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ChannelView thissender = d as ChannelView;

            (d as ChannelView).BipolarChannel = (d as ChannelView).ChannelList.FindAll(c => c.ChannelType == AnalyserChannelType.Derivation).ToList();
            thissender.GroupChannel = thissender.ChannelList.FindAll(c => c.ChannelType == AnalyserChannelType.Group).ToList();
        }


        /// <summary>
        /// Electrode source. Its callback builds InputChannels, and the combo handlers resolve
        /// selected IDs back to Electrode objects from it.
        /// </summary>
        public static readonly DependencyProperty ElectrodeListProperty = DependencyProperty.Register("ElectrodeList", typeof(List<Electrode>), typeof(ChannelView),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, ElectrodeListPropertyChangedCallback));
        public List<Electrode> ElectrodeList
        {
            get { return (List<Electrode>)GetValue(ElectrodeListProperty); }
            set { SetValue(ElectrodeListProperty, value); }
        }

        /// <summary>
        /// Input entries offered by the electrode combos. They are rebuilt from ElectrodeList only,
        /// so they are not resynced when channels change.
        /// </summary>
        private static readonly DependencyProperty InputChannelsProperty = DependencyProperty.Register("InputChannels", typeof(List<InputChannel>), typeof(ChannelView));
        private List<InputChannel> InputChannels
        {
            get { return (List<InputChannel>)GetValue(InputChannelsProperty); }
            set { SetValue(InputChannelsProperty, value); }
        }


        /// <summary>
        /// Skips electrodes marked IsBipolar and electrodes where either label is ".....". Every
        /// other electrode gives a non-inverting entry. Monopolar and StimSignal electrodes stop
        /// there, while other types also get an inverting entry with the same ID. For example, a
        /// non-monopolar electrode labelled A/B gives two entries (A, not inverting; B, inverting).
        /// InputChannels.Find by ID then returns the A entry, because it was added first.
        /// </summary>
        private static void ElectrodeListPropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs ee)
        {
            ChannelView thissender = d as ChannelView;

            var electrodeList = thissender.ElectrodeList;
            var input = new List<InputChannel>();

            foreach (var item in electrodeList.FindAll(e => e.InvertingInputLabel != "....." && e.NotInvertingInputLabel != "....." && !e.IsBipolar))
            {
                input.Add(new InputChannel { ID = item.ID, Active = item.Active, Type = item.Type, IsInverting = false, Label = item.NotInvertingInputLabel });

                if (item.Type.In(ElectrodeType.Monopolar, ElectrodeType.StimSignal))
                {
                    continue;
                }
                else
                {
                    input.Add(new InputChannel { ID = item.ID, Active = item.Active, Type = item.Type, IsInverting = true, Label = item.InvertingInputLabel });
                }
            }

            thissender.InputChannels = input;
        }

        #region properties for main variables reference

        /// <summary>
        /// Type name of the focused bipolar row, or an empty string when no AnalyserChannel is
        /// focused. The setter ignores any value.
        /// </summary>
        public string currentChannelType
        {
            get
            {
                var channel = gridChannels.CurrentItem as AnalyserChannel;
                if (channel != null)
                {
                    return channel.ChannelType.ToString();
                }

                return "";
            }
            set { }
        }

        /// <summary>
        /// Builds a new list on each get, holding the input entries whose ID appears in the focused
        /// group channel's IDs. An electrode that has both an inverting and a non-inverting entry
        /// contributes both.
        /// </summary>
        public List<object> currentChannelElectrodeList
        {
            get
            {
                List<object> list = new List<object>();
                AnalyserChannel currentChannel = gridGroupChannels.CurrentItem as AnalyserChannel;

                if (currentChannel != null)
                {
                    foreach (var item in InputChannels.FindAll(e => currentChannel.IDs.Contains(e.ID)))
                    {
                        list.Add(item);
                    }
                }
                return list;

            }
            set { }
        }

        /// <summary>
        /// The two type names offered by comboChannelType. A new list is returned on each get, and
        /// the setter ignores any value.
        /// </summary>
        public List<string> ChannelTypeList
        {
            get { return new List<string> { AnalyserChannelType.Derivation.ToString(), AnalyserChannelType.Group.ToString() }; }
            set { }
        }

        #endregion

        #region Delegate command for create and remove channels

        public ChannelView()
        {
            this.InitializeComponent();
        }

        private DevExpress.Mvvm.DelegateCommand commandCreateNewBipolarChannel;
        /// <summary>
        /// Created on first access and cached, so bindings always get the same command instance.
        /// The other commands follow the same pattern.
        /// </summary>
        public DevExpress.Mvvm.DelegateCommand CommandCreateNewBipolarChannel
        {
            get
            {
                if (commandCreateNewBipolarChannel == null)
                {
                    commandCreateNewBipolarChannel = new DevExpress.Mvvm.DelegateCommand(ExecuteCreateNewBipolarChannel, CanExecuteCreateNewBipolarChannel);
                }
                return commandCreateNewBipolarChannel;
            }
        }
        /// <summary>
        /// False in design mode. Otherwise true while the number of External channels in both lists
        /// together is below MaxElementDefinitions.MAX_CHANNELS. Archived channels do not count
        /// toward the limit.
        /// </summary>
        private bool CanExecuteCreateNewBipolarChannel()
        {
            if (DesignerProperties.GetIsInDesignMode(new System.Windows.DependencyObject()))
            {
                return false;
            }

            if (BipolarChannel.FindAll(c => c.ArchivedStatusType == ArchivedStatusType.External).Count +
                GroupChannel.FindAll(c => c.ArchivedStatusType == ArchivedStatusType.External).Count < MaxElementDefinitions.MAX_CHANNELS)
            {
                return true;
            }

            return false;
        }
        /// <summary>
        /// Builds a new External Derivation channel from the first two active electrodes. It is
        /// added at the end of BipolarChannel and ChannelList, and that row is then focused.
        /// </summary>
        private void ExecuteCreateNewBipolarChannel()
        {
            log.Info("new bipolar channel");
            log.Debug("new bipolar channel started");

            List<Electrode> list = ElectrodeList.FindAll(e => e.Active == true);
            List<Electrode> listfantasma = ElectrodeList.FindAll(e => e.Active == false);

            AnalyserChannel bipolarChannel = new AnalyserChannel();
            bipolarChannel.ChannelType = AnalyserChannelType.Derivation;
            bipolarChannel.IsPresent = true;
            bipolarChannel.IDs = new List<long>();
            bipolarChannel.Electrodes = new List<Electrode>();
            try
            {
                // If fewer than two electrodes are active, list[1] or list[0] throws
                // ArgumentOutOfRangeException and the catch block takes over.
                bipolarChannel.IDs.Add(list[0].ID);
                bipolarChannel.IDs.Add(list[1].ID);
                bipolarChannel.Electrodes.Add(list[0]);
                bipolarChannel.Electrodes.Add(list[1]);
            }
            catch
            {
                // Clearing is needed because the first ID and electrode may already have been
                // added before the throw, for example when exactly one electrode is active. If
                // fewer than two inactive electrodes exist, the exception raised in this block is
                // not caught here.
                bipolarChannel.IDs.Clear();
                bipolarChannel.Electrodes.Clear();
                bipolarChannel.IDs.Add(listfantasma[0].ID);
                bipolarChannel.IDs.Add(listfantasma[1].ID);
                bipolarChannel.Electrodes.Add(listfantasma[0]);
                bipolarChannel.Electrodes.Add(listfantasma[1]);
            }
            // A fresh ID, because all later lookups in ChannelList and TrendList match on this ID.
            bipolarChannel.ID = Guid.NewGuid();
            bipolarChannel.Alias = resMgr.GetString("StrNewBipolarChannel");
            bipolarChannel.ArchivedStatusType = ArchivedStatusType.External;
            // Both lists are changed by hand, since adding to ChannelList in place does not run
            // its changed callback.
            BipolarChannel.Add(bipolarChannel);
            ChannelList.Add(bipolarChannel);

            // The source is reassigned and refreshed so the grid shows the added item. MoveLastRow
            // then focuses it, because it was appended at the end.
            gridChannels.ItemsSource = BipolarChannel;
            gridChannels.RefreshData();
            tableViewChannels.MoveLastRow();
            HasChangedChannelView = true;
            log.Debug("new bipolar channel ended");
        }

        private DevExpress.Mvvm.DelegateCommand commandCreateNewChannelGroup;
        public DevExpress.Mvvm.DelegateCommand CommandCreateNewChannelGroup
        {
            get
            {
                if (commandCreateNewChannelGroup == null)
                {
                    commandCreateNewChannelGroup = new DevExpress.Mvvm.DelegateCommand(ExecuteCreateNewChannelGroup, CanExecuteCreateNewChannelGroup);
                }
                return commandCreateNewChannelGroup;
            }
        }
        /// <summary>
        /// Same rule as CanExecuteCreateNewBipolarChannel: the combined count of External channels
        /// must stay below MAX_CHANNELS.
        /// </summary>
        private bool CanExecuteCreateNewChannelGroup()
        {
            if (DesignerProperties.GetIsInDesignMode(new System.Windows.DependencyObject()))
            {
                return false;
            }

            if (BipolarChannel.FindAll(c => c.ArchivedStatusType == ArchivedStatusType.External).Count +
                GroupChannel.FindAll(c => c.ArchivedStatusType == ArchivedStatusType.External).Count < MaxElementDefinitions.MAX_CHANNELS)
            {
                return true;
            }

            return false;
        }
        /// <summary>
        /// Like ExecuteCreateNewBipolarChannel, but with three electrodes. The catch block falls
        /// back to the first three inactive electrodes when fewer than three are active.
        /// </summary>
        private void ExecuteCreateNewChannelGroup()
        {
            log.Info("new channel group");
            log.Debug("new channel group started");


            List<Electrode> list = ElectrodeList.FindAll(e => e.Active == true);
            List<Electrode> listfantasma = ElectrodeList.FindAll(e => e.Active == false);

            AnalyserChannel groupChannel = new AnalyserChannel();
            groupChannel.ChannelType = AnalyserChannelType.Group;
            groupChannel.IsPresent = true;
            groupChannel.IDs = new List<long>();
            groupChannel.Electrodes = new List<Electrode>();
            try
            {
                groupChannel.IDs.Add(list[0].ID);
                groupChannel.IDs.Add(list[1].ID);
                groupChannel.IDs.Add(list[2].ID);
                groupChannel.Electrodes.Add(list[0]);
                groupChannel.Electrodes.Add(list[1]);
                groupChannel.Electrodes.Add(list[2]);
            }
            catch
            {
                // Removes any partial additions made before the index that failed, for example two
                // active electrodes added before list[2] threw.
                groupChannel.IDs.Clear();
                groupChannel.Electrodes.Clear();
                groupChannel.IDs.Add(listfantasma[0].ID);
                groupChannel.IDs.Add(listfantasma[1].ID);
                groupChannel.IDs.Add(listfantasma[2].ID);
                groupChannel.Electrodes.Add(listfantasma[0]);
                groupChannel.Electrodes.Add(listfantasma[1]);
                groupChannel.Electrodes.Add(listfantasma[2]);
            }
            groupChannel.ID = Guid.NewGuid();
            groupChannel.Alias = resMgr.GetString("StrNewChannelGroup");
            groupChannel.ArchivedStatusType = ArchivedStatusType.External;
            GroupChannel.Add(groupChannel);
            ChannelList.Add(groupChannel);

            gridGroupChannels.ItemsSource = GroupChannel;
            gridGroupChannels.RefreshData();
            tableViewGroupChannels.MoveLastRow();
            HasChangedChannelView = true;
            log.Debug("new channel group ended");
        }

        private DevExpress.Mvvm.DelegateCommand commandRemoveBipolarChannel;
        public DevExpress.Mvvm.DelegateCommand CommandRemoveBipolarChannel
        {
            get
            {
                if (commandRemoveBipolarChannel == null)
                {
                    commandRemoveBipolarChannel = new DevExpress.Mvvm.DelegateCommand(ExecuteRemoveBipolarChannel, CanExecuteRemoveBipolarChannel);
                }
                return commandRemoveBipolarChannel;
            }
        }
        /// <summary>
        /// True only when the selected row is not Archived, more than one External bipolar channel
        /// exists (so at least one stays), and no trend refers to the row's ID.
        /// </summary>
        private bool CanExecuteRemoveBipolarChannel()
        {
            if (DesignerProperties.GetIsInDesignMode(new System.Windows.DependencyObject()))
            {
                return false;
            }

            var currentBipolarChannel = gridChannels.SelectedItem as AnalyserChannel;
            if (currentBipolarChannel == null)
            {
                return false;
            }

            if (currentBipolarChannel.ArchivedStatusType == ArchivedStatusType.Archived)
            {
                return false;
            }

            if (BipolarChannel.FindAll(c => c.ArchivedStatusType == ArchivedStatusType.External).Count > 1 &&
                TrendList.FindAll(t => t.Channel.ID == currentBipolarChannel.ID).Count == 0)
            {
                return true;
            }

            return false;
        }
        /// <summary>
        /// After a Yes in the confirmation box, removes the selected channel by ID from ChannelList
        /// and BipolarChannel, then selects the row that was above it.
        /// </summary>
        private void ExecuteRemoveBipolarChannel()
        {
            if (DXMessageBox.Show(resMgr.GetString("StrWantToRemoveBipolarChannel"), "", MessageBoxButton.YesNo, MessageBoxImage.Warning) == MessageBoxResult.Yes)
            {
                log.Info("remove bipolar channel");
                log.Debug("remove bipolar channel started");
                // The index is taken before removal, because once the item is gone IndexOf would
                // return -1.
                int ind = BipolarChannel.IndexOf(gridChannels.SelectedItem as AnalyserChannel);

                ChannelList.Remove(ChannelList.Find(c => c.ID == (gridChannels.SelectedItem as AnalyserChannel).ID));
                BipolarChannel.Remove(BipolarChannel.Find(c => c.ID == (gridChannels.SelectedItem as AnalyserChannel).ID));
                gridChannels.ItemsSource = BipolarChannel;
                gridChannels.RefreshData();

                // Example: removing row 3 selects the new row 2. Removing row 0 makes the index
                // -1, which throws, so the first remaining row is selected instead.
                try
                {
                    SelectedChannelItem = BipolarChannel[ind - 1];
                }
                catch
                {
                    SelectedChannelItem = BipolarChannel.First();
                }
                gridChannels.SelectedItem = SelectedChannelItem;
                HasChangedChannelView = true;
                log.Debug("remove bipolar channel ended");
            }
        }

        private DevExpress.Mvvm.DelegateCommand commandRemoveChannelGroup;
        public DevExpress.Mvvm.DelegateCommand CommandRemoveChannelGroup
        {
            get
            {
                if (commandRemoveChannelGroup == null)
                {
                    commandRemoveChannelGroup = new DevExpress.Mvvm.DelegateCommand(ExecuteRemoveChannelGroup, CanExecuteRemoveChannelGroup);
                }
                return commandRemoveChannelGroup;
            }
        }
        /// <summary>
        /// Same conditions as CanExecuteRemoveBipolarChannel, applied to the selected group row and
        /// the External group channels.
        /// </summary>
        private bool CanExecuteRemoveChannelGroup()
        {
            if (DesignerProperties.GetIsInDesignMode(new System.Windows.DependencyObject()))
            {
                return false;
            }

            var currentGroupChannel = gridGroupChannels.SelectedItem as AnalyserChannel;
            if (currentGroupChannel == null)
            {
                return false;
            }

            if (currentGroupChannel.ArchivedStatusType == ArchivedStatusType.Archived)
            {
                return false;
            }

            if (GroupChannel.FindAll(c => c.ArchivedStatusType == ArchivedStatusType.External).Count > 1 &&
                TrendList.FindAll(t => t.Channel.ID == currentGroupChannel.ID).Count == 0)
            {
                return true;
            }

            return false;
        }
        /// <summary>
        /// Group version of ExecuteRemoveBipolarChannel. It confirms, removes the row by ID from
        /// both lists, and selects the previous row or else the first one.
        /// </summary>
        private void ExecuteRemoveChannelGroup()
        {
            if (DXMessageBox.Show(resMgr.GetString("StrWantToRemoveChannelGroup"), "", MessageBoxButton.YesNo, MessageBoxImage.Warning) == MessageBoxResult.Yes)
            {
                log.Info("remove channel group");
                log.Debug("remove channel group started");
                // Taken before removal, like ind in ExecuteRemoveBipolarChannel.
                int ind = GroupChannel.IndexOf(gridGroupChannels.SelectedItem as AnalyserChannel);

                ChannelList.Remove(ChannelList.Find(c => c.ID == (gridGroupChannels.SelectedItem as AnalyserChannel).ID));
                GroupChannel.Remove(GroupChannel.Find(c => c.ID == (gridGroupChannels.SelectedItem as AnalyserChannel).ID));
                gridGroupChannels.ItemsSource = GroupChannel;
                gridGroupChannels.RefreshData();

                try
                {
                    SelectedGroupChannelItem = GroupChannel[ind - 1];
                }
                catch
                {
                    SelectedGroupChannelItem = GroupChannel.First();
                }
                gridGroupChannels.SelectedItem = SelectedGroupChannelItem;
                HasChangedChannelView = true;
                log.Debug("remove channel group ended");
            }
        }

        #endregion

        #region Events Custom Column Data
        /// <summary>
        /// Fills the unbound columns by indexing BipolarChannel with the source row index, so
        /// BipolarChannel must be the grid's source in the same order. Both electrode columns show
        /// NotInvertingInputLabel. Column 1 reads slot 1, which the non-inverting combo writes, and
        /// column 2 reads slot 0, which the inverting combo writes.
        /// </summary>
        private void gridChannels_CustomUnboundColumnData(object sender, GridColumnDataEventArgs e)
        {
            var bipolarChannel = BipolarChannel[e.ListSourceRowIndex];

            switch (e.Column.FieldName)
            {
                case "LabelElectrode1":
                    {
                        e.Value = bipolarChannel.Electrodes[1].NotInvertingInputLabel;
                        break;
                    }
                case "LabelElectrode2":
                    {
                        e.Value = bipolarChannel.Electrodes[0].NotInvertingInputLabel;
                        break;
                    }
                case "ChannelType":
                    {
                        e.Value = bipolarChannel.ChannelType.ToString();
                        break;
                    }
            }
        }

        private void gridGroupChannels_CustomUnboundColumnData(object sender, GridColumnDataEventArgs e)
        {
            // Row lookup by source index, as in the bipolar grid, so GroupChannel must be the
            // source of gridGroupChannels.
            var groupChannel = GroupChannel[e.ListSourceRowIndex];

            switch (e.Column.FieldName)
            {
                case "LabelGroup":
                    {
                        // Joins the non-inverting labels in order with ";". For example,
                        // electrodes labelled A, B and C show "A;B;C". The channel needs at least
                        // one electrode, because index 0 is read unconditionally.
                        var data = groupChannel.Electrodes[0].NotInvertingInputLabel;
                        for (int ind = 1; ind < groupChannel.Electrodes.Count; ind++)
                        {
                            data += ";" + groupChannel.Electrodes[ind].NotInvertingInputLabel;
                        }

                        e.Value = data;
                        break;
                    }
            }
        }

        #endregion

        #region combo events
        /// <summary>
        /// Parses the chosen name into AnalyserChannelType and sets it on the focused bipolar row.
        /// If parsing fails the type is left as it was, but the change flag is still set and the
        /// row is still refreshed.
        /// </summary>
        private void comboChannelType_SelectedIndexChanged(object sender, RoutedEventArgs e)
        {
            ComboBoxEdit combo = sender as ComboBoxEdit;

            var channel = gridChannels.CurrentItem as AnalyserChannel;
            if (channel == null)
            {
                return;
            }
            HasChangedChannelView = true;

            AnalyserChannelType chanType;
            if (Enum.TryParse<AnalyserChannelType>((string)combo.SelectedItem, out chanType))
            {
                channel.ChannelType = chanType;
            }

            gridChannels.RefreshRow(gridChannels.View.FocusedRowHandle);
            gridChannels.RefreshData();
        }

        /// <summary>
        /// Fills the type combo with ChannelTypeList each time the editor opens.
        /// </summary>
        private void comboChannelType_EditorActivated(object sender, RoutedEventArgs e)
        {
            ComboBoxEdit combo = sender as ComboBoxEdit;

            var channel = gridChannels.CurrentItem;

            combo.ItemsSource = ChannelTypeList;
        }

        /// <summary>
        /// Replaces the focused group channel's electrodes with the selected input entries, in
        /// selection order. An empty selection returns early and leaves the group's current
        /// electrodes unchanged.
        /// </summary>
        private void comboLabelGroupDefinitions_EditValueChanged(object sender, EditValueChangedEventArgs e)
        {
            log.Debug("group definition editvalue changed");

            // The new value is cast to a List<object> whose items are InputChannel. Any other
            // shape makes the cast throw.
            List<object> list = (List<object>)e.NewValue;

            if (list.Count == 0)
            {
                return;
            }


            // The channel is found in ChannelList by the focused row's ID. This is the same object
            // as the grid row, so the Clear and Add calls below show in both lists.
            var currentChannel = ChannelList.Find(c => c.ID == ((gridGroupChannels.CurrentItem as AnalyserChannel)).ID);

            currentChannel.Electrodes.Clear();
            currentChannel.IDs.Clear();
            
            foreach (var item in list)
            {
                // Each selected entry is mapped to an input entry and then to the Electrode with
                // the same ID in ElectrodeList.
                var inputchannel = InputChannels.Find(t => t.ID == ((InputChannel)item).ID);

                var electr = ElectrodeList.Find(el => el.ID == inputchannel.ID);
                currentChannel.Electrodes.Add(electr);
                currentChannel.IDs.Add(electr.ID);
            }
            
            // Only External trends are updated. They are given the channel's own list instances,
            // so later edits to this channel's Electrodes and IDs also show in those trends.
            foreach (var trendToUpdate in TrendList.FindAll(t => t.Channel.ID == currentChannel.ID && t.ArchivedStatusType == ArchivedStatusType.External).ToList())
            {
                trendToUpdate.Channel.Electrodes = currentChannel.Electrodes;
                trendToUpdate.Channel.IDs = currentChannel.IDs;
            }

            HasChangedChannelView = true;
        }

        /// <summary>
        /// Sets slot 1 of the focused bipolar channel, following the chain selected input entry →
        /// InputChannels by ID → Electrode by ID. The same slot is also written in matching
        /// External trends.
        /// </summary>
        private void comboLabelNotInverting_SelectedIndexChanged(object sender, RoutedEventArgs e)
        {
            log.Debug("LabelNotInverting selected index changed");

            var source = (sender as ComboBoxEdit);

            var currentChannel = ChannelList.Find(c => c.ID == ((gridChannels.CurrentItem as AnalyserChannel)).ID);

            var inputchannel = InputChannels.Find(t => t.ID == (source.SelectedItem as InputChannel).ID);

            var electr = ElectrodeList.Find(el => el.ID == inputchannel.ID);
            currentChannel.Electrodes[1] = electr;
            currentChannel.IDs[1] = electr.ID;

            // Here the trends' own lists are changed item by item, unlike the group handler, which
            // replaces the list references.
            foreach (var trendToUpdate in TrendList.FindAll(t => t.Channel.ID == currentChannel.ID && t.ArchivedStatusType == ArchivedStatusType.External).ToList())
            {
                trendToUpdate.Channel.Electrodes[1] = electr;
                trendToUpdate.Channel.IDs[1] = electr.ID;
            }

            HasChangedChannelView = true;
        }

        /// <summary>
        /// Same as the non-inverting handler, but for slot 0, which the second electrode column
        /// displays.
        /// </summary>
        private void comboLabelInverting_SelectedIndexChanged(object sender, RoutedEventArgs e)
        {
            log.Debug("LabelInverting selected index changed");

            ComboBoxEdit source = (sender as ComboBoxEdit);

            var currentChannel = ChannelList.Find(c => c.ID == ((gridChannels.CurrentItem as AnalyserChannel)).ID);

            var inputchannel = InputChannels.Find(t => t.ID == (source.SelectedItem as InputChannel).ID);
            
            var electr = ElectrodeList.Find(el => el.ID == inputchannel.ID);
            currentChannel.Electrodes[0] = electr;
            currentChannel.IDs[0] = electr.ID;

            foreach (var trendToUpdate in TrendList.FindAll(t => t.Channel.ID == currentChannel.ID && t.ArchivedStatusType == ArchivedStatusType.External).ToList())
            {
                trendToUpdate.Channel.Electrodes[0] = electr;
                trendToUpdate.Channel.IDs[0] = electr.ID;
            }

            HasChangedChannelView = true;
        }

        #endregion

        /// <summary>
        /// Copies an alias edit to ChannelList and to External trends when the column's field name
        /// equals the localized StrAlias string and the value is non-null. The change flag is set
        /// for every column.
        /// </summary>
        private void tableViewChannels_CellValueChanged(object sender, CellValueChangedEventArgs e)
        {
            if (e.Column.FieldName == resMgr.GetString("StrAlias") && e.Value != null)
            {
                ChannelList.Find(p => p.ID == ((gridChannels.SelectedItem as AnalyserChannel)).ID).Alias = e.Value.ToString();
                foreach (var item in TrendList.FindAll(t => t.Channel.ID == (gridChannels.SelectedItem as AnalyserChannel).ID && t.ArchivedStatusType == ArchivedStatusType.External).ToList())
                {
                    item.Channel.Alias = e.Value.ToString();
                }
            }
            HasChangedChannelView = true;
        }

        /// <summary>
        /// Group grid version of tableViewChannels_CellValueChanged, with the same field name test
        /// and trend update.
        /// </summary>
        private void tableViewGroupChannels_CellValueChanged(object sender, CellValueChangedEventArgs e)
        {

            if (e.Column.FieldName == resMgr.GetString("StrAlias") && e.Value != null)
            {
                ChannelList.Find(p => p.ID == ((gridGroupChannels.SelectedItem as AnalyserChannel)).ID).Alias = e.Value.ToString();
                foreach (var item in TrendList.FindAll(t => t.Channel.ID == (gridGroupChannels.SelectedItem as AnalyserChannel).ID  && t.ArchivedStatusType == ArchivedStatusType.External).ToList())
                {
                    item.Channel.Alias = e.Value.ToString();
                }
            }
            HasChangedChannelView = true;
        }

        /// <summary>
        /// Selects the first row of each grid when the control loads, except in design mode.
        /// First() throws on an empty list, so both BipolarChannel and GroupChannel need at least
        /// one channel by then.
        /// </summary>
        private void channelViewUserControl_Loaded(object sender, RoutedEventArgs e)
        {
            if (DesignerProperties.GetIsInDesignMode(new System.Windows.DependencyObject()))
            {
                return;
            }

            gridChannels.SelectedItem = BipolarChannel.First();
            SelectedChannelItem = BipolarChannel.First();
            gridGroupChannels.SelectedItem = GroupChannel.First();
            SelectedGroupChannelItem = GroupChannel.First();
        }

        /// <summary>
        /// Stores each column width as a fraction of the grid width minus the splitter. For
        /// example, a 1005 px grid with 400 px and 600 px columns gives 0.4 and 0.6. Each
        /// assignment runs SetColumns and, through the two-way binding, reaches the source.
        /// </summary>
        private void GridSplitter_DragCompleted(object sender, DragCompletedEventArgs e)
        {
            MonopolarChannelsColumnWidth = (columnMonopolar.ActualWidth / (mainGrid.ActualWidth - splitterSize));
            GroupChannelsColumnWidth = (columnGroup.ActualWidth / (mainGrid.ActualWidth - splitterSize));
        }

        private void channelViewUserControl_Unloaded(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// Width subtracted from mainGrid.ActualWidth before the fractions are computed in
        /// GridSplitter_DragCompleted.
        /// </summary>
        private const double splitterSize = 5.0;

        /// <summary>
        /// Replaces the enum name shown in the ArchivedStatusType column with the localized text
        /// for Archived and External. Any other value keeps its default text.
        /// </summary>
        private void gridChannels_CustomColumnDisplayText(object sender, CustomColumnDisplayTextEventArgs e)
        {
            if (e.Column.FieldName == nameof(AnalyserChannel.ArchivedStatusType) && e.Value != null)
            {
                switch (e.Value.ToString())
                {
                    case nameof(ArchivedStatusType.Archived):
                        e.DisplayText = resMgr.GetString("StrArchived");
                        break;
                    case "External":
                        e.DisplayText = resMgr.GetString("StrExternal");
                        break;
                }
            }
        }

        private void gridGroupChannels_CustomColumnDisplayText(object sender, CustomColumnDisplayTextEventArgs e)
        {
            if (e.Column.FieldName == nameof(AnalyserChannel.ArchivedStatusType) && e.Value != null)
            {
                switch (e.Value.ToString())
                {
                    case nameof(ArchivedStatusType.Archived):
                        e.DisplayText = resMgr.GetString("StrArchived");
                        break;
                    case "External":
                        e.DisplayText = resMgr.GetString("StrExternal");
                        break;
                }
            }
        }

        /// <summary>
        /// Cancels editing when no row is selected or the selected row is Archived, so archived
        /// channels stay read-only in the grid.
        /// </summary>
        private void tableViewChannels_ShowingEditor(object sender, ShowingEditorEventArgs e)
        {
            var channel = (gridChannels.SelectedItem as AnalyserChannel);
            if (channel == null)
            {
                e.Cancel = true;
                return;
            }

            if (((gridChannels.SelectedItem as AnalyserChannel)).ArchivedStatusType == ArchivedStatusType.Archived)
            {
                e.Cancel = true;
            }
        }

        /// <summary>
        /// Group grid version of tableViewChannels_ShowingEditor: no editor opens without a
        /// selection or on an Archived row.
        /// </summary>
        private void tableViewGroupChannels_ShowingEditor(object sender, ShowingEditorEventArgs e)
        {
            var channel = (gridGroupChannels.SelectedItem as AnalyserChannel);
            if (channel == null)
            {
                e.Cancel = true;
                return;
            }

            if (((gridGroupChannels.SelectedItem as AnalyserChannel)).ArchivedStatusType == ArchivedStatusType.Archived)
            {
                e.Cancel = true;
            }
        }

        /// <summary>
        /// Loads the selected channel's current alias into the text editor when it opens. Nothing
        /// is loaded when no row is selected.
        /// </summary>
        private void aliasBipolarChannel_EditorActivated(object sender, RoutedEventArgs e)
        {
            TextEdit source = (sender as TextEdit);

            var currentChannel = ((gridChannels.SelectedItem as AnalyserChannel));

            if (currentChannel == null)
            {
                return;
            }

            source.EditValue = currentChannel.Alias;
        }

        /// <summary>
        /// Writes the alias straight onto the selected channel object, which is shared with
        /// ChannelList. Unlike the CellValueChanged handlers, this does not touch TrendList.
        /// </summary>
        private void aliasBipolarChannel_EditValueChanged(object sender, EditValueChangedEventArgs e)
        {
            var currentChannel = ((gridChannels.SelectedItem as AnalyserChannel));

            if (currentChannel == null)
            {
                return;
            }

            currentChannel.Alias = (string)e.NewValue;
            HasChangedChannelView = true;
        }

        /// <summary>
        /// Rejects a null or empty alias and any alias longer than MAX_CHANNEL_NAME_LENGTH, marking
        /// it as a critical error with the localized StrInvalidName text. Any exception thrown
        /// during the check is logged at debug level and not rethrown.
        /// </summary>
        private void aliasChannel_Validate(object sender, ValidationEventArgs e)
        {
            try
            {
                var val = e.Value as string;
                if (val == null || val == string.Empty || val.Length > MAX_CHANNEL_NAME_LENGTH)
                {
                    e.IsValid = false;
                    e.Handled = true;
                    e.ErrorType = DevExpress.XtraEditors.DXErrorProvider.ErrorType.Critical;
                    e.ErrorContent = resMgr.GetString("StrInvalidName");
                }
            }
            catch (Exception ex)
            {
                log.DebugFormat("error in channel alias validation {0}", ex.Message);
            }

        }

        /// <summary>
        /// Group grid version of aliasBipolarChannel_EditorActivated.
        /// </summary>
        private void aliasChannelGroup_EditorActivated(object sender, RoutedEventArgs e)
        {
            TextEdit source = (sender as TextEdit);

            var currentChannel = ((gridGroupChannels.SelectedItem as AnalyserChannel));

            if (currentChannel == null)
            {
                return;
            }

            source.EditValue = currentChannel.Alias;
        }

        /// <summary>
        /// Group grid version of aliasBipolarChannel_EditValueChanged: it sets the alias on the
        /// selected group channel and raises the change flag, without touching TrendList.
        /// </summary>
        private void aliasChannelGroup_EditValueChanged(object sender, EditValueChangedEventArgs e)
        {
            var currentChannel = ((gridGroupChannels.SelectedItem as AnalyserChannel));

            if (currentChannel == null)
            {
                return;
            }

            currentChannel.Alias = (string)e.NewValue;
            HasChangedChannelView = true;
        }
    }
}
