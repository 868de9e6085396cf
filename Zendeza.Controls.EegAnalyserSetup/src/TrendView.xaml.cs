/*
 * Lets the user view and edit a list of analyser trend definitions in a DevExpress grid. The host
 * supplies the trends, channels, protocols and frequency bands through dependency properties, and
 * reads HasChangedTrendView to tell whether anything was edited. Three lazily built commands add,
 * remove and open the detail menu for a trend. Editor event handlers write each change straight
 * into the selected trend's CalculationParameters and set HasChangedTrendView. TrendList must
 * already hold at least one trend when the control loads. The disableSelectedIndexChangedEvent
 * flag is raised around programmatic combo selections so those selections are not taken as user
 * edits.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Resources;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Common.Logging;
using DevExpress.Mvvm;
using DevExpress.Mvvm.UI;
using DevExpress.Xpf.Bars;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Grid;
using Zendeza.Domain.ComplexTypes;
using Zendeza.Domain.Entities;
using Zendeza.Domain.Types;
using Zendeza.Framework.Utility;

namespace Zendeza.Controls.EegAnalyserSetup
{
	/// <summary>
	/// Interaction logic for TrendView.xaml
	/// </summary>
	public partial class TrendView : UserControl
	{
        /// <summary>
        /// Shared logger fetched by the name "filelogger"; every instance writes to it.
        /// </summary>
        private static readonly ILog log = LogManager.GetLogger("filelogger");
        /// <summary>
        /// Supplies the localized strings used for messages, defaults and grid column field names,
        /// read from the executing assembly.
        /// </summary>
        private  readonly ResourceManager resMgr = ResourceHelper.GetResourceManagerFromAssembly(System.Reflection.Assembly.GetExecutingAssembly());
        /// <summary>
        /// Upper bound checked by nameTrend_Validate: a 32-character name passes and a 33-character
        /// name is rejected.
        /// </summary>
        private const int MAX_TREND_NAME_LENGTH = 32;
        /// <summary>
        /// Upper bound checked by descriptionTrend_Validate. Descriptions longer than 128
        /// characters are rejected.
        /// </summary>
        private const int MAX_TREND_DESCRIPTION_LENGTH = 128;
        /// <summary>
        /// Backing field for SelectedTrendItem. UserControl_Loaded sets it directly and
        /// ExecuteRemoveTrendDefinition sets it through the property.
        /// </summary>
        private object selectedTrendItem;
        /// <summary>
        /// Command fields start as null and are created on the first read of their public property.
        /// </summary>
        private DelegateCommand commandEditTrendDefinition;
        private DelegateCommand commandCreateNewTrendDefinition;
        private DelegateCommand commandRemoveTrendDefinition;
        private int fFTEpochValue;
        private ReferenceType referenceTypeValue;
        private decimal highPassFilterValue;
        private decimal lowPassFilterValue;
        private string frequencyBandsValue;
		/// <summary>
		/// Rebuilt by SetExternalFrequencyBand each time FrequencyBands is assigned. It holds only
		/// the bands whose status is External.
		/// </summary>
		public List<FrequencyBand> externalFrequencyBands { get; set; }



        #region properties

		/// <summary>
		/// Values offered by the high-pass combo. ComboHighPass_EditValueChanged unboxes the edit
		/// value as decimal, so entries must stay decimal.
		/// </summary>
		private static List<decimal> highPassFrequencies = new List<decimal> {
		    0.0m, 0.008m, 0.016m, 0.16m, 0.2m, 0.3m, 0.4m, 0.5m, 0.53m, 0.6m, 0.7m, 0.8m, 0.9m, 1.0m, 1.2m, 1.4m, 1.6m, 1.8m, 2.0m, 2.5m, 3.0m, 3.50m, 4.0m, 4.5m, 5.0m, 5.3m, 5.5m, 6.0m, 7.0m, 8.0m, 9.0m, 10.0m, 16.0m, 20.0m, 30.0m, 40.0m, 50.0m, 53.0m, 80.0m, 100.0m, 150.0m, 200.0m, 250.0m, 300.0m, 400.0m, 500.0m, 600.0m, 700.0m, 800.0m
        };

		/// <summary>
		/// Values offered by the low-pass combo. These are decimals for the same unboxing reason as
		/// the high-pass list.
		/// </summary>
		private static List<decimal> lowPassFrequencies = new List<decimal> { 0.0m, 1.0m, 2.0m, 3.0m, 5.0m, 10.0m, 15.0m, 20.0m, 30.0m, 40.0m, 50.0m, 60.0m, 70.0m, 80.0m, 90.0m, 100.0m, 110.0m, 120.0m, 130.0m, 140.0m, 150.0m, 175.0m, 200.0m, 225.0m, 250.0m, 300.0m, 350.0m, 400.0m, 450.0m, 500.0m, 600.0m, 700.0m, 800.0m, 900.0m, 1000.0m };

		/// <summary>
		/// FFT epoch lengths in seconds. ComboFFTEpoch_EditValueChanged unboxes them as int and
		/// turns them into a TimeSpan.
		/// </summary>
		private static List<int> fFTEpochs = new List<int> { 2, 10 };

		/// <summary>
		/// Burst-suppression threshold choices. The handler converts the selection through its
		/// string form to double.
		/// </summary>
		private static List<double> bsrThresholds = new List<double> { 5, 6, 7, 8, 9, 10, 20, 30, 40, 50 };

		/// <summary>
		/// Threshold choices for the Cfm trend type, converted through a string to double when
		/// selected.
		/// </summary>
		private static List<double> cfmThresholds = new List<double> { 10, 20, 30, 40, 50, 60, 70, 80, 90, 100, 110, 120, 130, 140, 150, 200, 300 };

		/// <summary>
		/// Burst-suppression durations in milliseconds. ComboBsrDuration_EditValueChanged unboxes
		/// them as int and builds a TimeSpan from them.
		/// </summary>
		private static List<int> bsrDuration = new List<int> { 200, 300, 400, 500, 600, 700, 750 };

		#region dependency property
        /// <summary>
        /// Every AnalyserTrendType value, boxed as object, ordered by underlying value.
        /// comboTrendType_EditorActivated searches this list to preselect the current type.
        /// </summary>
        public List<object> TrendTypeList
        {
            // A new list is built on every read, so items from two reads are different list
            // instances holding equal boxed values.
            get
            {
                List<object> objs = new List<object>();
                foreach (AnalyserTrendType item in Enum.GetValues(typeof(AnalyserTrendType)))
                {
                    objs.Add(item);
                }

                return objs;
            }

            // The setter discards its value, so the list always reflects the enum.
            set
            {
                return;
            }
        }

        /// <summary>
        /// The getters expose the static choice lists, and the empty setters leave those lists as
        /// defined here.
        /// </summary>
        public List<decimal> HighPassFrequencies { get => highPassFrequencies; set { } }

        public List<decimal> LowPassFrequencies { get => lowPassFrequencies; set { } }

        public List<int> FFTEpochs { get => fFTEpochs; set { } }

		public List<double> BsrThresholds { get => bsrThresholds; set { } }

		public List<double> CfmThresholds { get => cfmThresholds; set { } }

        public List<int> BsrDurations { get => bsrDuration; set {}}


        /// <summary>
        /// Dependency property setters and getters wrap the static registrations further down, so
        /// bindings and styles can target these values.
        /// </summary>
        [System.ComponentModel.Category("Custom")]
        public AnalyserTrendType TrendType
        {
            get => (AnalyserTrendType)GetValue(TrendTypeProperty);
            set => SetValue(TrendTypeProperty, value);
        }

        /// <summary>
        /// Reads and writes the Overlapping flag of the grid's current item rather than its
        /// selected item. It returns false and ignores writes when there is no trend.
        /// </summary>
        public bool IsOverlapping
        {
            get
            {
                return gridTrends.CurrentItem is AnalyserTrendDefinition trend ? trend.CalculationParameters.Overlapping : false;
            }

            set
            {
                if (gridTrends.CurrentItem is AnalyserTrendDefinition trend)
                {
                    trend.CalculationParameters.Overlapping = value;
                }
            }
        }

        /// <summary>
        /// Tapering flag of the selected trend. It returns false when nothing is selected, and a
        /// write with no selection is ignored.
        /// </summary>
        public bool IsTapering
        {
            get
            {
                return gridTrends.SelectedItem is AnalyserTrendDefinition trend ? trend.CalculationParameters.Tapering : false;
            }

            set
            {
                if (gridTrends.SelectedItem is AnalyserTrendDefinition trend)
                {
                    trend.CalculationParameters.Tapering = value;
                }
            }
        }

        /// <summary>
        /// Text that gridTrends_SelectedItemChanged fills with either the numeric value or the
        /// channel alias, depending on the trend type.
        /// </summary>
        [System.ComponentModel.Category("Custom")]
        public string NumberOrChannel
        {
            get
            {
                return (string)(GetValue(NumberOrChannelProperty));
            }
            set
            {
                SetValue(NumberOrChannelProperty, value);
            }
        }

        [System.ComponentModel.Category("Custom")]
        public double NumericalValue
        {
            get
            {
                return (double)(GetValue(NumericalValueProperty));
            }
            set
            {
                SetValue(NumericalValueProperty, value);
            }
        }

        /// <summary>
        /// IsNumericalValue and IsNotNumericalValue are kept as opposites by both
        /// gridTrends_SelectedItemChanged and PART_Editor_SelectedIndexChanged. This gives the XAML
        /// one flag for each of the two states.
        /// </summary>
        [System.ComponentModel.Category("Custom")]
        public bool IsNumericalValue
        {
            get
            {
                return (bool)(GetValue(IsNumericalValueProperty));
            }
            set
            {
                SetValue(IsNumericalValueProperty, value);
            }
        }

        [System.ComponentModel.Category("Custom")]
        public bool IsNotNumericalValue
        {
            get
            {
                return (bool)(GetValue(IsNotNumericalValueProperty));
            }
            set
            {
                SetValue(IsNotNumericalValueProperty, value);
            }
        }

        /// <summary>
        /// Detrending flag of the selected trend, false when nothing is selected.
        /// </summary>
        public bool IsDetrending
        {
            get
            {
                return gridTrends.SelectedItem is AnalyserTrendDefinition trend ? trend.CalculationParameters.Detrending : false;
            }

            set
            {
                if (gridTrends.SelectedItem is AnalyserTrendDefinition trend)
                {
                    trend.CalculationParameters.Detrending = value;
                }
            }
        }

        /// <summary>
        /// Notch filter flag of the selected trend, false when nothing is selected.
        /// </summary>
        public bool IsNotched
        {
            get
            {
                return gridTrends.SelectedItem is AnalyserTrendDefinition trend ? trend.CalculationParameters.NotchFilter : false;
            }

            set
            {
                if (gridTrends.SelectedItem is AnalyserTrendDefinition trend)
                {
                    trend.CalculationParameters.NotchFilter = value;
                }
            }
        }

        #region overlappingvalues
        /// <summary>
        /// The getter returns the Seconds component of the selected trend's FFT epoch, or 2 with no
        /// selection. For the offered 2 s and 10 s epochs the component equals the whole length.
        /// </summary>
        public int FFTEpochValue
        {
            get => gridTrends.SelectedItem is AnalyserTrendDefinition trend ? trend.CalculationParameters.EpochFft.Seconds : 2;
            set
            {
                fFTEpochValue = value;
            }
        }
        
		/// <summary>
		/// Reference type of the selected trend, or AVG when nothing is selected.
		/// </summary>
		public ReferenceType ReferenceTypeValue
        {
            get => gridTrends.SelectedItem is AnalyserTrendDefinition trend ? trend.CalculationParameters.ReferenceType : ReferenceType.AVG;
            set
            {
				referenceTypeValue = value;
            }
        }

		/// <summary>
		/// The getter traces each read of the selected trend's high-pass value and falls back to 0
		/// with no selection.
		/// </summary>
		public decimal HighPassFilterValue
        {
            get
            {
                if (gridTrends.SelectedItem is AnalyserTrendDefinition trend)
                {
                    log.TraceFormat("HighPassFilterValue get {0}", trend.CalculationParameters.HighPassFilter.ToString());
                    return trend.CalculationParameters.HighPassFilter;
                }
                return 0;
            }
            set
            {
				log.TraceFormat("HighPassFilterValue set {0}", value.ToString());
                highPassFilterValue = value;
            }
        }

		/// <summary>
		/// Low-pass value of the selected trend, or 0 when nothing is selected.
		/// </summary>
		public decimal LowPassFilterValue
        {
            get => gridTrends.SelectedItem is AnalyserTrendDefinition trend ? trend.CalculationParameters.LowPassFilter : 0;
			set
            {
				lowPassFilterValue = value;
            }
        }

		/// <summary>
		/// Name of the selected trend's frequency band, or an empty string when nothing is
		/// selected.
		/// </summary>
		public string FrequencyBandsValue
        {
            get => gridTrends.SelectedItem is AnalyserTrendDefinition trend ? trend.CalculationParameters.FrequencyBand.Name : string.Empty;
			set
            {
				frequencyBandsValue = value;
            }
        }
        #endregion


        /// <summary>
        /// Fills the detail menu's editors from the current trend just before the grid shows its
        /// menu. With no current trend it returns early and the editors keep their old values.
        /// </summary>
        private void tableViewTrends_ShowGridMenu(object sender, GridMenuEventArgs e)
        {
            log.Info("Trend details");
            AnalyserTrendDefinition trend = gridTrends.CurrentItem as AnalyserTrendDefinition;
            if (trend == null)
            {
                return;
            }

            TrendType = trend.TrendType;

            // Each EditValue or IsChecked assignment below raises a change handler that sets
            // HasChangedTrendView to true. Saving the flag here and restoring it afterwards keeps
            // the act of opening the menu from counting as an edit.
            bool hasChanged = HasChangedTrendView;
            referenceType.EditValue = trend.CalculationParameters.ReferenceType;
            overlapping.IsChecked = trend.CalculationParameters.Overlapping;
            detrending.IsChecked = trend.CalculationParameters.Detrending;
            tapering.IsChecked = trend.CalculationParameters.Tapering;
            notchFilter.IsChecked = trend.CalculationParameters.NotchFilter;
            // TimeSpan.Seconds and TimeSpan.Milliseconds are components of the value. They match
            // the combo entries because epochs stay under 60 s and BSR durations stay under 1000
            // ms.
            comboFFTEpoch.EditValue = trend.CalculationParameters.EpochFft.Seconds;
            comboHighPass.EditValue = trend.CalculationParameters.HighPassFilter;
            comboLowPass.EditValue = trend.CalculationParameters.LowPassFilter;
            comboBsrDuration.EditValue = trend.CalculationParameters.BsrDuration.Milliseconds;
            comboBsrThreshold.EditValue = trend.CalculationParameters.BsrThreshold;
            comboCfmThreshold.EditValue = trend.CalculationParameters.CfmThreshold;

            // Looks up the band in the full list by ID, limited to External bands. If no such band
            // exists, the editor receives null.
            comboFrequencyBands.EditValue = FrequencyBands.Find(i => i.ID == (trend.CalculationParameters.FrequencyBand).ID && i.ArchivedStatusType == ArchivedStatusType.External);
            HasChangedTrendView = hasChanged;

            // When the menu comes from the row indicator, as ExecuteEditTrendDefinition opens it,
            // the popup is placed to the right of that indicator.
            if (e.TargetElement is RowIndicator)
            {
                ((System.Windows.Controls.Primitives.Popup)e.MenuInfo.Menu).Placement = System.Windows.Controls.Primitives.PlacementMode.Right;
            }
        }

        #endregion
        #endregion

        public TrendView()
        {
            InitializeComponent();
		}

        private void Inizializza()
        {
        }


        #region trend

        /// <summary>
        /// Supplies the localized trend type text for the unbound column. The column is found by
        /// comparing its field name with the localized "StrTrendType" string.
        /// </summary>
        private void gridTrends_CustomUnboundColumnData(object sender, GridColumnDataEventArgs e)
        {
            // Skips all rows until a trend has been selected, which UserControl_Loaded does on
            // load.
            if ((AnalyserTrendDefinition)SelectedTrendItem == null)
            {
                return;
            }

            // Guards against row indices outside TrendList, for example while the grid refreshes
            // after a removal.
            if (e.ListSourceRowIndex < 0 || e.ListSourceRowIndex >= TrendList.Count)
            {
                return;
            }

            string datasetString = resMgr.GetString("StrChannelDefinitions");
            string trendName = resMgr.GetString("StrTrendType");
            if (e.IsGetData && e.Column.FieldName == trendName)
            {
                // Each enum value maps to the resource key "StrAnalyserTrendType" plus its name. A
                // type with no case leaves e.Value unset, so its cell shows nothing.
                switch (TrendList[e.ListSourceRowIndex].TrendType)
                {
                    case AnalyserTrendType.Psd:
                        e.Value = resMgr.GetString("StrAnalyserTrendTypePsd");
                        break;
                    case AnalyserTrendType.AbsolutePower:
                        e.Value = resMgr.GetString("StrAnalyserTrendTypeAbsolutePower");
                        break;

                    case AnalyserTrendType.RelativePower:
                        e.Value = resMgr.GetString("StrAnalyserTrendTypeRelativePower");
                        break;

                    case AnalyserTrendType.Sef:
                        e.Value = resMgr.GetString("StrAnalyserTrendTypeSef");
                        break;
                    case AnalyserTrendType.Pf:

                        e.Value = resMgr.GetString("StrAnalyserTrendTypePf");
                        break;
                    case AnalyserTrendType.Mdf:
                        e.Value = resMgr.GetString("StrAnalyserTrendTypeMdf");
                        break;
                    case AnalyserTrendType.Mf:
                        e.Value = resMgr.GetString("StrAnalyserTrendTypeMf");
                        break;
                    case AnalyserTrendType.BsrMax:
                        e.Value = resMgr.GetString("StrAnalyserTrendTypeBsrMax");
                        break;
                    case AnalyserTrendType.BsrMin:
                        e.Value = resMgr.GetString("StrAnalyserTrendTypeBsrMin");
                        break;
                    case AnalyserTrendType.BsrMean:
                        e.Value = resMgr.GetString("StrAnalyserTrendTypeBsrMean");
                        break;
                    case AnalyserTrendType.SignalValueMax:
                        e.Value = resMgr.GetString("StrAnalyserTrendTypeSignalValueMax");
                        break;
                    case AnalyserTrendType.SignalValueMin:
                        e.Value = resMgr.GetString("StrAnalyserTrendTypeSignalValueMin");
                        break;
                    case AnalyserTrendType.SignalValueMean:
                        e.Value = resMgr.GetString("StrAnalyserTrendTypeSignalValueMean");
                        break;
                    case AnalyserTrendType.TachogramMax_bpm:
                        e.Value = resMgr.GetString("StrAnalyserTrendTypeTachogramMax_bpm");
                        break;
                    case AnalyserTrendType.TachogramMin_bpm:
                        e.Value = resMgr.GetString("StrAnalyserTrendTypeTachogramMin_bpm");
                        break;
                    case AnalyserTrendType.TachogramMean_bpm:
                        e.Value = resMgr.GetString("StrAnalyserTrendTypeTachogramMean_bpm");
                        break;
                    case AnalyserTrendType.TachogramMax_sec:
                        e.Value = resMgr.GetString("StrAnalyserTrendTypeTachogramMax_sec");
                        break;
                    case AnalyserTrendType.TachogramMin_sec:
                        e.Value = resMgr.GetString("StrAnalyserTrendTypeTachogramMin_sec");
                        break;
                    case AnalyserTrendType.TachogramMean_sec:
                        e.Value = resMgr.GetString("StrAnalyserTrendTypeTachogramMean_sec");
                        break;
                    case AnalyserTrendType.Cfm:
                        e.Value = resMgr.GetString("StrAnalyserTrendTypeCfm");
                        break;
                    case AnalyserTrendType.NumericalValue:
                        e.Value = resMgr.GetString("StrAnalyserTrendTypeNumericalValue");
                        break;
                }
            }
        }

        #endregion

        #region events

        

        /// <summary>
        /// Before the channel editor opens, limits its choices to External channels sorted by
        /// ChannelType in descending order. For tachogram trend types, Derivation channels are also
        /// excluded.
        /// </summary>
        private void comboChannel_EditorActivated(object sender, RoutedEventArgs e)
        {
            log.Debug("combochannel editor activated started");
            ComboBoxEdit combo = sender as ComboBoxEdit;
            AnalyserTrendDefinition currentTrend = gridTrends.CurrentItem as AnalyserTrendDefinition;
            AnalyserTrendType trendType = currentTrend.TrendType;
            if (trendType == AnalyserTrendType.TachogramMax_bpm || trendType == AnalyserTrendType.TachogramMin_bpm || trendType == AnalyserTrendType.TachogramMean_bpm || trendType == AnalyserTrendType.TachogramMax_sec || trendType == AnalyserTrendType.TachogramMin_sec || trendType == AnalyserTrendType.TachogramMean_sec)
            {
                combo.ItemsSource = ChannelList.FindAll(c => c.ArchivedStatusType == ArchivedStatusType.External && c.ChannelType != AnalyserChannelType.Derivation).OrderByDescending(c => c.ChannelType);
                // Suppresses comboChannel_SelectedIndexChanged while the current channel is
                // preselected, so opening the editor does not mark the view changed.
                disableSelectedIndexChangedEvent = true;
                // Preselects the channel whose ID matches the trend's channel. If the trend has no
                // channel or its channel is not in the filtered list, nothing is selected.
                combo.SelectedItem = ChannelList.FindAll(c => c.ArchivedStatusType == ArchivedStatusType.External && c.ChannelType != AnalyserChannelType.Derivation).OrderByDescending(c => c.ChannelType).FirstOrDefault(i => i.ID == currentTrend.Channel?.ID);
                disableSelectedIndexChangedEvent = false;
            }
            else
            {
                combo.ItemsSource = ChannelList.FindAll(c => c.ArchivedStatusType == ArchivedStatusType.External).OrderByDescending(c => c.ChannelType);
                disableSelectedIndexChangedEvent = true;
                combo.SelectedItem = ChannelList.FindAll(c => c.ArchivedStatusType == ArchivedStatusType.External).OrderByDescending(c => c.ChannelType).FirstOrDefault(i => i.ID == currentTrend.Channel?.ID);
                disableSelectedIndexChangedEvent = false;
            }
			log.Debug("combochannel editor activated ended");
        }
		
        /// <summary>
        /// Applies a user's channel choice to the current trend and refreshes the grid.
        /// Programmatic selections made while disableSelectedIndexChangedEvent is set are ignored.
        /// </summary>
        private void comboChannel_SelectedIndexChanged(object sender, RoutedEventArgs e)
        {
            if (disableSelectedIndexChangedEvent)
            {
                return;
            }

            log.Debug("combochannel selected index starting");
            ComboBoxEdit combo = sender as ComboBoxEdit;
            AnalyserTrendDefinition trend = gridTrends.CurrentItem as AnalyserTrendDefinition;
            if (trend == null)
            {
                return;
            }
            HasChangedTrendView = true;
            trend.Channel = combo.SelectedItem as AnalyserChannel;

            // The matching entry in TrendList, found by ID, also receives the channel before the
            // grid re-reads its data.
            TrendList.Find(t => t.ID == trend.ID).Channel = trend.Channel;
            gridTrends.RefreshData();
            gridTrends.ExpandAllGroups();
			log.Debug("combochannel selected index ended");
        }

        /// <summary>
        /// Opens the context menu attached to the clicked element.
        /// </summary>
        private void Options_Click(object sender, RoutedEventArgs e)
        {
            ContextMenuManager.ShowElementContextMenu(sender);
        }

        #region overlappingvaluesevents
        /// <summary>
        /// Created once on first access. DelegateCommand calls CanExecuteEditTrendDefinition to
        /// enable or disable bound controls.
        /// </summary>
        public DelegateCommand CommandEditTrendDefinition
        {
            get
            {
                if (commandEditTrendDefinition == null)
                {
                    commandEditTrendDefinition = new DelegateCommand(this.ExecuteEditTrendDefinition, this.CanExecuteEditTrendDefinition);
                }
                return commandEditTrendDefinition;
            }
        }

        /// <summary>
        /// Allows the detail menu only for a selected trend that is not Archived. Tachogram types
        /// and NumericalValue are also excluded.
        /// </summary>
        private bool CanExecuteEditTrendDefinition()
        {
            AnalyserTrendDefinition trend = (AnalyserTrendDefinition)gridTrends.SelectedItem;

            if (trend == null)
                return false;

            if (trend.ArchivedStatusType == ArchivedStatusType.Archived)
                return false;

            AnalyserTrendType trendType = trend.TrendType;
            if (trendType == AnalyserTrendType.TachogramMax_bpm || trendType == AnalyserTrendType.TachogramMin_bpm || trendType == AnalyserTrendType.TachogramMean_bpm || trendType == AnalyserTrendType.TachogramMax_sec || trendType == AnalyserTrendType.TachogramMin_sec || trendType == AnalyserTrendType.TachogramMean_sec || trendType == AnalyserTrendType.NumericalValue)
                return false;

            return true;
        }

        /// <summary>
        /// Opens the focused row's detail menu in code. It finds the row element, then the
        /// RowIndicator among its visual children, and shows that indicator's context menu. That
        /// raises tableViewTrends_ShowGridMenu. If the row is not realized or has no indicator,
        /// nothing happens.
        /// </summary>
        private void ExecuteEditTrendDefinition()
        {
            log.Debug("Trend details showing");
            var row_conStack = gridTrends.View.GetRowElementByRowHandle(gridTrends.View.FocusedRowHandle);
            if (row_conStack == null)
                return;
            var rowIndicator = LayoutTreeHelper.GetVisualChildren(row_conStack).OfType<RowIndicator>().FirstOrDefault();
            if (rowIndicator == null)
                return;
            ContextMenuManager.ShowElementContextMenu(rowIndicator);
            log.Debug("Trend details shown");
        }

        /// <summary>
        /// Created once on first access and paired with CanExecuteCreateNewTrendDefinition.
        /// </summary>
        public DelegateCommand CommandCreateNewTrendDefinition
        {
            get
            {
                if (commandCreateNewTrendDefinition == null)
                {
                    commandCreateNewTrendDefinition = new DelegateCommand(this.ExecuteCreateNewTrendDefinition, this.CanExecuteCreateNewTrendDefinition);
                }
                return commandCreateNewTrendDefinition;
            }
        }

        /// <summary>
        /// Appends a new trend with fixed default parameters and the localized "StrNewTrend" name,
        /// then focuses it. The defaults are PSD type, 2 s FFT epoch, 1.6 high pass, 70 low pass,
        /// notch on, monopolar reference, 500 ms BSR duration, BSR threshold 5 and Cfm threshold
        /// 110.
        /// </summary>
        private void ExecuteCreateNewTrendDefinition()
        {
            log.Info("Create new Trend");
            log.Debug("Create new trend starting");
            
			AnalyserCalculationParameters analyserCalculationParameters = new AnalyserCalculationParameters
            {
                Detrending = false,
                EpochFft = TimeSpan.FromSeconds(2),
                HighPassFilter = 1.6m,
                LowPassFilter = 70.0m,
                NotchFilter = true,
                Overlapping = false,
                ReferenceType = ReferenceType.Monopolar,
                Tapering = false,
                FrequencyBand =  FrequencyBands.FindAll(f=> f.ArchivedStatusType == ArchivedStatusType.External).First(),
                BsrDuration = TimeSpan.FromMilliseconds(500),
                BsrThreshold = 5,
                CfmThreshold = 110,

            };
            
			AnalyserTrendDefinition newTrendDefinition = new AnalyserTrendDefinition
			{
                ID = Guid.NewGuid(),
				Name = resMgr.GetString("StrNewTrend"),
				Description = resMgr.GetString("StrNewTrend"),
				TrendType = AnalyserTrendType.Psd,
                Channel = ChannelList.FindAll(c => c.ArchivedStatusType == ArchivedStatusType.External)[0],
				CalculationParameters = analyserCalculationParameters,
                IsExternal = false,
                UnitOfMeasure = "µV²/Hz",
                ArchivedStatusType = ArchivedStatusType.External
            };

			TrendList.Add(newTrendDefinition);

            // ItemsSource is reassigned and the data refreshed so the grid shows the appended
            // trend. MoveLastRow then focuses the last row, where the new trend is expected to
            // appear.
            gridTrends.ItemsSource = TrendList;
            gridTrends.RefreshData();
            gridTrends.ExpandAllGroups();
            tableViewTrends.MoveLastRow();
            HasChangedTrendView = true;
            log.Debug("Create new trend ended");
        }

        /// <summary>
        /// Disabled in the designer. Otherwise it allows creation while fewer than 1024 External
        /// trends exist: 1023 allows one more, 1024 does not.
        /// </summary>
        private bool CanExecuteCreateNewTrendDefinition()
        {
            if (DesignerProperties.GetIsInDesignMode(new DependencyObject()))
            {
                return false;
            }

            return TrendList.FindAll(t => t.ArchivedStatusType == ArchivedStatusType.External).Count < 1024;
        }

        /// <summary>
        /// Created once on first access and paired with CanExecuteRemoveTrendDefinition.
        /// </summary>
        public DelegateCommand CommandRemoveTrendDefinition
        {
            get
            {
                if (commandRemoveTrendDefinition == null)
                {
                    commandRemoveTrendDefinition = new DelegateCommand(this.ExecuteRemoveTrendDefinition, this.CanExecuteRemoveTrendDefinition);
                }
                return commandRemoveTrendDefinition;
            }
        }

        /// <summary>
        /// After a Yes/No confirmation, removes the selected trend by ID and selects the trend that
        /// preceded it.
        /// </summary>
        private void ExecuteRemoveTrendDefinition()
        {
            if (DXMessageBox.Show(resMgr.GetString("StrWantToRemoveTrend"), "", MessageBoxButton.YesNo, MessageBoxImage.Exclamation) == MessageBoxResult.Yes)
            {
                log.InfoFormat("Removing Trend {0} ", ((AnalyserTrendDefinition)gridTrends.SelectedItem).Description);
                log.Debug("Removing trend starting");
                // The index is taken before removal. Removing the trend at index 3 then selects
                // the trend now at index 2.
                int currentTrendIndex = TrendList.IndexOf((AnalyserTrendDefinition)gridTrends.SelectedItem);
                TrendList.Remove(TrendList.Find(t => t.ID == ((AnalyserTrendDefinition)gridTrends.SelectedItem).ID));
                gridTrends.ItemsSource = TrendList;

                // When the removed trend was at index 0, index -1 throws and the catch selects the
                // first remaining trend instead.
                try
                {
                    SelectedTrendItem = TrendList[currentTrendIndex - 1];
                }
                catch
                {
                    SelectedTrendItem = TrendList.First();
                }

                gridTrends.SelectedItem = SelectedTrendItem;
                gridTrends.RefreshData();
                gridTrends.ExpandAllGroups();
                HasChangedTrendView = true;
                log.Debug("Removing trend ended");
            }
        }

        /// <summary>
        /// Allows removal only outside the designer, for a selected trend that is not Archived. At
        /// least two External trends must exist, and no protocol cell may reference the trend's ID.
        /// </summary>
        private bool CanExecuteRemoveTrendDefinition()
        {
            if (DesignerProperties.GetIsInDesignMode(new DependencyObject()))
            {
                return false;
            }


            AnalyserTrendDefinition currentTrend = gridTrends.SelectedItem as AnalyserTrendDefinition;
            if (currentTrend == null || currentTrend.ArchivedStatusType == ArchivedStatusType.Archived)
            {
                return false;
            }

            // Collects every trend ID referenced by any cell definition of any protocol.
            // Duplicates are kept, but only the count of matches, zero or not, matters below.
            List<Guid> trendsInUse = new List<Guid>();

            foreach (AnalyserProtocol ap in ProtocolList)
            {
                foreach (AnalyserCellDefinition ad in ap.CellDefinitions)
                {
                    foreach (Guid id in ad.TrendDefinitionIDs)
                    {
                        trendsInUse.Add(id);
                    }
                }
            }

            // Example: with three External trends and the selected ID used in one cell, the match
            // count is 1 and removal is refused. With one External trend, removal is always
            // refused.
            return (TrendList.FindAll(t => t.ArchivedStatusType == ArchivedStatusType.External).Count > 1 && trendsInUse.FindAll(t => t == currentTrend.ID).Count == 0);
        }



        /// <summary>
        /// Defaults to AbsolutePower. tableViewTrends_ShowGridMenu overwrites it with the current
        /// trend's type.
        /// </summary>
        public static readonly DependencyProperty TrendTypeProperty = DependencyProperty.Register("TrendType", typeof(AnalyserTrendType), typeof(TrendView), new FrameworkPropertyMetadata(AnalyserTrendType.AbsolutePower));

        public static readonly DependencyProperty NumberOrChannelProperty = DependencyProperty.Register("NumberOrChannel", typeof(string), typeof(TrendView), new PropertyMetadata(""));
        public static readonly DependencyProperty NumericalValueProperty = DependencyProperty.Register("NumericalValue", typeof(double), typeof(TrendView), new PropertyMetadata(0.0));
        public static readonly DependencyProperty IsNumericalValueProperty = DependencyProperty.Register("IsNumericalValue", typeof(bool), typeof(TrendView), new PropertyMetadata(false));
        public static readonly DependencyProperty IsNotNumericalValueProperty = DependencyProperty.Register("IsNotNumericalValue", typeof(bool), typeof(TrendView), new PropertyMetadata(false));
        #endregion


        /// <summary>
        /// Set to true by every edit handler. tableViewTrends_ShowGridMenu is the one place that
        /// restores it to an earlier value.
        /// </summary>
        public bool HasChangedTrendView
        {
            get => (bool)(GetValue(HasChangedTrendViewProperty));
            set => SetValue(HasChangedTrendViewProperty, value);
        }

        /// <summary>
        /// Trend definitions shown in the grid. Handlers change these objects in place, so the host
        /// sees edits without TrendList being reassigned.
        /// </summary>
        public List<AnalyserTrendDefinition> TrendList
        {
            get => (List<AnalyserTrendDefinition>)(GetValue(TrendListProperty));
            set => SetValue(TrendListProperty, value);
        }

        public List<AnalyserChannel> ChannelList
        {
            get => (List<AnalyserChannel>)(GetValue(ChannelListProperty));
            set => SetValue(ChannelListProperty, value);
        }

        /// <summary>
        /// Protocols searched by CanExecuteRemoveTrendDefinition to find trends still referenced by
        /// a cell.
        /// </summary>
        public List<AnalyserProtocol> ProtocolList
        {
            get => (List<AnalyserProtocol>)(GetValue(ProtocolListProperty));
            set => SetValue(ProtocolListProperty, value);
        }

        /// <summary>
        /// Registered to bind two-way by default.
        /// </summary>
        public Guid SelectedTrendID
        {
            get => (Guid)(GetValue(SelectedTrendIDProperty));
            set => SetValue(SelectedTrendIDProperty, value);
        }

        public List<FrequencyBand> FrequencyBands { 
            get => (List<FrequencyBand>)(GetValue(FrequencyBandsProperty));
            set => SetValue(FrequencyBandsProperty, value);
        }

        /// <summary>
        /// Copies the External bands of FrequencyBands into a new externalFrequencyBands list,
        /// replacing the earlier one.
        /// </summary>
        private void SetExternalFrequencyBand()
        {
            externalFrequencyBands = new List<FrequencyBand>();
            foreach (FrequencyBand freq in FrequencyBands.FindAll(f => f.ArchivedStatusType == ArchivedStatusType.External).ToList())
            {
                externalFrequencyBands.Add(freq);
            }
        }

        public static readonly DependencyProperty HasChangedTrendViewProperty = DependencyProperty.Register("HasChangedTrendView", typeof(bool), typeof(TrendView), new PropertyMetadata(false));
        public static readonly DependencyProperty TrendListProperty = DependencyProperty.Register("TrendList", typeof(List<AnalyserTrendDefinition>), typeof(TrendView), new FrameworkPropertyMetadata(null));
        public static readonly DependencyProperty ChannelListProperty = DependencyProperty.Register("ChannelList", typeof(List<AnalyserChannel>), typeof(TrendView), new FrameworkPropertyMetadata(null));
        public static readonly DependencyProperty ProtocolListProperty = DependencyProperty.Register("ProtocolList", typeof(List<AnalyserProtocol>), typeof(TrendView), new FrameworkPropertyMetadata(null));
        /// <summary>
        /// Two-way by default, so a binding to SelectedTrendID pushes changes back to its source
        /// without setting a Mode.
        /// </summary>
        public static readonly DependencyProperty SelectedTrendIDProperty = DependencyProperty.Register("SelectedTrendID", typeof(Guid), typeof(TrendView), new FrameworkPropertyMetadata(Guid.Empty, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        /// <summary>
        /// The change callback rebuilds externalFrequencyBands whenever a different list is
        /// assigned to FrequencyBands.
        /// </summary>
        public static readonly DependencyProperty FrequencyBandsProperty = DependencyProperty.Register("FrequencyBands", typeof(List<FrequencyBand>), typeof(TrendView), new PropertyMetadata(null, (d, e) => { (d as TrendView).SetExternalFrequencyBand(); }));

        /// <summary>
        /// Binds the grid to TrendList and selects the first trend. It sets both the grid selection
        /// and selectedTrendItem, which gridTrends_CustomUnboundColumnData requires to be non-null.
        /// First throws if TrendList is empty.
        /// </summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            if (DesignerProperties.GetIsInDesignMode(new DependencyObject()))
            {
                return;
            }
            
            gridTrends.ItemsSource = TrendList;
            gridTrends.ExpandAllGroups();
            gridTrends.SelectedItem = TrendList.First();
			selectedTrendItem = TrendList.First();
		}

        /// <summary>
        /// Plain CLR property with no change notification. Bindings to it are not updated when it
        /// changes.
        /// </summary>
        public object SelectedTrendItem { 
            get { return selectedTrendItem; } 
            set { selectedTrendItem = value; }
        }

        #endregion

        #region Validation
        /// <summary>
        /// Updates the numeric/channel flags and the NumberOrChannel text from the grid's current
        /// item. A numeric trend shows its value and any other trend shows its channel alias.
        /// </summary>
        private void gridTrends_SelectedItemChanged(object sender, SelectedItemChangedEventArgs e)
        {
            AnalyserTrendDefinition currentTrend = gridTrends.CurrentItem as AnalyserTrendDefinition;
            if (currentTrend == null)
            {
                return;
            }

            IsNumericalValue = currentTrend.TrendType == AnalyserTrendType.NumericalValue;
            IsNotNumericalValue = !IsNumericalValue;
            NumericalValue = currentTrend.CalculationParameters.NumericalValue;
            if (IsNumericalValue)
            {
                NumberOrChannel = currentTrend.CalculationParameters.NumericalValue.ToString();
            }
            else
            {
                NumberOrChannel = currentTrend.Channel.Alias.ToString();
            }
        }

        /// <summary>
        /// Depth-first walk of the visual tree under parent. It recurses into every child but
        /// collects only the Control instances, in visit order.
        /// </summary>
        private List<Control> AllChildren(DependencyObject parent)
        {
            var list = new List<Control>();
            for (var i = 0; i < VisualTreeHelper.GetChildrenCount(parent); i++)
            {
                var child = VisualTreeHelper.GetChild(parent, i);
                if (child is Control)
                {
                    list.Add(child as Control);
                }

                list.AddRange(AllChildren(child));
            }
            return list;
        }

        /// <summary>
        /// Returns the first descendant Control with the given name, cast to T. First throws when
        /// no control has that name, and Cast throws when the match is not a T.
        /// </summary>
        private T FindControl<T>(DependencyObject parentContainer, string controlName)
        {
            var childControls = AllChildren(parentContainer).OfType<Control>();
            
            var control = childControls.Where(x => x.Name.Equals(controlName)).Cast<T>().First();
            return control;
        }


        private void Options_Loaded(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// Writes the typed numeric value into the selected trend and mirrors it in NumericalValue.
        /// A null new value is ignored.
        /// </summary>
        private void TxtNumericalValue_EditValueChanged(object sender, EditValueChangedEventArgs e)
        {
			log.Info("numerical value change");
			AnalyserTrendDefinition currentTrend = gridTrends.SelectedItem as AnalyserTrendDefinition;

            if (currentTrend == null)
            {
                return;
            }

            if (e.NewValue == null)
            {
                return;
            }

            log.Debug("numerical value change starting");
            double val;
            // TryParse leaves val at 0 on failure, so text such as "abc" stores 0.
            double.TryParse(e.NewValue.ToString(), out val);
            currentTrend.CalculationParameters.NumericalValue = val;
            NumericalValue = val;
            HasChangedTrendView = true;
			log.Debug("numerical value change ended");
        }
		#endregion

		#region overlappingvaluesevents
		/// <summary>
		/// Writes the new reference type into the selected trend. The value is parsed from its
		/// string form, and a failed parse stores the enum's default value.
		/// </summary>
		private void ReferenceType_EditValueChanged(object sender, EditValueChangedEventArgs e)
        {
            log.Info("reference type change");
			AnalyserTrendDefinition currentTrend = gridTrends.SelectedItem as AnalyserTrendDefinition;

            if (currentTrend == null)
            {
                return;
            }

			log.Debug("reference type change starting");
			ReferenceType val;
            Enum.TryParse(e.NewValue.ToString(), out val);
            currentTrend.CalculationParameters.ReferenceType = val;
            HasChangedTrendView = true;
			log.Debug("reference type change ended");
		}

        /// <summary>
        /// Unboxes the new value as decimal and stores it as the high-pass filter. The value is
        /// logged before and after it is assigned.
        /// </summary>
        private void ComboHighPass_EditValueChanged(object sender, EditValueChangedEventArgs e)
        {
            log.Info("highpass filter change");
            AnalyserTrendDefinition currentTrend = gridTrends.SelectedItem as AnalyserTrendDefinition;

            if (currentTrend == null)
            {
                return;
            }

			log.Debug("highpass filter change starting");
			log.TraceFormat("highpass new value {0}", e.NewValue.ToString());
            currentTrend.CalculationParameters.HighPassFilter = (decimal)e.NewValue;
            log.TraceFormat("calculation parameters highpass new value {0}", currentTrend.CalculationParameters.HighPassFilter.ToString()); 
            HasChangedTrendView = true;
			log.Debug("highpass filter change ended");
        }

        /// <summary>
        /// Stores the selected low-pass value, unboxed as decimal, in the selected trend.
        /// </summary>
        private void ComboLowPass_EditValueChanged(object sender, EditValueChangedEventArgs e)
        {
            log.Info("lowpass filter change");

            AnalyserTrendDefinition currentTrend = gridTrends.SelectedItem as AnalyserTrendDefinition;

            if (currentTrend == null)
            {
                return;
            }

			log.Debug("lowpass filter change starting");
			currentTrend.CalculationParameters.LowPassFilter = (decimal)e.NewValue;
            HasChangedTrendView = true;
			log.Debug("lowpass filter change ended");
		}

		/// <summary>
		/// Converts the selected epoch in seconds into a TimeSpan: choosing 10 stores 10 seconds.
		/// </summary>
		private void ComboFFTEpoch_EditValueChanged(object sender, EditValueChangedEventArgs e)
        {
            log.Info("fft epoch change");
            AnalyserTrendDefinition currentTrend = gridTrends.SelectedItem as AnalyserTrendDefinition;

            if (currentTrend == null)
            {
                return;
            }

			log.Debug("fft epoch change starting");
			currentTrend.CalculationParameters.EpochFft = TimeSpan.FromSeconds((int)e.NewValue);
            HasChangedTrendView = true;
			log.Debug("lowpass filter change ended");
		}

		/// <summary>
		/// Stores the band chosen in the bar editor. An edit value that is not a FrequencyBand
		/// stores null.
		/// </summary>
		private void comboFrequencyBands_EditValueChanged(object sender, RoutedEventArgs e)
        {
            log.Info("FrequencyBands change");
            AnalyserTrendDefinition currentTrend = gridTrends.SelectedItem as AnalyserTrendDefinition;

            if (currentTrend == null)
            {
                return;
            }

			log.Debug("FrequencyBands change starting");
			currentTrend.CalculationParameters.FrequencyBand = (sender as BarEditItem).EditValue as FrequencyBand;
            HasChangedTrendView = true;
			log.Debug("FrequencyBands change ended");
		}

        /// <summary>
        /// Raised around programmatic SelectedItem assignments so comboChannel_SelectedIndexChanged
        /// can tell them apart from user choices.
        /// </summary>
        bool disableSelectedIndexChangedEvent = false;
		/// <summary>
		/// Preselects the current trend's type when the type editor opens, while the flag
		/// suppresses the channel selection handler.
		/// </summary>
		private void comboTrendType_EditorActivated(object sender, RoutedEventArgs e)
        {
            log.Info("Trendtype multiple choice show");
            AnalyserTrendDefinition currentTrend = ((AnalyserTrendDefinition)gridTrends.CurrentItem);

            if (currentTrend == null)
            {
                return;
            }

            log.Debug("Trendtype multiple choice starting");
            ComboBoxEdit combo = sender as ComboBoxEdit;
            disableSelectedIndexChangedEvent = true;
            // The boxed items are cast back to AnalyserTrendType so the comparison is by enum
            // value, not by object identity.
            combo.SelectedItem = TrendTypeList.Find(i => (AnalyserTrendType)i == currentTrend.TrendType);
            disableSelectedIndexChangedEvent = false;
            log.Debug("Trendtype multiple choice ended");
        }

        /// <summary>
        /// Recomputes the numeric/not-numeric flags from the selected trend's type after the type
        /// editor's selection changes.
        /// </summary>
        private void PART_Editor_SelectedIndexChanged(object sender, RoutedEventArgs e)
        {
            
            AnalyserTrendDefinition currentTrend = ((AnalyserTrendDefinition)gridTrends.SelectedItem);

            if (currentTrend == null)
            {
                return;
            }

            IsNumericalValue = currentTrend.TrendType == AnalyserTrendType.NumericalValue;
            IsNotNumericalValue = !IsNumericalValue;
        }

		/// <summary>
		/// Copies edited Name or Description cells into the matching TrendList entry, found by the
		/// selected trend's ID. Columns are identified by their localized field names. Any cell
		/// change marks the view changed, even one in neither column.
		/// </summary>
		private void tableViewTrends_CellValueChanged(object sender, CellValueChangedEventArgs e)
        {
            log.Info("Trends name or description change");

            if (e.Column.FieldName == resMgr.GetString("StrName") && e.Value != null)
            {
                TrendList.Find(p => p.ID == ((AnalyserTrendDefinition)gridTrends.SelectedItem).ID).Name = e.Value.ToString();
            }

            if (e.Column.FieldName == resMgr.GetString("StrDescription") && e.Value != null)

            {
                TrendList.Find(p => p.ID == ((AnalyserTrendDefinition)gridTrends.SelectedItem).ID).Description = e.Value.ToString();
            }
            HasChangedTrendView = true;
        }

        /// <summary>
        /// Turns the selected duration in milliseconds into a TimeSpan: choosing 500 stores 500 ms.
        /// </summary>
        private void ComboBsrDuration_EditValueChanged(object sender, EditValueChangedEventArgs e)
        {
            log.Info("Brs duration change");
			AnalyserTrendDefinition currentTrend = gridTrends.SelectedItem as AnalyserTrendDefinition;

            if (currentTrend == null)
            {
                return;
            }

			log.Debug("Brs duration change starting");
			currentTrend.CalculationParameters.BsrDuration = TimeSpan.FromMilliseconds((int)e.NewValue);
            HasChangedTrendView = true;
			log.Debug("Brs duration change ending");
		}

        /// <summary>
        /// Converts the selected threshold to double through its string form and stores it in the
        /// selected trend.
        /// </summary>
        private void ComboBsrThreshold_EditValueChanged(object sender, EditValueChangedEventArgs e)
        {
            log.Info("Brs threshold change");
			AnalyserTrendDefinition currentTrend = gridTrends.SelectedItem as AnalyserTrendDefinition;

            if (currentTrend == null)
            {
                return;
            }

			log.Debug("Brs threshold change starting");
			currentTrend.CalculationParameters.BsrThreshold = Convert.ToDouble(e.NewValue.ToString());
            HasChangedTrendView = true;
			log.Debug("Brs threshold change ended");
		}

        /// <summary>
        /// Converts the selected Cfm threshold to double through its string form and stores it in
        /// the selected trend.
        /// </summary>
        private void ComboCfmThreshold_EditValueChanged(object sender, EditValueChangedEventArgs e)
        {
            log.Info("cfm threshold change");
			AnalyserTrendDefinition currentTrend = gridTrends.SelectedItem as AnalyserTrendDefinition;

            if (currentTrend == null)
            {
                return;
            }

			log.Debug("cfm threshold change starting");
			currentTrend.CalculationParameters.CfmThreshold = Convert.ToDouble(e.NewValue.ToString());
            HasChangedTrendView = true;
			log.Debug("cfm threshold change ended");
		}

        #endregion

        private void trendViewUserControl_Unloaded(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// Replaces the group header text of the ArchivedStatusType column with localized words for
        /// Archived and External. Other values keep their default text.
        /// </summary>
        private void gridTrends_CustomGroupDisplayText(object sender, CustomGroupDisplayTextEventArgs e)
        {
            if (e.Column.FieldName == "ArchivedStatusType" && e.Value != null)
            {
                string archivedStatus = e.Value.ToString();
                switch (archivedStatus)
                {
                    case "Archived":
                        e.DisplayText = resMgr.GetString("StrArchived");
                        break;
                    case "External":
                        e.DisplayText = resMgr.GetString("StrExternal");
                        break;
                }
            }
        }


        /// <summary>
        /// Blocks in-grid editing when nothing is selected or the selected trend is Archived.
        /// Otherwise the view is marked changed as soon as an editor opens, even before any value
        /// changes.
        /// </summary>
        private void tableViewTrends_ShowingEditor(object sender, ShowingEditorEventArgs e)
        {
            if ((AnalyserTrendDefinition)gridTrends.SelectedItem == null)
            { 
                e.Cancel = true;
                return;
            }


            if (((AnalyserTrendDefinition)gridTrends.SelectedItem).ArchivedStatusType == ArchivedStatusType.Archived)
            {
                e.Cancel = true;
                return;
            }

            HasChangedTrendView = true;
        }

        /// <summary>
        /// Loads the selected trend's current description into the editor when it opens.
        /// </summary>
        private void descriptionTrend_EditorActivated(object sender, RoutedEventArgs e)
        {
            TextEdit txt = sender as TextEdit;

			AnalyserTrendDefinition currentTrend = (AnalyserTrendDefinition)gridTrends.SelectedItem;
            if (currentTrend == null)
            {
                return;
            }

            txt.EditValue = currentTrend.Description;
        }

        /// <summary>
        /// Writes the edited description straight into the selected trend.
        /// </summary>
        private void descriptionTrend_EditValueChanged(object sender, EditValueChangedEventArgs e)
        {
            AnalyserTrendDefinition currentTrend = ((AnalyserTrendDefinition)gridTrends.SelectedItem);
            if (currentTrend == null)
            {
                return;
            }

            currentTrend.Description = (string)e.NewValue;
            HasChangedTrendView = true;
        }

        /// <summary>
        /// Rejects a null, empty or over-128-character description with a critical, localized
        /// error. Any exception is logged at debug level and the value is left valid.
        /// </summary>
        private void descriptionTrend_Validate(object sender, ValidationEventArgs e)
        {
            try
            {
                string description = e.Value as string;
                if (description == null || description == string.Empty || description.Length > MAX_TREND_DESCRIPTION_LENGTH)
                {
                    e.IsValid = false;
                    e.Handled = true;
                    e.ErrorType = DevExpress.XtraEditors.DXErrorProvider.ErrorType.Critical;
                    e.ErrorContent = resMgr.GetString("StrInvalidDescrition");

                }
            }
            catch (Exception ex)
            {
                log.DebugFormat("error in trend description validation {0}", ex.Message);
            }
        }

        /// <summary>
        /// Loads the selected trend's current name into the editor when it opens.
        /// </summary>
        private void nameTrend_EditorActivated(object sender, RoutedEventArgs e)
        {
            TextEdit txt = sender as TextEdit;

			AnalyserTrendDefinition currentTrend = (AnalyserTrendDefinition)gridTrends.SelectedItem;
            if (currentTrend == null)
            {
                return;
            }

            txt.EditValue = currentTrend.Name;
        }

        /// <summary>
        /// Writes the edited name straight into the selected trend.
        /// </summary>
        private void nameTrend_EditValueChanged(object sender, EditValueChangedEventArgs e)
        {
            AnalyserTrendDefinition currentTrend = ((AnalyserTrendDefinition)gridTrends.SelectedItem);
            if (currentTrend == null)
            {
                return;
            }

            currentTrend.Name = (string)e.NewValue;
            HasChangedTrendView = true;
        }

        /// <summary>
        /// Rejects a null, empty or over-32-character name with a critical, localized error. Any
        /// exception is logged at debug level and the value is left valid.
        /// </summary>
        private void nameTrend_Validate(object sender, ValidationEventArgs e)
        {
            try
            {
                string name = e.Value as string;
                if (name == null || name == string.Empty || name.Length > MAX_TREND_NAME_LENGTH)
                {
                    e.IsValid = false;
                    e.Handled = true;
                    e.ErrorType = DevExpress.XtraEditors.DXErrorProvider.ErrorType.Critical;
                    e.ErrorContent = resMgr.GetString("StrInvalidName");

                }
            }
            catch (Exception ex)
            {
                log.DebugFormat("error in trend name validation {0}", ex.Message);
            }
        }
    }
}
