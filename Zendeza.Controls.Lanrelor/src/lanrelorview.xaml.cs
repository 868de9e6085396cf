using AxRalbeRia;
using Common.Logging;
using Zendeza.Data.Eeg4;
using Zendeza.Domain.Core.Common.Types;
using Zendeza.Domain.Entities;
using Zendeza.Framework.Utility;
using Zendeza.Lanrelor.Common;
using Zendeza.Services.Dto;
using Microsoft.Win32;
using RalbeRia;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Resources;
using System.Security.Cryptography;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using System.Xml.Linq;

namespace Zendeza.Controls.Lanrelor
{
    /// <summary>
    /// Interaction logic for LanrelorView.xaml
    /// </summary>
    public partial class LanrelorView : UserControl
    {
        #region Variables

        private static readonly ILog log = LogManager.GetLogger("filelogger");
        private readonly ResourceManager RESMGR = ResourceHelper.GetResourceManagerFromAssembly(Assembly.GetExecutingAssembly());
        private ViewModel.LanrelorViewModel viewModel;
        private string _lastFileName = "";
        private const int OFFSET_DISTANCE_SECONDS = 40;
        private const int AUTO_STOP_INTERVAL = 5;
        private EegSectionInfo _selectedEeg;
        private double _lastDuration;
        private DispatcherTimer _timer;
        private bool _isClearingAnalysis;
        private bool _isStartingAnalysis;
        private bool _tokenValid;
        private bool _checkToken = true;
        private AxMMBedside _activeX;

        #endregion Variables

        #region Public Properties

        #region EegSectionInfos

        public List<EegSectionInfo> EegSectionInfos
        {
            get { return (List<EegSectionInfo>)GetValue(EegSectionInfosProperty); }
            set { SetValue(EegSectionInfosProperty, value); }
        }

        // Using a DependencyProperty as the backing store for EegSectionInfos.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty EegSectionInfosProperty =
            DependencyProperty.Register("EegSectionInfos", typeof(List<EegSectionInfo>), typeof(LanrelorView), new PropertyMetadata(null));

        #endregion EegSectionInfos

        #region CaretPosition

        public DateTime CaretPosition
        {
            get { return (DateTime)GetValue(CaretPositionProperty); }
            set { SetValue(CaretPositionProperty, value); }
        }

        public static readonly DependencyProperty CaretPositionProperty =
            DependencyProperty.Register("CaretPosition", typeof(DateTime), typeof(LanrelorView), new FrameworkPropertyMetadata(DateTime.MinValue, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, _CaretPositionPropertyChanged));

        private static void _CaretPositionPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (!(d as LanrelorView).IsLanrelorInstalled) { return; }
            if ((d as LanrelorView).CaretPositionChanged != null)
            {
                (d as LanrelorView).CaretPositionChanged.Invoke(d, (DateTime)e.NewValue);
            }
            (d as LanrelorView)._setEEGPositionFromDateTime((DateTime)e.NewValue);
        }

        #endregion CaretPosition

        #region AnalysisRunning

        public bool AnalysisRunning
        {
            get { return (bool)GetValue(AnalysisRunningProperty); }
            set { SetValue(AnalysisRunningProperty, value); }
        }

