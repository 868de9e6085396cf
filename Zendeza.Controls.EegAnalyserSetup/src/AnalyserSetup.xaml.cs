/*
 * Code-behind for a WPF user control that edits the analyser setup. Protocol, trend, index,
 * channel, frequency band, alarm and electrode lists, plus five column widths, are exposed as
 * dependency properties that a host binds to. Toolbar Save, or answering Yes to the
 * unsaved-changes prompt when the hosting window closes, calls SaveChanges. SaveChanges replaces
 * five of the lists with new list objects, runs CommandSave, clears HasChanged and sends an audit
 * event. The Loaded handler must run first, because it captures the hosting window that the Close
 * button and the closing prompt depend on.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Zendeza.Framework.Graphics;
using System.Windows.Threading;
using System.Reflection;
using System.Windows.Documents;
using System.Windows.Media.Animation;
using System.ComponentModel;
using Zendeza.Domain.Entities;
using Common.Logging;
using DevExpress.Xpf.Bars;
using System.Resources;
using Zendeza.EegReviewX.Services;
using DevExpress.Xpf.Core;
using Zendeza.Framework.Utility;

namespace Zendeza.Controls.EegAnalyserSetup
{
    /// <summary>
    /// Interaction logic for AnalyserSetup.xaml
    /// </summary>
    public partial class AnalyserSetup : UserControl
    {
        /// <summary>
        /// Shared by every instance; debug messages trace the load, close, save and copy steps, and
        /// info messages record button clicks.
        /// </summary>
        private static readonly ILog log = LogManager.GetLogger ("filelogger");
        /// <summary>
        /// Resources come from the assembly holding this control; the closing prompt reads its
        /// "StrWantToSave" text from here.
        /// </summary>
        private readonly ResourceManager resMgr = ResourceHelper.GetResourceManagerFromAssembly (Assembly.GetExecutingAssembly ());
        /// <summary>
        /// Set only in userControl_Loaded, so it is null until the control has loaded into a
        /// window; barButtonClose_Click and the Closing subscription both depend on it.
        /// </summary>
        private Window parentWindow;

        #region Properties

        /// <summary>
        /// The five column-width properties default to 1, 3, 1.5, 1 and 2. They bind two-way by
        /// default, so a width changed inside the control is written back to the bound source
        /// without setting Mode=TwoWay in XAML.
        /// </summary>
        public static readonly DependencyProperty LayoutsColumnWidthProperty =
            DependencyProperty.Register ("LayoutsColumnWidth", typeof (double), typeof (AnalyserSetup), new FrameworkPropertyMetadata (1D,
                        FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        public double LayoutsColumnWidth
        {
            get { return (double) GetValue (LayoutsColumnWidthProperty); }
            set { SetValue (LayoutsColumnWidthProperty, value); }
        }

        public static readonly DependencyProperty CellsColumnWidthProperty =
            DependencyProperty.Register ("CellsColumnWidth", typeof (double), typeof (AnalyserSetup), new FrameworkPropertyMetadata (3D,
                        FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        public double CellsColumnWidth
        {
            get { return (double) GetValue (CellsColumnWidthProperty); }
            set { SetValue (CellsColumnWidthProperty, value); }
        }

        public static readonly DependencyProperty CellLayoutsColumnWidthProperty =
            DependencyProperty.Register ("CellLayoutsColumnWidth", typeof (double), typeof (AnalyserSetup), new FrameworkPropertyMetadata (1.5,
                        FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        public double CellLayoutsColumnWidth
        {
            get { return (double) GetValue (CellLayoutsColumnWidthProperty); }
            set { SetValue (CellLayoutsColumnWidthProperty, value); }
        }

        public static readonly DependencyProperty MonopolarChannelsColumnWidthProperty =
            DependencyProperty.Register ("MonopolarChannelsColumnWidth", typeof (double), typeof (AnalyserSetup), new FrameworkPropertyMetadata (1D,
                        FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        public double MonopolarChannelsColumnWidth
        {
            get { return (double) GetValue (MonopolarChannelsColumnWidthProperty); }
            set { SetValue (MonopolarChannelsColumnWidthProperty, value); }
        }

        public static readonly DependencyProperty GroupChannelsColumnWidthProperty =
            DependencyProperty.Register ("GroupChannelsColumnWidth", typeof (double), typeof (AnalyserSetup), new FrameworkPropertyMetadata (2D,
                        FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        public double GroupChannelsColumnWidth
        {
            get { return (double) GetValue (GroupChannelsColumnWidthProperty); }
            set { SetValue (GroupChannelsColumnWidthProperty, value); }
        }

        /// <summary>
        /// The list properties start as null and are expected to be supplied by binding.
        /// SaveChanges throws ArgumentNullException if the protocol, trend, channel, frequency band
        /// or index list is still null when it runs.
        /// </summary>
        public static readonly DependencyProperty AnalyserProtocolListProperty =
            DependencyProperty.Register ("AnalyserProtocolList", typeof (List<AnalyserProtocol>), typeof (AnalyserSetup),
                new FrameworkPropertyMetadata (null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        public List<AnalyserProtocol> AnalyserProtocolList
        {
            get { return (List<AnalyserProtocol>) GetValue (AnalyserProtocolListProperty); }
            set { SetValue (AnalyserProtocolListProperty, value); }
        }

        /// <summary>
        /// Defaults to Guid.Empty and binds two-way; nothing in this code-behind reads or writes
        /// it.
        /// </summary>
        public static readonly DependencyProperty SelectedAnalyserProtocolIDProperty =
            DependencyProperty.Register ("SelectedAnalyserProtocolID", typeof (Guid), typeof (AnalyserSetup),
                new FrameworkPropertyMetadata (Guid.Empty, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        public Guid SelectedAnalyserProtocolID
        {
            get { return (Guid) GetValue (SelectedAnalyserProtocolIDProperty); }
            set { SetValue (SelectedAnalyserProtocolIDProperty, value); }
        }

        public static readonly DependencyProperty AnalyserTrendDefinitionListProperty =
            DependencyProperty.Register ("AnalyserTrendDefinitionList", typeof (List<AnalyserTrendDefinition>), typeof (AnalyserSetup),
                new FrameworkPropertyMetadata (null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        public List<AnalyserTrendDefinition> AnalyserTrendDefinitionList
        {
            get { return (List<AnalyserTrendDefinition>) GetValue (AnalyserTrendDefinitionListProperty); }
            set { SetValue (AnalyserTrendDefinitionListProperty, value); }
        }

        public static readonly DependencyProperty AnalyserIndexDefinitionListProperty =
            DependencyProperty.Register ("AnalyserIndexDefinitionList", typeof (List<AnalyserIndexDefinition>), typeof (AnalyserSetup),
                new FrameworkPropertyMetadata (null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        public List<AnalyserIndexDefinition> AnalyserIndexDefinitionList
        {
            get { return (List<AnalyserIndexDefinition>) GetValue (AnalyserIndexDefinitionListProperty); }
            set { SetValue (AnalyserIndexDefinitionListProperty, value); }
        }

        public static readonly DependencyProperty SelectedAnalyserTrendDefinitionIDProperty =
            DependencyProperty.Register ("SelectedAnalyserTrendDefinitionID", typeof (Guid), typeof (AnalyserSetup),
                new FrameworkPropertyMetadata (Guid.Empty, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        public Guid SelectedAnalyserTrendDefinitionID
        {
            get { return (Guid) GetValue (SelectedAnalyserTrendDefinitionIDProperty); }
            set { SetValue (SelectedAnalyserTrendDefinitionIDProperty, value); }
        }

        public static readonly DependencyProperty AnalyserChannelListProperty =
            DependencyProperty.Register ("AnalyserChannelList", typeof (List<AnalyserChannel>), typeof (AnalyserSetup),
                new FrameworkPropertyMetadata (null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        public List<AnalyserChannel> AnalyserChannelList
        {
            get { return (List<AnalyserChannel>) GetValue (AnalyserChannelListProperty); }
            set { SetValue (AnalyserChannelListProperty, value); }
        }

        public static readonly DependencyProperty AnalyserFrequencyBandsProperty =
            DependencyProperty.Register ("AnalyserFrequencyBands", typeof (List<FrequencyBand>), typeof (AnalyserSetup),
                new FrameworkPropertyMetadata (null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        public List<FrequencyBand> AnalyserFrequencyBands
        {
            get { return (List<FrequencyBand>) GetValue (AnalyserFrequencyBandsProperty); }
            set { SetValue (AnalyserFrequencyBandsProperty, value); }
        }

        public static readonly DependencyProperty AnalyserAlarmDefinitionListProperty =
            DependencyProperty.Register ("AnalyserAlarmDefinitionList", typeof (List<AnalyserAlarmDefinition>), typeof (AnalyserSetup),
                new FrameworkPropertyMetadata (null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        public List<AnalyserAlarmDefinition> AnalyserAlarmDefinitionList
        {
            get { return (List<AnalyserAlarmDefinition>) GetValue (AnalyserAlarmDefinitionListProperty); }
            set { SetValue (AnalyserAlarmDefinitionListProperty, value); }
        }

        public static readonly DependencyProperty ElectrodesProperty =
            DependencyProperty.Register ("Electrodes", typeof (List<Electrode>), typeof (AnalyserSetup),
                new FrameworkPropertyMetadata (null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        public List<Electrode> Electrodes
        {
            get { return (List<Electrode>) GetValue (ElectrodesProperty); }
            set { SetValue (ElectrodesProperty, value); }
        }

        /// <summary>
        /// Registered without BindsTwoWayByDefault, unlike the other data properties. It gates both
        /// saving paths; this file only ever sets it to false, after a save.
        /// </summary>
        public static readonly DependencyProperty HasChangedProperty =
            DependencyProperty.Register ("HasChanged", typeof (bool), typeof (AnalyserSetup),
                                         new PropertyMetadata (false));

        public bool HasChanged
        {
            get { return (bool) GetValue (HasChangedProperty); }
            set { SetValue(HasChangedProperty, value); }
        }

        /// <summary>
        /// Optional command run by SaveChanges after the lists are replaced; when it is null the
        /// lists are still replaced, and HasChanged is still cleared.
        /// </summary>
        public static readonly DependencyProperty CommandSaveProperty =
            DependencyProperty.Register ("CommandSave", typeof (ICommand), typeof (AnalyserSetup), new PropertyMetadata (null));

        [Category ("Custom")]
        public ICommand CommandSave
        {
            get { return (ICommand) GetValue (CommandSaveProperty); }
            set { SetValue (CommandSaveProperty, value); }
        }
        #endregion

        public AnalyserSetup()
        {
            InitializeComponent ();
        }

        /// <summary>
        /// Runs each time the control raises Loaded. It resolves the window that hosts the control
        /// and subscribes to that window's Closing event so pending edits can be offered for
        /// saving.
        /// </summary>
        private void userControl_Loaded (object sender, RoutedEventArgs e)
        {
            log.Debug ("AnalyserSetup user control loading");
            // Window.GetWindow walks up to the containing Window. The Close button and the closing
            // prompt both need that window.
            parentWindow = Window.GetWindow (this);
            parentWindow.Closing += new System.ComponentModel.CancelEventHandler(parentWindow_Closing);
            log.Debug ("AnalyserSetup user control loaded");
        }

        /// <summary>
        /// When there are unsaved changes the user chooses Yes, No or Cancel. Yes saves and lets
        /// the window close, No closes without saving, and Cancel keeps the window open. With no
        /// changes the window closes without a prompt.
        /// </summary>
        private void parentWindow_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            log.Debug ("AnalyserSetup parent window closing");
            
            if (HasChanged)
            {
                MessageBoxResult result = DXMessageBox.Show (resMgr.GetString ("StrWantToSave"), "", MessageBoxButton.YesNoCancel,
                                                    MessageBoxImage.Exclamation);

               // No has no case, so it falls through and the close goes ahead with the edits
               // discarded.
               switch (result)
                {
                    case MessageBoxResult.Cancel:
						// Setting Cancel on the CancelEventArgs stops the window from closing, so
						// the control and its edits stay on screen.
						e.Cancel = true;
                        break;
                    case MessageBoxResult.Yes:
                        // The save runs synchronously inside the Closing handler, so CommandSave
                        // finishes before the window goes away.
                        SaveChanges ();
                        break;
                }
            }
            log.Debug ("AnalyserSetup parent window closed");
        }

        /// <summary>
        /// The toolbar Save button only saves when HasChanged is true. A click with no pending
        /// changes runs no command and sends no audit event.
        /// </summary>
        private void barButtonSave_Click(object sender, ItemClickEventArgs e)
        {
            log.Info ("Analyser setup Button Save");
            if (HasChanged)
            {
                SaveChanges ();
            }
        }

        /// <summary>
        /// The order matters. The lists are replaced first, then CommandSave runs against the new
        /// values, then HasChanged is cleared so the closing prompt does not ask again, and last
        /// the audit event is sent. An exception from any copy stops the sequence before the
        /// command runs.
        /// </summary>
        private void SaveChanges ()
        {
			log.Debug ("AnalyserSetup saving changes");
            // Each copy builds a new List holding the same item objects. Because the new list is a
            // different reference, SetValue registers a change and the two-way binding pushes it
            // to the source. Reassigning the same list object would not raise a change.
            AnalyserProtocolList = CopyAllProtocols(AnalyserProtocolList);
            AnalyserTrendDefinitionList = CopyAllTrends(AnalyserTrendDefinitionList);
            AnalyserChannelList = CopyAllChannels(AnalyserChannelList);
            AnalyserFrequencyBands = CopyAllFrequencyBands(AnalyserFrequencyBands);
            AnalyserIndexDefinitionList = CopyAllUserIndexes(AnalyserIndexDefinitionList);
            // The command receives a null parameter, so it must read the saved data from its own
            // bound state.
            if (CommandSave != null)
            {
                CommandSave.Execute (null);
            }

            // Cleared only after CommandSave returns. If the command throws, the flag stays true
            // and no audit event is sent.
            HasChanged = false;
			log.Debug ("AnalyserSetup saved changes");

            // Recorded after every save, whether it comes from the Save button or the closing
            // prompt. The event code is AuditEvent.SettingsChanged, with the same text passed for
            // both string arguments.
            AuditLogService.Instance.SendEvent(
                (int) AuditEvent.SettingsChanged,
                "Modify Analyser Setup",
                "Modify Analyser Setup");
        }

        private void barButtonClose_Click(object sender, ItemClickEventArgs e)
        {
            log.Info ("Analyser setup Button Close");
            // Closing the window raises Closing, so parentWindow_Closing still prompts for unsaved
            // changes. Cancel there leaves the window open.
            parentWindow.Close ();
        }

        /// <summary>
        /// Copy protocols list
        /// </summary>
        private List<AnalyserProtocol> CopyAllProtocols(List<AnalyserProtocol> listSource)
        {
			// Shallow copy: a null source throws ArgumentNullException, an empty source gives an
			// empty new list, and three items give a new list of the same three object references
			// in the same order.
			log.Debug ("AnalyserSetup copying all protocols");
            if (listSource == null)
            { throw new ArgumentNullException("listSource"); }

            // Capacity is set to the source count so the list does not grow while it fills.
            List<AnalyserProtocol> copyList = new List<AnalyserProtocol>(listSource.Count);

            foreach (AnalyserProtocol item in listSource)
            {
                copyList.Add (item);
            }
			log.Debug ("AnalyserSetup copied all protocols");
            return copyList;
        }

        /// <summary>
        /// Copy trend list
        /// </summary>
        private List<AnalyserTrendDefinition> CopyAllTrends(List<AnalyserTrendDefinition> listSource)
        {
			// Same shallow copy as CopyAllProtocols for trend definitions: null throws, and the
			// items are shared with the source list rather than cloned.
			log.Debug ("AnalyserSetup copying all trends");
            if (listSource == null)
            { throw new ArgumentNullException("listSource"); }

            List<AnalyserTrendDefinition> copyList = new List<AnalyserTrendDefinition>(listSource.Count);

            foreach (AnalyserTrendDefinition item in listSource)
            {
                copyList.Add (item);
            }
			log.Debug ("AnalyserSetup copied all trends");
			return copyList;
		}

		/// <summary>
		/// Copy index list
		/// </summary>
		private List<AnalyserIndexDefinition> CopyAllUserIndexes (List<AnalyserIndexDefinition> listSource)
		{
			// Shallow copy of the index definitions; called last in SaveChanges, so a null index
			// list throws only after the four earlier lists have already been replaced.
			log.Debug ("AnalyserSetup copying all indexes");
			if (listSource == null) { throw new ArgumentNullException ("listSource"); }

			List<AnalyserIndexDefinition> copyList = new List<AnalyserIndexDefinition> (listSource.Count);

			foreach (AnalyserIndexDefinition item in listSource) {
				copyList.Add (item);
			}
			log.Debug ("AnalyserSetup copied all indexes");
			return copyList;
		}

		/// <summary>
		/// Copy channel list
		/// </summary>
		private List<AnalyserChannel> CopyAllChannels(List<AnalyserChannel> listSource)
        {
			// Shallow copy of the channel list. Edits made to a channel object remain visible
			// through both the old and the new list.
			log.Debug ("AnalyserSetup copying all channels");
			if (listSource == null)
            { throw new ArgumentNullException("listSource"); }

            List<AnalyserChannel> copyList = new List<AnalyserChannel>(listSource.Count);

            foreach (AnalyserChannel item in listSource)
            {
                copyList.Add (item);
            }
			log.Debug ("AnalyserSetup copied all channels");
			return copyList;
        }

        /// <summary>
        /// Copy FrequencyBand list
        /// </summary>
        private List<FrequencyBand> CopyAllFrequencyBands(List<FrequencyBand> listSource)
        {
            // Shallow copy of the frequency bands, in source order; a null source throws before
            // any copying starts.
            log.Debug("AnalyserSetup copying all frequency bands");
            if (listSource == null)
            { throw new ArgumentNullException("listSource"); }

            List<FrequencyBand> copyList = new List<FrequencyBand>(listSource.Count);

            foreach (FrequencyBand item in listSource)
            {
                copyList.Add(item);
            }
            log.Debug("AnalyserSetup copied all frequency bands");
            return copyList;
        }

        private void AnalyserSetUp_Unloaded (object sender, RoutedEventArgs e)
        {

        }
    }
}
