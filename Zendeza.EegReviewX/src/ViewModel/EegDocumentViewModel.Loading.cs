/*
 * Loads a montage and the data for the visible EEG page, reacts to messenger messages and service
 * events, and loads and saves the viewer's settings. When a montage is chosen, LoadMontage fills
 * montageLinesCache and lineGroupsCache, applies the montage's filters, gain and base time, and
 * then loads page data. Page loading, here or in LoadPageData, fills pageLineDataCache, builds
 * trace lines from it, then fetches pageMarkersCache for PageBegin and PageLength and draws the
 * markers. Marker refreshes from messages are skipped until the line and group caches exist. The
 * isLoadingSettings flag stops SaveUserPreferences while settings are being read, and
 * disableEvents is held true for the whole of a montage load.
 */
#region Using_Directives

using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Timers;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;

using Common.Logging;

using DevExpress.Mvvm;
using DevExpress.Mvvm.POCO;
using DevExpress.Xpf.Docking;

using Zendeza.Controls.Core.Helpers;
using Zendeza.Controls.Core.Messages;
using Zendeza.Controls.Core.Objects;
using Zendeza.Controls.Core.Types;
using Zendeza.Controls.Core.ViewModel;
using Zendeza.Controls.Core.ViewModelContracts;
using Zendeza.Controls.ReactionAnalyser.ViewModel;
using Zendeza.Controls.Shortcuts.Messages;
using Zendeza.Controls.Video.Types;
using Zendeza.Domain.ComplexTypes;
using Zendeza.Domain.Entities;
using Zendeza.Domain.Types;
using Zendeza.Framework.Calculations;
using Zendeza.Framework.Reduction;
using Zendeza.Framework.Utility;
using Zendeza.Infrastructure.EegCommon;
using Zendeza.Services.Common;
using Zendeza.Services.Dto;
using Zendeza.Services.Eeg;
using Zendeza.Services.Print;
using Zendeza.Services.Settings;
using Zendeza.Services.Settings.Eeg;
using Zendeza.Services.Settings.Objects;

using Montage = Zendeza.Domain.Entities.Montage;
using MontageLine = Zendeza.Domain.Entities.MontageLine;

#endregion

namespace Zendeza.EegReviewX.ViewModel {
    internal sealed partial class EegDocumentViewModel : ViewModelBase, IMVVMDockingProperties, IDockedPanel, IFinalizeMessenger, ISupportParentViewModel, IBackgroundProcessContainer {
        #region Properties

        /// <summary>
        /// Stored through the base class GetProperty/SetProperty pair, so replacing the collection
        /// raises a change notification. The private setter means only this class can swap the
        /// collection.
        /// </summary>
        public FullyObservableCollection<SessionFileViewModel> SessionFileViewModels {
            get { return GetProperty(() => SessionFileViewModels); }
            private set { SetProperty(() => SessionFileViewModels, value); }
        }


        private void EegService_EventFileChanged(object sender, EventArgs e) {
        }

        /// <summary>
        /// Rebuilds the view after the EEG file changes: it re-reads recording bounds, sampling
        /// frequency and read-only state, reloads sections, and redraws traces and markers for the
        /// current page.
        /// </summary>
        private void EegService_EegFileChanged(object sender, EventArgs e) {
            multiExamInfo = eegService.GetMultiExamInfoTrace();
            RecordingBegin = multiExamInfo.RecordingBegin;
            RecordingEnd = multiExamInfo.RecordingEnd;
            SamplingFrequency = multiExamInfo.MainSamplingFrequency;
            IsEnabledEditing = !multiExamInfo.IsReadOnly;
            // Only sets the lock. A writable file leaves IsLockedEventEditing as it was rather
            // than clearing it.
            if (multiExamInfo.IsReadOnly) {
                IsLockedEventEditing = true;
            }
            Sections = eegService.SectionService.GetAllSections();
            // The data cache must be refilled before LoadTraceLines reads pageLineDataCache. If no
            // montage or source matrix is selected, the previous cache is kept.
            LoadPageLineDataCache();
            LoadTraceLines(montageLinesCache, pageLineDataCache, lineGroupsCache);
            // Markers are fetched for the interval that starts at PageBegin and lasts PageLength,
            // the same window as the trace data.
            pageMarkersCache = eegService.EventService.GetEventsByInterval(PageBegin, PageLength);
            LoadPageMarkers(montageLinesCache, pageMarkersCache, lineGroupsCache);

        }
        /// <summary>
        /// Picks the matrix with the given ID, or else the first one in the list. Example: an ID
        /// that matches none of three matrices selects the first of them and broadcasts its ID for
        /// windowId. With no matrices the error is logged, SelectedSrcMatrix becomes null and no
        /// message is sent.
        /// </summary>
        private void SetCurrentSrcMatrix(Guid srcMatrixId) {
            var matrixes = eegService.SrcMatrixService.GetAllMatrixes();
            var matrix = matrixes.Find(m => m.ID == srcMatrixId);
            if (matrix == null) {
                matrix = matrixes.FirstOrDefault();
            }
            
            if (matrix == null) {
                log.ErrorFormat("{0} not found! It doesn't exist any matrix", srcMatrixId);
            }

            SelectedSrcMatrix = matrix;

            if (matrix != null) {
                SrcMatrixMessage.SetCurrentMatrixId(matrix.ID, windowId);
            }
        }