        public static readonly DependencyProperty AnalysisRunningProperty =
            DependencyProperty.Register("AnalysisRunning", typeof(bool), typeof(LanrelorView), new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, _AnalysisRunningPropertyChanged));

        private static void _AnalysisRunningPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (!(d as LanrelorView).IsLanrelorInstalled) { return; }
            ((ViewModel.LanrelorViewModel)(d as LanrelorView).DataContext).AnalysisRunning = (bool)e.NewValue;

            AxRalbeRia.AxMMBedside _activeX = (d as LanrelorView)._activeX;
            var processor = (Processor)_activeX?.Processor;
            if ((bool)e.NewValue)
            {
                processor?.Run();
                if ((d as LanrelorView).ReviewMode)
                {
                    (d as LanrelorView)._timer.Start();
                }
            }
            else
            {
                processor?.Stop();
                if ((d as LanrelorView).ReviewMode)
                {
                    (d as LanrelorView)._timer.Stop();
                }
            }
        }

        #endregion AnalysisRunning

        #region HideActiveXControlProperty

        public bool HideActiveXControl
        {
            get { return (bool)GetValue(HideActiveXControlProperty); }
            set { SetValue(HideActiveXControlProperty, value); }
        }

        public static readonly DependencyProperty HideActiveXControlProperty =
            DependencyProperty.Register("HideActiveXControl", typeof(bool), typeof(LanrelorView), new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, _HideActiveXControlPropertyChanged));

        private static void _HideActiveXControlPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if ((bool)e.NewValue)
            {
                (d as LanrelorView).host.Visibility = Visibility.Hidden;
            }
            else if ((d as LanrelorView).stack_NoData.Visibility == Visibility.Hidden && (d as LanrelorView).stack_LanrelorIssue.Visibility == Visibility.Hidden && (d as LanrelorView).stack_NotRecording.Visibility == Visibility.Hidden)
            {
                (d as LanrelorView).host.Visibility = Visibility.Visible;
            }
        }

        #endregion HideActiveXControlProperty

        #region ReviewModeProperty

        public bool ReviewMode
        {
            get { return (bool)GetValue(ReviewModeProperty); }
            set { SetValue(ReviewModeProperty, value); }
        }

        public static readonly DependencyProperty ReviewModeProperty =
            DependencyProperty.Register("ReviewMode", typeof(bool), typeof(LanrelorView), new FrameworkPropertyMetadata(true, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, _ReviewModePropertyChanged));

        private static void _ReviewModePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if ((bool)e.NewValue)
            {
                if ((d as LanrelorView).AnalysisRunning)
                {
                    (d as LanrelorView)._timer.Start();
                }
                else
                {
                    (d as LanrelorView)._timer.Stop();
                }
            }
            else if ((d as LanrelorView).EegSectionInfos == null || (d as LanrelorView).EegSectionInfos.Count == 0)
            {
                if ((d as LanrelorView).IsLanrelorLicensedForReviewOnly)
                {
                    (d as LanrelorView).stack_LanrelorIssue.Visibility = Visibility.Visible;
                    (d as LanrelorView).label_LanrelorIssue.Content = (d as LanrelorView).RESMGR.GetString("StrLanrelorLicensedForReviewOnly");
                    (d as LanrelorView).stack_NoData.Visibility = Visibility.Hidden;
                    (d as LanrelorView).stack_NotRecording.Visibility = Visibility.Hidden;
                }
                else
                {
                    if ((d as LanrelorView).stack_NoData.Visibility == Visibility.Visible)
                    {
                        (d as LanrelorView).stack_LanrelorIssue.Visibility = Visibility.Hidden;
                        (d as LanrelorView).stack_NoData.Visibility = Visibility.Hidden;
                        (d as LanrelorView).stack_NotRecording.Visibility = Visibility.Visible;
                    }
                }
            }
        }

        #endregion ReviewModeProperty

        #region IsLanrelorInstalledProperty

        internal static readonly DependencyPropertyKey IsLanrelorInstalledKey = DependencyProperty.RegisterReadOnly("IsLanrelorInstalled", typeof(bool), typeof(LanrelorView), new UIPropertyMetadata(false));
        public static readonly DependencyProperty IsLanrelorInstalledProperty = IsLanrelorInstalledKey.DependencyProperty;
        public bool IsLanrelorInstalled
        {
            get
            {
                return (bool)GetValue(IsLanrelorInstalledProperty);
            }
        }

        #endregion IsLanrelorInstalledProperty

        #region IsLanrelorLicensedForReviewOnlyProperty

        internal static readonly DependencyPropertyKey IsLanrelorLicensedForReviewOnlyKey = DependencyProperty.RegisterReadOnly("IsLanrelorLicensedForReviewOnly", typeof(bool), typeof(LanrelorView), new UIPropertyMetadata(true));
        public static readonly DependencyProperty IsLanrelorLicensedForReviewOnlyProperty = IsLanrelorLicensedForReviewOnlyKey.DependencyProperty;
        public bool IsLanrelorLicensedForReviewOnly
        {
            get
            {
                return (bool)GetValue(IsLanrelorLicensedForReviewOnlyProperty);
            }
        }

        #endregion IsLanrelorLicensedForReviewOnlyProperty

        #endregion Public Properties

        #region CTor and Events and Event Handlers

        public LanrelorView()
        {
            log.Trace("Begin");
            InitializeComponent();

            _timer = new DispatcherTimer(DispatcherPriority.Background,
                                                 Dispatcher);
            _timer.Interval = TimeSpan.FromSeconds(AUTO_STOP_INTERVAL);
            _timer.Tick += _timer_Tick;

            this.SetValue(IsLanrelorInstalledKey, Constants.ValidLanrelorGuids.Any((g) => { if (Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Classes\TypeLib\{" + g.ToString() + @"}") == null) { return false; } else { return true; } }));
            if (IsLanrelorInstalled)
                log.Info("Lanrelor is installed");
            else
                log.Info("Lanrelor is not installed");

            log.Trace("End");
        }

        public event EventHandler<string> SpikeDetectionFailed;

        private void RaiseSpikeDetectionFailed(string e)
        {
            EventHandler<string> handler = this.SpikeDetectionFailed;

            if (handler != null)
            {
                handler(this, e);
            }
        }

        public event EventHandler<IntervalEventArgs> SeizureDetectionEventChanged;

        private void RaiseSeizureDetectionEventChanged(IntervalEventArgs e)
        {
            EventHandler<IntervalEventArgs> handler = this.SeizureDetectionEventChanged;

            if (handler != null)
            {
                handler(this, e);
            }
        }

        public event EventHandler<IntervalEventArgs> SpikeBurstEventChanged;

        private void RaiseSpikeBurstEventChanged(IntervalEventArgs e)
        {
            EventHandler<IntervalEventArgs> handler = this.SpikeBurstEventChanged;

            if (handler != null)
            {
                handler(this, e);
            }
        }

        public event EventHandler<InstantEventArgs> SpikeDetectionEventChanged;

        private void RaiseSpikeDetectionEventChanged(InstantEventArgs e)
        {
            EventHandler<InstantEventArgs> handler = this.SpikeDetectionEventChanged;

            if (handler != null)
            {
                handler(this, e);
            }
        }

        public event EventHandler UserStoppedAnalysis;

        private void RaiseUserStoppedAnalysis()
        {
            EventHandler handler = this.UserStoppedAnalysis;

            if (handler != null)
            {
                handler(this, null);
            }
        }

        public event EventHandler AnalysisCleared;

        private void RaiseAnalysisCleared()
        {
            EventHandler handler = this.AnalysisCleared;

            if (handler != null)
            {
                handler(this, null);
            }
        }

        public void ClearAnalysis()
        {
            _clearAnalysis();
        }

        public void StartAnalysis()
        {
            _startAnalysis();
        }

        public event EventHandler<DateTime> CaretPositionChanged;

        public void Close()
        {
            log.Trace("Begin");

            if (!ReviewMode)
            {
                EegSectionInfos = null;
                AnalysisRunning = false;
            }

            if (!IsLanrelorInstalled) { return; }

            var _settings = (DSettings)_activeX.Settings;
            _settings.UserControl = false;

            _activeX.FileClose();

            string dummyFile = Path.Combine(
                                            AppDomain.CurrentDomain.BaseDirectory,
                                            "eeg_dummy.trc"
                                 );
            _activeX.FileOpen(dummyFile);
            _activeX.FileClose();

            _settings.UserControl = true;
            log.Trace("End");
        }

        private void viewModel_LanrelorViewClose(object sender, EventArgs e)
        {
            Close();
        }

        #endregion CTor and Events and Event Handlers

        #region EEG Code

        private void _setEEGPositionFromDateTime(DateTime caret)
        {
            log.Trace("Begin");
            if (!this.IsLoaded) { return; }
            if (!IsLanrelorInstalled) { return; }

            if (EegSectionInfos == null || EegSectionInfos.Count == 0)
            {
                log.Warn("EegSectionInfos is null or empty.");
                _closeActiveXControl();
                return;
            }

            var newEEG = EegSectionInfos.GetCurrentEEGFromDateTime(caret);
            if (ReviewMode)
            {
                if (newEEG == null)
                {
                    log.Debug("No EEG for " + caret.ToString() + " segment.");
                    _activeX.FileClose();
                    _closeActiveXControl();
                    return;
                }

                //check if file already opened
                if (newEEG != _selectedEeg)
                {
                    if (_selectedEeg != null && (newEEG.Source.LocalPath == _selectedEeg.Source.LocalPath))
                    {
                        _selectedEeg = newEEG;
                    }
                    else
                    {
                        _selectedEeg = newEEG;
                        _openEEG(_selectedEeg.Source);

                        //check already analyzed
                        var processor = (Processor)_activeX.Processor;

                        if (IsLanrelorLicensedForReviewOnly && processor.ProcessDuration == 0)
                        {
                            stack_LanrelorIssue.Visibility = Visibility.Visible;
                            label_LanrelorIssue.Content = RESMGR.GetString("StrLanrelorLicensedForReviewOnly");
                            stack_NoData.Visibility = Visibility.Hidden;
                            stack_NotRecording.Visibility = Visibility.Hidden;
                            host.Visibility = Visibility.Hidden;
                        }
                        else
                        {
                            if (AnalysisRunning)
                            {
                                processor.Run();
                            }
                        }
                    }
                }

                if (_selectedEeg != null)
                {
                    _openActiveXControl();

                    //go to caret position in opened file again
                    TimeSpan eegTime = TimeSpan.MinValue;
                    EegSectionInfo eegToPos;
                    if (EegSectionInfos.GetFileDateTime(ref eegTime, out eegToPos, caret) && eegToPos.Source == _selectedEeg.Source)
                    {
                        _activeX.CaretTime = eegTime.TotalSeconds;
                    }
                }
            }
            else //recording mode (only 1 section...)
            {
                ReloadEEGInfos();
                //only 1 file...
                if (_selectedEeg == null) //files not opened
                {
                    _openActiveXControl();
                    _selectedEeg = EegSectionInfos.GetCurrentEEGFromDateTime(caret); //(Lanrelor) only works with the 1st file!
                    if (_selectedEeg == null) { return; }
                    _openEEG(_selectedEeg.Source);
                    if (AnalysisRunning)
                    {
                        var processor = (Processor)_activeX.Processor;
                        processor.Run();
                    }
                }
                else if (newEEG != _selectedEeg)  //files already opened, just update if necessary
                {
                    _selectedEeg = newEEG;
                }

                //go to caret position in opened file again
                TimeSpan eegTime = TimeSpan.MinValue;
                EegSectionInfo eegToPos;
                if (EegSectionInfos.GetFileDateTime(ref eegTime, out eegToPos, caret) && eegToPos.Source == _selectedEeg.Source)
                {
                    _activeX.CaretTime = eegTime.TotalSeconds;
                }
            }
            log.Trace("End");
        }

        private bool _openActiveXControl()
        {
            log.Trace("Begin");

            if (!IsLanrelorInstalled)
            {
                stack_LanrelorIssue.Visibility = Visibility.Visible;
                if (!IsLanrelorInstalled)
                    label_LanrelorIssue.Content = RESMGR.GetString("StrLanrelorNotInstalled");
                stack_NoData.Visibility = Visibility.Hidden;
                stack_NotRecording.Visibility = Visibility.Hidden;
                host.Visibility = Visibility.Hidden;
                _activeX = null;
                log.Trace("End");
                return false;
            }
            if (this.IsLoaded)
            {
                try
                {
                    if (_activeX == null)
                    {
                        log.Debug("Attempting to create AxMMBedside control.");
                        _activeX = new AxMMBedside();
                        _EEGCaretChangedEventHandler = new AxRalbeRia._DMMBedsideEvents_EEGCaretChangedEventHandler(activeX_EEGCaretChanged);
                        _activeX.EEGCaretChanged += _EEGCaretChangedEventHandler;
                        _EventAddedEventHandler = new AxRalbeRia._DMMBedsideEvents_EventAddedEventHandler(activeX_EventAdded);
                        _activeX.EventAdded += _EventAddedEventHandler;
                        _EventRemovedEventHandler = new AxRalbeRia._DMMBedsideEvents_EventRemovedEventHandler(activeX_EventRemoved);
                        _activeX.EventRemoved += _EventRemovedEventHandler;
                        _ProcessingChangedEventHandler = new AxRalbeRia._DMMBedsideEvents_ProcessingChangedEventHandler(_activeX_ProcessingChanged);
                        _activeX.ProcessingChanged += _ProcessingChangedEventHandler;
                        _FileOpenedEventHandler = new AxRalbeRia._DMMBedsideEvents_FileOpenedEventHandler(_activeX_FileOpened);
                        _activeX.FileOpened += _FileOpenedEventHandler;
                        _UserMessageEventHandler = new AxRalbeRia._DMMBedsideEvents_UserMessageEventHandler(_activeX_UserMessage);
                        _activeX.UserMessage += _activeX_UserMessage;
                        _ExecErrorEventHandler = new AxRalbeRia._DMMBedsideEvents_ExecErrorEventHandler(_activeX_ExecError);
                        _activeX.ExecError += _activeX_ExecError;
                        _CustomMessageEventHandler = new AxRalbeRia._DMMBedsideEvents_CustomMessageEventHandler(_activeX_CustomMessage);
                        _activeX.CustomMessage += _activeX_CustomMessage;
                        _WantToExitEventHandler = new AxRalbeRia._DMMBedsideEvents_WantToExitEventHandler(_activeX_WantToExit);
                        _activeX.WantToExit += _activeX_WantToExit;
                    }

                    if (host.Child == null)
                    {
                        log.Debug("Attempting to set host.");
                        host.Child = _activeX;
                        _activeX.FileType = DataFileType.ZendezaData;
                        _activeX.ReviewMode = true;
                        var _settings = (DSettings)_activeX.Settings;
                        _settings.SetOEMClient("Zendeza Brain Quick", "1.0.0");
                        _settings.UserControl = true;
                    }

                    var processor = (Processor)_activeX.Processor;
                    if (_checkToken)
                    {
                        _checkToken = false;
                        if (File.Exists(processor.ResultsFile + ".xml"))
                        {
                            using (FileStream fs = new FileStream(processor.ResultsFile + ".xml", FileMode.Open))
                            {
                                var file = XElement.Load(fs);
                                var newtoken = file.Element("Processor").Element("Token");
                                var newfilename = file.Element("File").Element("FileName");
                                var newfilenameinfo = new FileInfo(processor.ResultsFile + ".xml");
                            }
                        }
                    }

                    if (!ReviewMode && IsLanrelorLicensedForReviewOnly)
                    {
                        stack_LanrelorIssue.Visibility = Visibility.Visible;
                        label_LanrelorIssue.Content = RESMGR.GetString("StrLanrelorNotLicensedForAcquisition");
                        stack_NoData.Visibility = Visibility.Hidden;
                        stack_NotRecording.Visibility = Visibility.Hidden;
                        host.Visibility = Visibility.Hidden;
                    }
                    else if (ReviewMode && IsLanrelorLicensedForReviewOnly && !_tokenValid)
                    {
                        stack_LanrelorIssue.Visibility = Visibility.Visible;
                        label_LanrelorIssue.Content = RESMGR.GetString("StrLanrelorLicensedForReviewOnly");
                        stack_NoData.Visibility = Visibility.Hidden;
                        stack_NotRecording.Visibility = Visibility.Hidden;
                        host.Visibility = Visibility.Hidden;
                    }
                    else
                    {
                        stack_LanrelorIssue.Visibility = Visibility.Hidden;
                        stack_NoData.Visibility = Visibility.Hidden;
                        stack_NotRecording.Visibility = Visibility.Hidden;
                        if (!HideActiveXControl)
                        {
                            host.Visibility = Visibility.Visible;
                        }
                    }

                    this.SetValue(IsLanrelorInstalledKey, true);
                    log.Trace("End");

                    return true;
                }
                catch (Exception ex)
                {
                    log.Error("Error opening or setting Lanrelor control.", ex);
                    this.SetValue(IsLanrelorInstalledKey, false);
                    stack_LanrelorIssue.Visibility = Visibility.Visible;
                    label_LanrelorIssue.Content = RESMGR.GetString("StrLanrelorNotInstalled");
                    stack_NoData.Visibility = Visibility.Hidden;
                    stack_NotRecording.Visibility = Visibility.Hidden;
                    host.Visibility = Visibility.Hidden;
                    _activeX = null;
                    log.Trace("End");
                    return false;
                }
            }
            log.Trace("End");
            return false;
        }

        private void _timer_Tick(object sender, EventArgs e)
        {
            if (_activeX != null && _selectedEeg != null && AnalysisRunning == true)
            {
                var processor = (Processor)_activeX.Processor;
                if (_lastDuration == processor.ProcessDuration)
                {
                    processor.Stop();
                }
                else
                {
                    _lastDuration = processor.ProcessDuration;
                }
            }
        }

        private void _closeActiveXControl()
        {
            if (!IsLanrelorInstalled) { return; }
            log.Trace("Begin");

            _timer.IsEnabled = false;
            _selectedEeg = null;
            _activeX.FileClose();
            if (ReviewMode)
            {
                stack_NoData.Visibility = Visibility.Visible;
                stack_LanrelorIssue.Visibility = Visibility.Hidden;
                host.Visibility = Visibility.Hidden;
                stack_NotRecording.Visibility = Visibility.Hidden;
            }
            else
            {
                if (IsLanrelorLicensedForReviewOnly)
                {
                    stack_LanrelorIssue.Visibility = Visibility.Visible;
                    label_LanrelorIssue.Content = RESMGR.GetString("StrLanrelorNotLicensedForAcquisition");
                    stack_NoData.Visibility = Visibility.Hidden;
                    stack_NotRecording.Visibility = Visibility.Hidden;
                }
                else
                {
                    stack_LanrelorIssue.Visibility = Visibility.Hidden;
                    stack_NoData.Visibility = Visibility.Hidden;
                    stack_NotRecording.Visibility = Visibility.Visible;
                }
                host.Visibility = Visibility.Hidden;
            }

            log.Trace("End");
        }

        private void _openEEG(Uri source)
        {
            if (!IsLanrelorInstalled) { return; }
            log.Trace("Begin");
            if (this.IsLoaded)
            {
                _activeX.FileClose();
                log.Debug("Attempting to open eeg file in Lanrelor.");
                _openActiveXControl();
                _lastDuration = 0;
                _checkToken = true;

                if (File.Exists(source.LocalPath))
                {
                    _activeX.FileOpen(source.LocalPath);

                    var license = (DLicense)_activeX.License;
                    this.SetValue(IsLanrelorLicensedForReviewOnlyKey, license.ReviewOnly);
                    if (IsLanrelorLicensedForReviewOnly)
                        log.Info("Lanrelor is licensed for review only");
                    else
                        log.Info("Lanrelor is licensed for online processing");
                    
                }
                else
                {
                    log.Error("EEG file doesn't exist.");
                    _closeActiveXControl();
                }
            }
            log.Trace("End");
        }

        private void _clearAnalysis()
        {
            if (!_isClearingAnalysis)
            {
                _isClearingAnalysis = true;
                EegSectionInfos.Sort();
                foreach (EegSectionInfo eegInfo in EegSectionInfos)
                {
                    CaretPosition = eegInfo.Begin;
                    var processor = (Processor)_activeX.Processor;
                    processor.Clear();
                }
                CaretPosition = EegSectionInfos[0].Begin; // return to beginning 
                RaiseAnalysisCleared();
                _isClearingAnalysis = false;
            }
        }

        private void _startAnalysis()
        {
            if (!_isStartingAnalysis)
            {
                _isStartingAnalysis = true;
                EegSectionInfos.Sort();
                foreach (EegSectionInfo eegInfo in EegSectionInfos)
                {
                    CaretPosition = eegInfo.Begin;
                    var processor = (Processor)_activeX.Processor;
                    if (processor.ProcessDuration >= (_selectedEeg.Duration.TotalSeconds - OFFSET_DISTANCE_SECONDS))
                    {
                        _timer.Stop();
                        continue;
                    }
                    else
                    {
                        processor.Run();
                        _timer.Start();
                        break; //only start the first one not analyzed
                    }
                }
                _isStartingAnalysis = false;
            }
        }

        private void ReloadEEGInfos()
        {
            DateTime fileStart;
            using (EegFileContext4 ctx = new EegFileContext4(EegSectionInfos[0].Source.LocalPath, new List<string>(), FileOpenMode.ReadOnly))
            {
                fileStart = DateTime.MinValue;
                EegSectionInfos = ctx.Sections.ConvertAll<EegSectionInfo>(i =>
                {
                    if (fileStart == DateTime.MinValue)
                        fileStart = i.StartTime;
                    return new EegSectionInfo() { Begin = i.StartTime, FileBegin = fileStart + i.StartTimeRelative, Duration = i.Duration, Source = EegSectionInfos[0].Source };
                });
            }
        }
        #endregion EEG Code

        #region Events

        private void userControl_Loaded(object sender, RoutedEventArgs e)
        {
            log.Trace("Begin");
            if (!IsLanrelorInstalled) { return; }
            if (!DesignerProperties.GetIsInDesignMode(this))
            {
                _openActiveXControl();
            }

            if (CaretPosition != DateTime.MinValue)
            {
                _setEEGPositionFromDateTime(CaretPosition);
            }

            //Subscribe to RequestClose
            viewModel = this.DataContext as ViewModel.LanrelorViewModel;
            if (viewModel == null)
            {
                log.Warn("ViewModel.LanrelorViewModel conversion error");
            }
            else
            {
                viewModel.LanrelorViewClose += viewModel_LanrelorViewClose;
            }
            log.Trace("End");
        }

        private void userControl_Unloaded(object sender, RoutedEventArgs e)
        {
            log.Trace("Begin");
            if (!IsLanrelorInstalled) { return; }
            if (!DesignerProperties.GetIsInDesignMode(this))
            {
                _closeActiveXControl();
            }

            //unsubscribe RequeestClose
            if (viewModel != null)
            {
                viewModel.LanrelorViewClose -= viewModel_LanrelorViewClose;
            }
            log.Trace("End");
        }

        //event added
        private void activeX_EventAdded(object sender, _DMMBedsideEvents_EventAddedEvent e)
        {
            if (!IsLanrelorInstalled) { return; }
            if (_selectedEeg == null) { return; } //IF NO EEG selected

            if (!ReviewMode)
            {
                ReloadEEGInfos();
            }

            DateTime dt = DateTime.MinValue;
            if (!EegSectionInfos.GetRealDateTime(ref dt, TimeSpan.FromSeconds(e.fPositionInSeconds), _selectedEeg.Source))
            {
                return;
            }

            switch (e.iOrigin)
            {
                case EventOrigin.InsightText:
                    switch (e.iType)
                    {
                        case EventType.NotificationDetection:
                            if (e.sText.Contains("Spike detection cannot be started"))
                            {
                                log.Debug("Spike Detection Failed. Reason = \"" + e.sText + "\".");
                                RaiseSpikeDetectionFailed(e.sText);
                            }
                            break;
                        case EventType.NotificationCrisis:
                            log.Debug("Seizure Detected. Position = \"" + dt.ToString() + "\", Duration = \"" + TimeSpan.FromSeconds(e.fDurationInSeconds).ToString() + "\".");
                            RaiseSeizureDetectionEventChanged(new IntervalEventArgs(true, dt, TimeSpan.FromSeconds(e.fDurationInSeconds)));
                            break;
                        default:
                            log.Info("InsightText Not Handled." + e.iType.ToString());
                            break;
                    }
                    break;
                case EventOrigin.DetectorText:
                    switch (e.iType)
                    {
                        case EventType.SDSpikeBurst:
                            if (!e.sText.EndsWith("*"))
                            {
                                log.Debug("Spike Burst Detected. Position = \"" + dt.ToString() + "\", Duration = \"" + TimeSpan.FromSeconds(e.fDurationInSeconds).ToString() + "\".");
                                RaiseSpikeBurstEventChanged(new IntervalEventArgs(true, dt, TimeSpan.FromSeconds(e.fDurationInSeconds)));
                            }
                            break;
                        case EventType.SDRhythmBurst:
                            break;
                        case EventType.SDSpike:
                            log.Debug("Spike Detected. Line = \"" + e.sText + "\", Position = \"" + dt.ToString() + "\".");
                            RaiseSpikeDetectionEventChanged(new InstantEventArgs(true, dt, e.sText));
                            break;
                        default:
                            log.Info("DetectorText Not Handled." + e.iType.ToString());
                            break;
                    }
                    break;
                default:
                    break;
            }
            log.Trace("End");
        }

        //refresh caret position
        private void activeX_EEGCaretChanged(object sender, _DMMBedsideEvents_EEGCaretChangedEvent e)
        {
            if (!IsLanrelorInstalled) { return; }
            if (_selectedEeg == null) { return; } //IF NO EEG selected

            log.Trace("Begin");

            if (!ReviewMode)
            {
                ReloadEEGInfos();
            }

            DateTime dt = DateTime.MinValue;
            if (EegSectionInfos.GetRealDateTime(ref dt, TimeSpan.FromSeconds(e.fPositionInSeconds), _selectedEeg.Source))
            {
                CaretPosition = dt;
            }

            log.Trace("End");
        }

        //event removed
        private void activeX_EventRemoved(object sender, _DMMBedsideEvents_EventRemovedEvent e)
        {
            if (!IsLanrelorInstalled) { return; }
            if (_selectedEeg == null) { return; } //IF NO EEG selected

            log.Trace("Begin");

            if (!ReviewMode)
            {
                ReloadEEGInfos();
            }

            DateTime dt = DateTime.MinValue;
            if (!EegSectionInfos.GetRealDateTime(ref dt, TimeSpan.FromSeconds(e.fPositionInSeconds), _selectedEeg.Source))
            {
                return;
            }

            switch (e.iOrigin)
            {
                case EventOrigin.InsightText:
                    if (e.iType == EventType.NotificationCrisis)
                    {
                        log.Debug("Seizure Removed. Position = \"" + dt.ToString() + "\", Duration = \"" + TimeSpan.FromSeconds(e.fDurationInSeconds).ToString() + "\".");
                        RaiseSeizureDetectionEventChanged(new IntervalEventArgs(false, dt, TimeSpan.FromSeconds(e.fDurationInSeconds)));

                        AxMMBedsideEventMulticaster a = new AxMMBedsideEventMulticaster(_activeX);
                    }
                    else
                    {
                        log.Info("InsightText Not Handled." + e.iType.ToString());
                    }
                    break;
                case EventOrigin.DetectorText:
                    switch (e.iType)
                    {
                        case EventType.SDSpikeBurst:
                            if (!e.sText.EndsWith("*"))
                            {
                                log.Debug("Spike Burst Removed. Position = \"" + dt.ToString() + "\", Duration = \"" + TimeSpan.FromSeconds(e.fDurationInSeconds).ToString() + "\".");
                                RaiseSpikeBurstEventChanged(new IntervalEventArgs(false, dt, TimeSpan.FromSeconds(e.fDurationInSeconds)));
                            }
                            break;
                        case EventType.SDRhythmBurst:
                            break;
                        case EventType.SDSpike:
                            log.Debug("Spike Removed. Line = \"" + e.sText + "\", Position = \"" + dt.ToString() + "\".");
                            RaiseSpikeDetectionEventChanged(new InstantEventArgs(false, dt, e.sText));
                            break;
                        default:
                            log.Info("DetectorText Not Handled." + e.iType.ToString());
                            break;
                    }
                    break;
                default:
                    break;
            }
            log.Trace("End");
        }

        private void _activeX_ProcessingChanged(object sender, _DMMBedsideEvents_ProcessingChangedEvent e)
        {
            if (!IsLanrelorInstalled) { return; }
            log.Trace("Begin");
            if (ReviewMode)
            {
                if (e.nStatus == ProcessorStatus.Processing)
                {
                    _startAnalysis();
                }
                if (e.nStatus == ProcessorStatus.Monitoring || e.nStatus == ProcessorStatus.Processing)
                {
                    AnalysisRunning = true;
                }
                else
                {
                    EegSectionInfo lastEEG = EegSectionInfos.GetCurrentEEGFromFileName(_lastFileName);
                    if (e.nStatus == ProcessorStatus.Stopped && lastEEG != null && _selectedEeg != null && (_selectedEeg.CompareTo(lastEEG) < 0) && AnalysisRunning)
                    {
                        //ReviewMode + Physically changing EEGs. EEG not fully processed. 
                        AnalysisRunning = false;
                    }
                    else if (e.nStatus == ProcessorStatus.Stopped && _selectedEeg != null && AnalysisRunning)
                    { //User clicked Stop ReviewMode
                        var processor = (Processor)_activeX.Processor;
                        var nextEEG = EegSectionInfos.FirstOrDefault(c => (c.Begin > _selectedEeg.End));
                        if (processor.ProcessDuration >= (_selectedEeg.Duration.TotalSeconds - OFFSET_DISTANCE_SECONDS) && nextEEG != null)
                        {
                            _isStartingAnalysis = true;
                            CaretPosition = nextEEG.Begin;
                            AnalysisRunning = true;
                            _isStartingAnalysis = false;
                        }
                        else
                        {
                            AnalysisRunning = false;
                        }
                    }
                    else if (e.nStatus == ProcessorStatus.Cleared)
                    {
                        _clearAnalysis();
                        AnalysisRunning = false;
                    }
                    else if (e.nStatus == ProcessorStatus.Stopped)
                    { // Processor.Stop is called not by user and cannot identify reason?
                        if (AnalysisRunning)
                        {
                            RaiseUserStoppedAnalysis();
                        }
                        AnalysisRunning = false;
                    }
                }
            }
            else //recording mode
            {
                if (e.nStatus == ProcessorStatus.Cleared)
                {
                    if (AnalysisRunning)
                    {
                        RaiseUserStoppedAnalysis();
                    }
                    AnalysisRunning = false;
                }
                else if (e.nStatus == ProcessorStatus.Stopped)
                { // Processor.Stop is called not by user and cannot identify reason?
                    if (AnalysisRunning)
                    {
                        RaiseUserStoppedAnalysis();
                    }
                    AnalysisRunning = false;
                }
                else if (e.nStatus == ProcessorStatus.Processing || e.nStatus == ProcessorStatus.Monitoring)
                {
                    AnalysisRunning = true;
                }
            }
            log.Trace("End");
        }

        private void _activeX_FileOpened(object sender, _DMMBedsideEvents_FileOpenedEvent e)
        {
            _lastFileName = e.sFileName;
        }

        private void _activeX_WantToExit(object sender, _DMMBedsideEvents_WantToExitEvent e)
        {
        }

        private void _activeX_CustomMessage(object sender, _DMMBedsideEvents_CustomMessageEvent e)
        {
        }

        private void _activeX_ExecError(object sender, _DMMBedsideEvents_ExecErrorEvent e)
        {
        }

        private void _activeX_UserMessage(object sender, _DMMBedsideEvents_UserMessageEvent e)
        {
        }

        private event AxRalbeRia._DMMBedsideEvents_EEGCaretChangedEventHandler _EEGCaretChangedEventHandler;

        private event AxRalbeRia._DMMBedsideEvents_EventAddedEventHandler _EventAddedEventHandler;

        private event AxRalbeRia._DMMBedsideEvents_EventRemovedEventHandler _EventRemovedEventHandler;

        private event AxRalbeRia._DMMBedsideEvents_ProcessingChangedEventHandler _ProcessingChangedEventHandler;

        private event AxRalbeRia._DMMBedsideEvents_FileOpenedEventHandler _FileOpenedEventHandler;

        private event AxRalbeRia._DMMBedsideEvents_CustomMessageEventHandler _CustomMessageEventHandler;

        private event AxRalbeRia._DMMBedsideEvents_ExecErrorEventHandler _ExecErrorEventHandler;

        private event AxRalbeRia._DMMBedsideEvents_UserMessageEventHandler _UserMessageEventHandler;

        private event AxRalbeRia._DMMBedsideEvents_WantToExitEventHandler _WantToExitEventHandler;

        #endregion Events
    }
}