        /// <summary>
        /// Adds a "reviewed by" marker covering the current page when auto-insert is on and the
        /// page was not reached by timebar auto-scroll, cursor movement or a running analysis in
        /// the parent window model.
        /// </summary>
        private void SetReviewedByEvent() {
            // if the revew by event menu item is unchecked return 
            if (!AutoInsertReviewedByEvent) {
                return;
            }

            // If the Timebar button up or down we does not set a review event
            if ((((ISupportParentViewModel)this).ParentViewModel as WindowEegModel).TimeBarViewModel.IsInAutoScrollBackward || (((ISupportParentViewModel)this).ParentViewModel as WindowEegModel).TimeBarViewModel.IsInAutoScrollForward) {
                return;
            }

            // When cursors are moved we dont want to add reviewed event
            if ((((ISupportParentViewModel)this).ParentViewModel as WindowEegModel).IsCursorMoving) {
                return;
            }
            // When Lanrelor processing is executed we dont want to add review events
            if ((((ISupportParentViewModel)this).ParentViewModel as WindowEegModel).LanrelorViewModel.AnalysisRunning) {
                return;
            }
            // A zero or negative page length would give a marker with no duration, so nothing is
            // added.
            if (PageLength <= TimeSpan.Zero) {
                return;
            }


            // The marker spans the current page, but its End is clamped to RecordingEnd. Example:
            // PageBegin 60 s, PageLength 10 s and RecordingEnd 65 s give a marker from 60 s to 65
            // s.
            var username = IocServiceContainer.GetService<UserManagerService>().Username;
            // build the read event for the current page
            EventMarker readEvent = new EventMarker
            {
                Begin = PageBegin,
                End = PageBegin + PageLength > RecordingEnd ? RecordingEnd : PageBegin + PageLength,
                Text = strReviewedBy + " " + username,
                EventDefinition = markerReadEventDefinition,
                InvNotInvElectrodeIDs = markerReadInvNotInvElectrodeIDs,
                CreatedBy = username
            };


            // The marker is passed by ref, so the event stored below is whatever the merge leaves
            // in readEvent. Nothing is stored or announced when the merge returns false.
            if (MergeOverlappedSetToReadEvents(ref readEvent)) {

                // add it to database after merging it in order to create a new created event for this new read event
                eegService.EventService.AddEvent(readEvent);
                // it is not necessary to refresh the the event in order to avoid the selection of the new read event
                Messenger.Default.Send(MarkingMessageType.AddEvent, serviceId);
            }
        }
        #endregion

        #region Mesaging subscribers


        /// <summary>
        /// Maps the engine type onto UseWpfRenderEngine. Any other value leaves the current setting
        /// unchanged.
        /// </summary>
        private void OnVideoRenderEngineTypeMessage(VideoRenderEngineType message) {
            switch (message) {
                case VideoRenderEngineType.WpfMediaElement:
                    UseWpfRenderEngine = true;
                    break;
                case VideoRenderEngineType.DvPlayControl:
                    UseWpfRenderEngine = false;
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Passes the text, colour, duration and sound unchanged to the in-window message display.
        /// </summary>
        private void OnScreenTextMessage(ScreenTextMessage message) {
            SetInWindowMessage(message.Text, message.Color, message.Duration, message.SystemSoundType);
        }

        /// <summary>
        /// Only SetNumberOfMapCursors is handled; all other map message types are ignored.
        /// </summary>
        private void OnMapMessage(MapMessage message) {
            MapMessageType messageType = message.MapMessageType;
            switch (messageType) {
                case MapMessageType.SetNumberOfMapCursors:
                    NumberOfAmplitudeMapCursors = message.NumberOfMaps;
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Turns keyboard shortcuts into gain and wheel commands. The Shift and Ctrl variants pass
        /// the matching modifier to the wheel handlers.
        /// </summary>
        private void OnShortcutMessage(ShortcutMessageType message) {
            ShortcutMessageType messageType = message;
            switch (messageType) {
                case ShortcutMessageType.IncreaseGain:
                    ExecuteCommandIncrementGain();
                    break;
                case ShortcutMessageType.DecreaseGain:
                    ExecuteCommandDecrementGain();
                    break;
                case ShortcutMessageType.WheelUp:
                    ExecuteCommandWheelUp(ModifierKeys.None);
                    break;
                case ShortcutMessageType.WheelDown:
                    ExecuteCommandWheelDown(ModifierKeys.None);
                    break;

                case ShortcutMessageType.ShiftWheelUp:
                    ExecuteCommandWheelUp(ModifierKeys.Shift);
                    break;
                case ShortcutMessageType.ShiftWheelDown:
                    ExecuteCommandWheelDown(ModifierKeys.Shift);
                    break;

                case ShortcutMessageType.CtrlWheelUp:
                    ExecuteCommandWheelUp(ModifierKeys.Control);
                    break;
                case ShortcutMessageType.CtrlWheelDown:
                    ExecuteCommandWheelDown(ModifierKeys.Control);
                    break;

                default:
                    // The montage shortcuts depend on each range of ten enum members being
                    // consecutive, because subtracting the first member gives a zero-based index.
                    if (messageType >= ShortcutMessageType.SelectSystemMontage1 && messageType <= ShortcutMessageType.SelectSystemMontage10) {
                        // Example: SelectSystemMontage3 minus SelectSystemMontage1 gives index 2.
                        // The false argument picks system montages, and true on the next branch
                        // picks archived ones.
                        SelectMontageByKeyboard(message - ShortcutMessageType.SelectSystemMontage1, false);
                    } else if (messageType >= ShortcutMessageType.SelectArchivedMontage1 && messageType <= ShortcutMessageType.SelectArchivedMontage10) {
                        SelectMontageByKeyboard(message - ShortcutMessageType.SelectArchivedMontage1, true);
                    }
                    break;
            }
        }
        /// <summary>
        /// Both message types re-read the page markers. Only AddEvent also reruns the reaction
        /// analysis while the monitor is active.
        /// </summary>
        private void OnMarkingMessage(MarkingMessageType messageType) {
            switch (messageType) {
                case MarkingMessageType.AddEvent:
                    // LoadPageMarkers needs the line and group caches that LoadMontage fills, so a
                    // message that arrives before any montage is loaded is ignored.
                    if (montageLinesCache != null && lineGroupsCache != null) {
                        pageMarkersCache = eegService.EventService.GetEventsByInterval(PageBegin, PageLength);
                        LoadPageMarkers(montageLinesCache, pageMarkersCache, lineGroupsCache);
                        if (IsActiveReactionMonitor) {
                            ExecuteReactionAnalysis();
                        }
                    }
                    break;
                case MarkingMessageType.UpdateEvent:
                    if (montageLinesCache != null && lineGroupsCache != null) {
                        pageMarkersCache = eegService.EventService.GetEventsByInterval(PageBegin, PageLength);
                        LoadPageMarkers(montageLinesCache, pageMarkersCache, lineGroupsCache);
                    }
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Applies navigation state sent to this window. Unknown message types are ignored.
        /// </summary>
        private void OnNavigationMessage(NavigationMessage message) {
            switch (message.MessageType) {
                case NavigationMessageType.SetPageBegin:
                    PageBegin = message.PageBegin;
                    break;
                case NavigationMessageType.SetCursorAbsoluteOffset:
                    TimeCursorPosition = message.TimeCursorPosition;
                    break;
                case NavigationMessageType.SetVideoPosition:
                    VideoPosition = message.VideoPosition;
                    break;
                case NavigationMessageType.SetShowVideoCursor:
                    // SetShowVideoCursor and SetUpdateVideoCursor both set ShowVideoCursor, but
                    // from different message fields: ShowVideoPanel and IsVisibleVideoCursor.
                    ShowVideoCursor = message.ShowVideoPanel;
                    break;
                case NavigationMessageType.SetShowTimeCursor:
                    IsTimeCursorVisible = message.IsVisibleTimeCursor;
                    break;
                case NavigationMessageType.SetUpdateVideoCursor:
                    ShowVideoCursor = message.IsVisibleVideoCursor;
                    break;
                case NavigationMessageType.SetAutoScrollDisabled:
                    // A reviewed event is tried only when auto-scroll is turned back on.
                    // SetReviewedByEvent still returns early while the timebar reports
                    // auto-scrolling.
                    if (!message.IsAutoScrollDisabled)
                    {
                       SetReviewedByEvent();
                    }
                    break;
                case NavigationMessageType.SetVideoAtEvent:
                    // The event is found by ID among all events. An unknown ID changes nothing.
                    EventMarker evt = eegService.EventService.GetAllEvents().Find(m => m.ID == message.EventId);
                    if (evt != null)
                    {
                        // Centres the event on the page and keeps the page inside the recording.
                        // Example: with a 10 s page and an event 3 s after RecordingBegin, 3 − 5 =
                        // −2 s is coerced up to RecordingBegin.
                        var timeBegin = (evt.Begin - (PageLength.Divide(2))).CoerceValue(RecordingBegin, RecordingEnd - PageLength);
                        PageBegin = timeBegin;
                        // The video is moved to the event's Begin, not to the new page start.
                        Messenger.Default.Send(NavigationMessage.SetVideoPosition(windowId, evt.Begin), windowId);
                    }
                    break;
                default:
                    break;
            }
        }


        #endregion

        #region SrcMatrix

        /// <summary>
        /// Orders by MontageType using a comparer built from MontageListingType and returns a new
        /// list. OrderBy is stable, so montages of the same type keep their input order.
        /// </summary>
        private List<Montage> SortMontages(List<Montage> value) {
            return value.OrderBy(m => m.MontageType, new MontageComparer(MontageListingType)).ToList();
        }

        #endregion


        #region Montage

        /// <summary>
        /// Selection order: the montage with the given ID, then the first Raw, then the first
        /// Bipolar, then the first AverageApplied montage. A list holding only other types throws,
        /// just like an empty list.
        /// </summary>
        private void SetCurrentMontage(Guid currentMontageID) {
            Montage selectedMontage = Montages.FirstOrDefault(m => m.ID == currentMontageID);
            // try to get montage referenced or montage referenced mountable
            if (selectedMontage == null) {
                selectedMontage = Montages.FirstOrDefault(m => m.MontageType == MontageType.Raw);
            }
            // the next criterium is the bipolar montage type
            if (selectedMontage == null) {
                selectedMontage = Montages.FirstOrDefault(m => m.MontageType == MontageType.Bipolar);
            }

            // the next criterium is the average applyable montage type
            if (selectedMontage == null) {
                selectedMontage = Montages.FirstOrDefault(m => m.MontageType == MontageType.AverageApplied);
            }

            if (selectedMontage != null) {
                SelectedMontage = selectedMontage;
            } else {
                throw new InvalidOperationException("No montages were found. Program cannot continue.");
            }
        }


        /// <summary>
        /// Applies a montage to the view: it resets line selections, copies filter, gain, reference
        /// and base time settings, rebuilds the line and group caches, reloads the page and
        /// broadcasts the montage to this window. The finally block resets disableEvents even if a
        /// step throws.
        /// </summary>
        private void LoadMontage(Montage selectedMontage) {
            try {
                disableEvents = true;

                MeasureSelectedLines = new List<int>();
                MontageSelectedLines = new List<int>();

                IsMontageLocked = selectedMontage.IsLocked;

                // update high and low pass...
                SelectedHighPass = HighPassFilters.FirstOrDefault(f => f == selectedMontage.MasterHighPass);
                // These are lookups in the offered lists. A montage value that is not in its list
                // yields the default value instead of the montage's own.
                SelectedLowPass = LowPassFilters.FirstOrDefault(f => f == selectedMontage.MasterLowPass);
                IsActiveNotch = selectedMontage.IsNotchEnabled;
                SelectedGain = MasterGains.FirstOrDefault(v => v.Value == selectedMontage.MasterGain);

                // A reference type the viewer does not list triggers a one-second red warning and
                // falls back to ReferenceType.Unknown.
                if (MontageReferenceTypes.Contains(selectedMontage.ReferenceType)) {
                    SelectedMontageReference = selectedMontage.ReferenceType;
                } else {
                    SetInWindowMessage(resMgr.GetString("StrSrcReferenceNotManagedbyViewer"), Colors.Red, TimeSpan.FromSeconds(1), SystemSoundType.Warning);
                    SelectedMontageReference = ReferenceType.Unknown;
                }

                // The lines are taken from the montage fetched again from montageService, not from
                // the selectedMontage argument.
                var montage = montageService.GetMontage(selectedMontage.ID);
                montageLinesCache = montage.MontageLines;

                IsActiveZoom = false;
                // Zoom is offered only for montages with more than three lines, and any earlier
                // zoom is reset.
                CanZoom = montageLinesCache.Count > 3;
                ResetZoom();

                // One collapse flag per group name, all starting false, is shared with the group
                // builder on the next line.
                groupStatusCollapsedCache = new bool[montage.GroupNames.Count];

                lineGroupsCache = montageLinesCache.InitializeNormalOffsetGroups(montage.GroupNames, groupStatusCollapsedCache);

                LoadDerivations(montageLinesCache, lineGroupsCache);

                // A base time that is not among BaseTimes is replaced by the 1.5 cm/s entry, and
                // that choice is written back through ModifyBaseTime.
                if (BaseTimes.FirstOrDefault(b => b.Equals(selectedMontage.BaseTime)) == null) {
                    SelectedBaseTime = BaseTimes.FirstOrDefault(b => b.PageSpeedCmSec == 1.5m);
                    montageService.ModifyBaseTime(SelectedMontage.ID, SelectedBaseTime);
                } else {
                    SelectedBaseTime = BaseTimes.FirstOrDefault(b => b.Equals(selectedMontage.BaseTime));
                }

                // alway try to get the page data at montage change
                if (!SetPageLength(SelectedBaseTime, controlWidth)) {
                    // LoadPageData is called here only when SetPageLength returns false.
                    LoadPageData();
                }

                int montageLines = montageLinesCache.Count;
                // Lines marked not present are excluded from the EEG and polygraphic counts but
                // included in the total. Example: 21 lines, 19 of them EEG with one not present
                // and 2 polygraphic, give 21, 18 and 2.
                int eegs = montageLinesCache.Where(line => line.ChannelType == ChannelType.Eeg && !line.IsNotPresent).Count();
                int polys = montageLinesCache.Where(line => line.ChannelType == ChannelType.Polygraphic && !line.IsNotPresent).Count();


                MontageStats = string.Format("{0}: {1} - EEG: {2} - {3}: {4}", resMgr.GetString("WindowEegStrMontageLines"), montageLines, eegs, resMgr.GetString("WindowEegStrMontagePolygraphic"), polys);
                //extract the first group which is not collapsed and set the measure selection set only for this group

                MeasureSelectedLines = SetDefaultSelectionForAdvancedMeasureCursor(lineGroupsCache);

                // The three messages go to windowId only, so other review windows keep their own
                // montage.
                Messenger.Default.Send(new MontageMessage() { MessageType = MontageMessageType.SetMontageLines, MontageLines = montageLinesCache }, windowId);
                Messenger.Default.Send(new MontageMessage() { MessageType = MontageMessageType.SetMontageName, MontageName = selectedMontage.Name }, windowId);
                Messenger.Default.Send(new MontageMessage() { MessageType = MontageMessageType.SetSelectedMontageId, MontageID = selectedMontage.ID }, windowId);
                // refresh the reaction monitor with graph data if it is not already running
                ExecuteCommandGetReactionMonitorGraphData(-1);

                // set the new montage and also the current src matrix
                if (DataAverageViewModel != null) {
                    // The averaging view model receives the same line and group caches, and the
                    // current matrix if one is selected.
                    DataAverageViewModel.SetMontageData(selectedMontage.ID, montageLinesCache, lineGroupsCache);
                    if (SelectedSrcMatrix != null) {
                        DataAverageViewModel.SetMatrix(SelectedSrcMatrix.ID);
                    }

                }
            } finally {
                disableEvents = false;
            }
        }


        #endregion
      
        /// <summary>
        /// Wraps the lines and groups in a PageData object. With either input null, the previous
        /// Derivations is left in place.
        /// </summary>
        private void LoadDerivations(List<MontageLine> montageLines, List<LineGroup> lineGroups) {
            if (montageLines == null || lineGroups == null) {
                return;
            }

            Derivations = new PageData<MontageLine> {
                DataObjects = montageLines,
                Groups = lineGroups
            };
        }

        /// <summary>
        /// Returns a one-element list with the index of the first present line in the first
        /// expanded group. It returns null when the advanced measure cursor is off, when there are
        /// no groups, when all groups are collapsed or when that group has no present line, so
        /// MeasureSelectedLines can end up null.
        /// </summary>
        private List<Int32> SetDefaultSelectionForAdvancedMeasureCursor(List<LineGroup> lineGroupsCache) {
            if (!IsActiveMeasureCursorAdvanced || lineGroupsCache == null) {
                return null;
            }
            
            if (lineGroupsCache.FirstOrDefault(g => !g.IsCollapsed) is not LineGroup firstGroup) {
                return null;
            }
            
            if (firstGroup.LineProperties.FirstOrDefault(l => l.IsPresent) is not LineProperty firstPresent) {
                return null;
            }

            return new List<Int32>() { firstPresent.Index };
        }
       
        /// <summary>
        /// Reloads traces and markers for the current page. The order matters because trace lines
        /// are built from the freshly loaded data cache. Exceptions are logged rather than passed
        /// on, so a failed load leaves whatever was drawn before.
        /// </summary>
        private void LoadPageData() {
            // only load page data if montage and page length had been configured
            if (SelectedMontage == null || PageLength <= TimeSpan.Zero || controlWidth == 0) {
                return;
            }
            var stopWatch = System.Diagnostics.Stopwatch.StartNew();
            try {
                LoadPageLineDataCache(); 
                LoadTraceLines(montageLinesCache, pageLineDataCache, lineGroupsCache);
                pageMarkersCache = eegService.EventService.GetEventsByInterval(PageBegin, PageLength);
                LoadPageMarkers(montageLinesCache, pageMarkersCache, lineGroupsCache);
                if (IsActiveReactionMonitor) {
                    ExecuteReactionAnalysis();
                }
            } catch (Exception ex) {
                log.ErrorFormat("EegDocumentViewModel.LoadPageData failed: {0}", ex.ToString());
            }
        }

        private void LoadPageLineDataCache() {
            if (SelectedMontage is null || SelectedSrcMatrix is null) {
                return;
            }
            // One extra sample period is requested so that the page's closing sample is included.
            // Example: at 256 Hz this adds 1/256 s, about 3.9 ms. The previous cache is passed
            // back in to the service.
            pageLineDataCache = traceDataService.GetFilteredMountedData(SelectedMontage.ID, SelectedSrcMatrix.ID, PageBegin, PageLength + TimeSpan.FromSeconds(1d / SamplingFrequency), pageLineDataCache);
        }
     
        /// <summary>
        /// Reads notch frequency and monitor calibration. SaveUserPreferences returns early while
        /// isLoadingSettings is true, and the finally block clears the flag even if a read throws.
        /// </summary>
        private void LoadSystemPreferences() {
            try {
                isLoadingSettings = true;

                //View Setup Parameters
                OptionsSystemSettings arrhythmiaDetectionSettings = IocServiceContainer.GetService<ISettingsService>().GetSetting<OptionsSystemSettings>();

                NotchFilterFrequency = arrhythmiaDetectionSettings.NotchFilterFrequency;

                // Unlike the notch setting above, calibration is read through the settingsService
                // field.
                MonitorCalibrationSettings settings = settingsService.GetSetting<MonitorCalibrationSettings>();
                MonitorCalibrationSizeInInches = settings.SizeInInches;
                MonitorCalibrationPixelPerCmX = settings.PixelPerCmX;
                MonitorCalibrationPixelPerCmY = settings.PixelPerCmY;

            } catch (Exception ex) {
                log.ErrorFormat("EegDocumentViewModel.LoadSystemPreferences failed: {0}", ex.ToString());
            } finally {
                isLoadingSettings = false;
            }
        }
        /// <summary>
        /// Copies the stored EEG display settings and user names into properties. isLoadingSettings
        /// is held true so that SaveUserPreferences does nothing during the copy.
        /// </summary>
        private void LoadUserPreferences() {
            try {
                isLoadingSettings = true;
                //View Setup Parameters
                EegSettings eegSettings = settingsService.GetSetting<EegSettings>();

                ColorBackground = eegSettings.ColorBackground;
                ShowGrid = eegSettings.ShowGrid;
                ShowSubGrid = eegSettings.ShowSubGrid;
                ColorGrid = eegSettings.ColorGrid;
                ColorLabels = eegSettings.ColorLabels;
                DerivationFont = eegSettings.DerivationFont;
                DerivationFontSize = eegSettings.DerivationFontSize;
                ShowTimeCursor = eegSettings.ShowTimeCursor;
                ColorCursor = eegSettings.ColorCursor;
                ColorCursorVideo = eegSettings.ColorCursorVideo;
                TimebarOverviewInterval = eegSettings.TimebarOverviewInterval;
                MontageListingType = eegSettings.MontageListingType;                

                UseWpfRenderEngine = true;
                // UseWpfRenderEngine is assigned true first, so a stored false is always applied
                // as a change from true.
                UseWpfRenderEngine = eegSettings.UseWpfRenderEngine;
                AutoInsertReviewedByEvent = eegSettings.AutoInsertReadEvent;

           

                // The user names are read from UserManagerService and are not part of EegSettings.
                UserManagerService userManager = IocServiceContainer.GetService<UserManagerService>();
                Username = userManager.Username;
                UserFirstname = userManager.Firstname;
                UserLastname = userManager.Lastname;


            } catch (Exception ex) {
                log.ErrorFormat("EegDocumentViewModel.LoadPreferences failed: {0}", ex.ToString());
            } finally {
                isLoadingSettings = false;
            }
        }

        /// <summary>
        /// Writes the current display settings back as one EegSettings object. Nothing is written
        /// while settings are loading, and a failed write is only logged.
        /// </summary>
        private void SaveUserPreferences() {
            if (isLoadingSettings) {
                return;
            }
            EegSettings settings = new EegSettings {
                ColorBackground = ColorBackground, ColorGrid = ColorGrid, ColorLabels = ColorLabels, ColorCursor = ColorCursor,
                ColorCursorVideo = ColorCursorVideo, ShowGrid = ShowGrid, ShowSubGrid = ShowSubGrid, ShowTimeCursor = ShowTimeCursor,
                TimebarOverviewInterval = TimebarOverviewInterval, MontageListingType = MontageListingType,
                UseWpfRenderEngine = UseWpfRenderEngine, DerivationFont = DerivationFont, DerivationFontSize = DerivationFontSize,
                AutoInsertReadEvent = AutoInsertReviewedByEvent
            };

            // Saving preferences with auto-insert on can also add a reviewed marker for the
            // current page.
            if (AutoInsertReviewedByEvent) {
                SetReviewedByEvent();
            }

            try {
                settingsService.SetSetting(settings);
            } catch (Exception ex) {
                log.ErrorFormat("EegDocumentViewModel.SavePreferences failed: {0}", ex.ToString());
            }
        }

        /// <summary>
        /// Takes the number of amplitude map cursors from the stored map settings. There is no
        /// try/catch here, so a failing read reaches the caller.
        /// </summary>
        private void LoadMapSettings() {
            var amplitudeSettings = settingsService.GetSetting<MapAmplitudeSettings>();

            NumberOfAmplitudeMapCursors = amplitudeSettings.NumberOfAmplitudeMaps;
        }
    }
}
