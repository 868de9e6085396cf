/*
 * Holds the paging, cursor, marker and measurement state of one recording view, and turns changes
 * to bound properties into service calls and messenger broadcasts on this window's windowId.
 * Setting PageBegin or PageLength updates the session, reloads the page data or the as-recorded
 * montage, and realigns the video cursor. VideoPosition can in turn move the page when the cursor
 * leaves the visible window. The shared disableEvents flag stops these setters from re-triggering
 * each other while one of them writes the other. Marker commands read and write through the event
 * service, then send a Marks message on serviceId. Cursor and line-selection changes feed
 * MeasureCurrentData, which checks that both cursors lie inside the page before it measures.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Linq.Expressions;
using System.Resources;
using System.Text;
using System.Windows;
using System.Windows.Media;
using DevExpress.Mvvm;
using DevExpress.Xpf.Docking;
using Zendeza.Controls.Core.Messages;
using Zendeza.Controls.Core.Objects;
using Zendeza.Controls.Core.Types;
using Zendeza.Controls.Core.ViewModel;
using Zendeza.Controls.Core.ViewModelContracts;
using Zendeza.Controls.EventManagement.ViewModel;
using Zendeza.Controls.Hfo.ViewModel;
using Zendeza.Controls.Measure.Messages;
using Zendeza.Controls.Reporting;
using Zendeza.Controls.Shortcuts.Messages;
using Zendeza.Domain.Entities;
using Zendeza.EegReviewX.Services;
using Zendeza.EegReviewX.Services.Services;
using Zendeza.Framework.Utility;
using Zendeza.Services.Dto;
using Zendeza.Services.Eeg.ComplexType;
using Zendeza.Services.Settings;

namespace Zendeza.EegReviewX.ViewModel
{
    internal sealed partial class EegDocumentViewModel : ViewModelBase, IMVVMDockingProperties, IDockedPanel, IFinalizeMessenger, ISupportParentViewModel, IBackgroundProcessContainer
    {
        #region BindableProperty

        /// <summary>
        /// Start of the visible page. SetProperty runs the callback below only when the value
        /// actually changes, so setting the same time again reloads nothing and sends nothing.
        /// </summary>
        public DateTime PageBegin
        {
            get => GetProperty(() => PageBegin);
            set
            {
                // The session position and the reviewed-by event are updated before any data is
                // loaded, so they already hold the new page start when the traces refresh.
                SetProperty(() => PageBegin, value, () =>
                {
                    eegService.UpdateSession(Username, value, PageLength, UserFirstname, UserLastname);
                    SetReviewedByEvent();

                    // With AsRecorded on, the montage in use at the new page start may differ, so
                    // LoadAsRecordedMontage either switches the montage or loads the page itself;
                    // without it the page data is loaded directly.
                    if (AsRecorded)
                    {
                        LoadAsRecordedMontage();
                    }
                    else
                    {
                        LoadPageData();
                    }

                    // This block is skipped when VideoPosition's setter moved the page, because
                    // that setter holds disableEvents; then no SetPageBegin message is sent and
                    // the video cursor is not written back.
                    if (!disableEvents)
                    {
                        Messenger.Default.Send(NavigationMessage.SetPageBegin(windowId, value), windowId);

                        // The flag is raised around the write so that VideoPosition's setter only
                        // broadcasts the position and does not treat it as a page change. Example:
                        // a page moved to 10:00:10 with a 3 s offset puts the video cursor at
                        // 10:00:13.
                        disableEvents = true;
                        VideoPosition = value + relativeVideoPosition;
                        disableEvents = false;
                    }

                    // Exact equality is tested against the first page start and the last one,
                    // RecordingEnd - PageLength, the same bounds VideoPosition passes to
                    // CoerceValue. Either match shows a one-second blue notice with an asterisk
                    // sound.
                    if (value == RecordingBegin)
                    {
                        SetInWindowMessage(resMgr.GetString("StrTraceBegin"),
                            Colors.Blue,
                            TimeSpan.FromSeconds(1),
                            SystemSoundType.Asterisk);
					}
                    else if (value == RecordingEnd - PageLength)
                    {
                        SetInWindowMessage(resMgr.GetString("StrTraceEnd"), 
                            Colors.Blue,
                            TimeSpan.FromSeconds(1),
                            SystemSoundType.Asterisk);
                    }
                });
            }
        }

        /// <summary>
        /// Takes the last montage in the returned order whose StartingTime is at or before
        /// PageBegin. Last throws when no as-recorded montage starts by PageBegin, so at least one
        /// must.
        /// </summary>
        private void  LoadAsRecordedMontage()
        {
            var asRecordeds = montageService.GetAsRecordedMontages();

            var currentAsRecorded = asRecordeds.Last(m => m.StartingTime <= PageBegin);

            // A different montage is selected by its ID from Montages. When the matching montage
            // is already selected, the page data is loaded here, so a page move within one montage
            // period still refreshes the traces.
            if (currentAsRecorded != null && currentAsRecorded.ID != SelectedMontage.ID)
            {
                SelectedMontage = Montages.FirstOrDefault(m => m.ID == currentAsRecorded.ID);
            }
            else
            {
                LoadPageData();
            }
        }

        /// <summary>
        /// Width of the visible page. The setter reloads the data, broadcasts the new length, then
        /// keeps the video cursor's offset inside the new window.
        /// </summary>
        public TimeSpan PageLength
        {
            get => GetProperty(() => PageLength);
            set => SetProperty(() => PageLength, value, () =>
            {
                eegService.UpdateSession(Username, PageBegin, value, UserFirstname, UserLastname);
                SetReviewedByEvent();
                LoadPageData();
                Messenger.Default.Send(NavigationMessage.SetPageLength(windowId, value), windowId);

                // An offset that no longer fits is recentred. Example: shrinking to 10 s with a 12
                // s offset sets the offset to 5 s and, if the video cursor is shown, VideoPosition
                // to PageBegin + 5 s. That position lies inside the page, so its setter does not
                // move the page.
                if (relativeVideoPosition >= PageLength)
                {
                    relativeVideoPosition = PageLength.Divide(2);
                    if (ShowVideoCursor)
                    {
                        VideoPosition = PageBegin + relativeVideoPosition;
                    }
                }
                else
                {
                    // When the old offset still fits, it is recomputed from the current
                    // VideoPosition instead.
                    relativeVideoPosition = VideoPosition - PageBegin;
                }
            });
        }

        /// <summary>
        /// Turning it on stores the current montage so that turning it off can return to it by ID.
        /// It also switches at once to the montage in use at PageBegin.
        /// </summary>
        public bool AsRecorded
        {
            get => GetProperty(() => AsRecorded);
            set => SetProperty(() => AsRecorded, value, () =>
            {
                if (value)
                {
                    lastMontageNotAsRecorded = SelectedMontage;
                    LoadAsRecordedMontage();
                }
                else
                {
                    // List.Find returns null when no montage with the stored ID remains in
                    // Montages.
                    SelectedMontage =
                        Montages.Find(m => m.ID == lastMontageNotAsRecorded.ID);
                }
            });
        }

        public int SamplingFrequency
        {
            get => GetProperty(() => SamplingFrequency);
            private set => SetProperty(() => SamplingFrequency, value);
        }

        public bool IsActiveRuler
        {
            get => GetProperty(() => IsActiveRuler);
            set => SetProperty(() => IsActiveRuler, value);
        }

        public bool IsActiveMeasureCursor
        {
            get => GetProperty(() => IsActiveMeasureCursor);
            set => SetProperty(() => IsActiveMeasureCursor, value);
        }

        public bool IsActiveCursorEpoch
        {
            get => GetProperty(() => IsActiveCursorEpoch);
            set => SetProperty(() => IsActiveCursorEpoch, value, () =>
            {
                // The epoch cursor and the advanced cursor both drive IsActiveMeasureCursor, which
                // stays true while either of them is on.
                IsActiveMeasureCursor = value || IsActiveMeasureCursorAdvanced;
            });
        }

        public bool IsActiveMeasureCursorAdvanced
        {
            get => GetProperty(() => IsActiveMeasureCursorAdvanced);
            set => SetProperty(() => IsActiveMeasureCursorAdvanced, value, () =>
            {
                // Each toggle resets the selected lines to a default built from lineGroupsCache.
                // That assignment reruns MeasureCurrentData, and the current cursor data is then
                // pushed to the measure tool.
                IsActiveMeasureCursor = value || IsActiveCursorEpoch;
                MeasureSelectedLines = SetDefaultSelectionForAdvancedMeasureCursor(lineGroupsCache);
                SendDataToMeasureToolViewModel();
            });
        }

        public bool IsTimeCursorVisible
        {
            get => GetProperty(() => IsTimeCursorVisible);
            set => SetProperty(() => IsTimeCursorVisible, value, () =>
            {
                // The windowId token limits the message to listeners registered for this window.
                Messenger.Default.Send(NavigationMessage.SetTimeCursorVisibility(windowId, value), windowId);
            });
        }

        public DateTime TimeCursorPosition
        {
            get => GetProperty(() => TimeCursorPosition);
            set => SetProperty(() => TimeCursorPosition, value, () =>
            {
                Messenger.Default.Send(NavigationMessage.SetTimeCursorPosition(windowId, value), windowId);
            });
        }

        public bool ShowVideoCursor
        {
            get => GetProperty(() => ShowVideoCursor);
            set => SetProperty(() => ShowVideoCursor, value);
        }

        /// <summary>
        /// Lazily created once and reused. It only broadcasts the requested position and leaves
        /// VideoPosition itself unchanged.
        /// </summary>
        public DelegateCommand<DateTime> CommandChangeVideoCursorPosition
        {
            get
            {
                if (commandChangeVideoCursorPosition == null)
                {
                    commandChangeVideoCursorPosition = new DelegateCommand<DateTime>((value) =>
                    {
                        var dummy = value;
                        Messenger.Default.Send(NavigationMessage.SetVideoPositionFromCommand(windowId, dummy), windowId);
                    });
                }
                return commandChangeVideoCursorPosition;
            }
        }

        public DateTime VideoPosition
        {
            get => GetProperty(() => VideoPosition);
            set => SetProperty(() => VideoPosition, value, () =>
            {
                // The position message is sent on every change, including when PageBegin or
                // PageLength writes this value. The page-follow logic below runs only while no
                // other setter holds disableEvents.
                Messenger.Default.Send(NavigationMessage.SetVideoPosition(windowId, value), windowId);

                if (!disableEvents)
                {
                    try
                    {
                        disableEvents = true;

                        // A position outside PageBegin to PageBegin + PageLength moves the page to
                        // start at that position, held within RecordingBegin and RecordingEnd -
                        // PageLength. Example: page 10:00:00 of 10 s and position 10:00:25 give
                        // PageBegin 10:00:25, unless that would run past the last page start.
                        if (value < PageBegin || value > PageBegin + PageLength)
                        {
                            var newPageBegin = value.CoerceValue(RecordingBegin, RecordingEnd - PageLength);
                            // Because disableEvents is set, PageBegin's setter loads the data but
                            // neither sends SetPageBegin nor writes VideoPosition back.
                            // SetPageBeginByVideoPosition is sent below instead.
                            PageBegin = newPageBegin;
                            relativeVideoPosition = TimeSpan.Zero;
                            Messenger.Default.Send(NavigationMessage.SetPageBeginByVideoPosition(windowId, newPageBegin), windowId);
                        }
                        else
                        {
                            // Inside the page, only the offset is stored. PageBegin and PageLength
                            // reuse it to place the cursor on later pages.
                            relativeVideoPosition = value - PageBegin;
                        }
                    }
                    finally
                    {
                        // The finally block clears the flag even if loading the new page throws,
                        // so later property changes are not left silently suppressed.
                        disableEvents = false;
                    }
                }
            });
        }

        public TimeSpan VideoCursorDuration
        {
            get => GetProperty(() => VideoCursorDuration);
            set => SetProperty(() => VideoCursorDuration, value);
        }

        public PageData<LineData> Traces
        {
            get => GetProperty(() => Traces);
            private set => SetProperty(() => Traces, value);
        }

        /// <summary>
        /// The tuple carries the event definition ID, begin, end, text and channel position; a
        /// position of -1 ties the marker to no channel.
        /// </summary>
        public DelegateCommand<Tuple<Guid, DateTime, DateTime, string, int>> CommandMarkerInsert
        {
            get
            {
                if (commandMarkerInsert == null)
                {
                    commandMarkerInsert = new DelegateCommand< Tuple <Guid, DateTime, DateTime, string, int>> ((eventParams) =>
                    {
                        var dummyId = eventParams.Item1; // Do not use the parameter directly within the lambda, since the value could be invalidated when the lambda is solved.
                        var dummyBegin = eventParams.Item2; // Do not use the parameter directly within the lambda, since the value could be invalidated when the lambda is solved.
                        var dummyEnd = eventParams.Item3; // Do not use the parameter directly within the lambda, since the value could be invalidated when the lambda is solved.
                        var dummyText = eventParams.Item4; // Do not use the parameter directly within the lambda, since the value could be invalidated when the lambda is solved.
                        var dummySelectedChannelPosition = eventParams.Item5; // Do not use the parameter directly within the lambda, since the value could be invalidated when the lambda is solved.

                        // A channel position indexes montageLinesCache to copy that line's
                        // electrode pair, so it must be a valid index or -1. With -1 the pair is
                        // stored as (-1, -1).
                        var markerToInsert = new EventMarker
                        {
                            Begin = dummyBegin,
                            End = dummyEnd,
                            Text = dummyText,
                            EventDefinition = eegService.EventService.GetEventDefinition(dummyId.ToString()),
                            InvNotInvElectrodeIDs = dummySelectedChannelPosition != -1
                                                        ? montageLinesCache[dummySelectedChannelPosition].InvNotInvElectrodeIDs
                                                        : new Tuple<long, long>(-1, -1)
                        };

                        // Merging runs before AddEvent, so overlapping interval markers are
                        // combined first. The marker is passed by ref, so the method may replace
                        // the instance that gets stored.
                        MergeOverlappedIntervalEvents(ref markerToInsert, dummySelectedChannelPosition);

                        eegService.EventService.AddEvent(markerToInsert);

                        // Sent on serviceId rather than windowId, so listeners on that token
                        // reload their markers after the change.
                        Messenger.Default.Send(MarkingMessageType.Marks, serviceId);
                    });
                }
                return commandMarkerInsert;
            }
        }

        public DelegateCommand<Guid> CommandMarkerDelete
        {
            get
            {
                if (commandMarkerDelete == null)
                {
                    // The event is found by ID among all events. An unknown ID deletes nothing and
                    // sends no Marks message.
                    commandMarkerDelete = new DelegateCommand<Guid>((id) =>
                    {
                        var eventToDelete = eegService.EventService.GetAllEvents().Find(evt => evt.ID == id);
                        if (eventToDelete != null)
                        {
                            eegService.EventService.DeleteEvent(eventToDelete);
                            Messenger.Default.Send(MarkingMessageType.Marks, serviceId);
                        }
                    });
                }
                return commandMarkerDelete;
            }
        }

        public DelegateCommand<Tuple<Guid, DateTime, DateTime, string, int>> CommandMarkerUpdate
        {
            get
            {
                if (commandMarkerUpdate == null)
                {
                    commandMarkerUpdate = new DelegateCommand<Tuple<Guid, DateTime, DateTime, string, int>>((eventParams) =>
                    {
                        var eventId = eventParams.Item1; // Do not use the parameter directly within the lambda, since the value could be invalidated when the lambda is solved.
                        var dummyBegin = eventParams.Item2; // Do not use the parameter directly within the lambda, since the value could be invalidated when the lambda is solved.
                        var dummyEnd = eventParams.Item3; // Do not use the parameter directly within the lambda, since the value could be invalidated when the lambda is solved.
                        var dummyText = eventParams.Item4; // Do not use the parameter directly within the lambda, since the value could be invalidated when the lambda is solved.
                        var dummySelectedChannelPosition = eventParams.Item5; // Do not use the parameter directly within the lambda, since the value could be invalidated when the lambda is solved.

                        // The edited copy is built from the stored marker before the null check.
                        // Begin, end and text are replaced, overlaps are merged, and UpdateEvent
                        // receives both the new and the stored version.
                        var markerInDb = eegService.EventService.GetAllEvents().FirstOrDefault(e => e.ID == eventId);
                        var newIntervalEvent = new EventMarker(markerInDb);
                        if (markerInDb != null)
                        {
                            newIntervalEvent.Begin = dummyBegin;
                            newIntervalEvent.End = dummyEnd;
                            newIntervalEvent.Text = dummyText;

                            MergeOverlappedIntervalEvents(ref newIntervalEvent, dummySelectedChannelPosition);

                            eegService.EventService.UpdateEvent(newIntervalEvent, markerInDb);
                        }
                        // This message is sent even when no stored marker matched the ID.
                        Messenger.Default.Send(MarkingMessageType.Marks, serviceId);
                    });
                }
                return commandMarkerUpdate;
            }
        }

        public DelegateCommand<Guid> CommandMarkerInfo
        {
            get
            {
                if (commandMarkerInfo == null)
                {
                    commandMarkerInfo = new DelegateCommand<Guid>((id) =>
                    {
                        // Found by ID among all events. A match opens a modal OK dialog built from
                        // the marker, and an unknown ID shows nothing.
                        var eventToGetInfo = eegService.EventService.GetAllEvents().Find(evt => evt.ID == id);
                        if (eventToGetInfo != null)
                        {
                            dialogService.ShowDialog(MessageButton.OK,
                                resMgr.GetString("WindowMarkerInfoCaption"),
                                new MarkerInfoDialogModel(eventToGetInfo));
                        }
                    });
                }
                return commandMarkerInfo;
            }
        }

        public ObservableCollection<BarCheckItemViewModel> GeneralInsertionEvents { get; set; }
        public ObservableCollection<BarCheckItemViewModel> ObservationInsertionEvents { get; set; }
        public ObservableCollection<BarCheckItemViewModel> HfoInsertionEvents { get; set; }
        public ObservableCollection<BarCheckItemViewModel> HfoVisibilityEvents { get; set; }
        public ObservableCollection<BarCheckItemViewModel> SleepRespirationInsertionEvents { get; set; }
        public ObservableCollection<BarCheckItemViewModel> SleepScoringInsertionEvents { get; set; }
        public ObservableCollection<GalleryItemGroupViewModel> EventGalleryGroups { get; set; }
        public ObservableCollection<BarCheckItemViewModel> RapidInsertionEvents { get; set; }

        /// <summary>
        /// One list of definitions feeds both the gallery groups and the rapid-insertion items, so
        /// setting it rebuilds both.
        /// </summary>
        public List<EventMarkerDefinition> EventMarkerDefinitions
        {
            get => GetProperty(() => EventMarkerDefinitions);
            set => SetProperty(() => EventMarkerDefinitions, value, () =>
            {
                InitializeGalleryEvents(value);
                InitializeRapidInsertionEvents(value);

            });
        }

        public bool IsLockedEventEditing
        {
            get => GetProperty(() => IsLockedEventEditing);
            set => SetProperty(() => IsLockedEventEditing, value, () =>
                                                                {
                // Locking disables the HFO ribbon whatever IsHfoEnabled says. Unlocking enables it
                // only if IsHfoEnabled is already true when the lock changes.
                IsHfoRibbonEnabled = !value && IsHfoEnabled;

                if (value)
                {
                    // Clearing the insertion marker also unchecks the active insertion button
                    // through InsertionMarker's setter.
                    InsertionMarker = null;
                }
            });
        }

        public bool IsEnabledEditing
        {
            get => GetProperty(() => IsEnabledEditing);
            set => SetProperty(() => IsEnabledEditing, value);
        }

        public bool IsHfoEnabled
        {
            get => GetProperty(() => IsHfoEnabled);
            set => SetProperty(() => IsHfoEnabled, value);
        }

        public bool IsAnalyserEnabled
        {
            get => GetProperty(() => IsAnalyserEnabled);
            set => SetProperty(() => IsAnalyserEnabled, value);
        }

        public bool IsLanrelorEnabled
        {
            get => GetProperty(() => IsLanrelorEnabled);
            set => SetProperty(() => IsLanrelorEnabled, value);
        }

        public bool IsExternalCalculationEnabled
        {
            get => GetProperty(() => IsExternalCalculationEnabled);
            set => SetProperty(() => IsExternalCalculationEnabled, value);
        }

        public bool IsMapEnabled
        {
            get => GetProperty(() => IsMapEnabled);
            set => SetProperty(() => IsMapEnabled, value);
        }

        public bool IsDataAverageEnabled
        {
            get => GetProperty(() => IsDataAverageEnabled);
            set => SetProperty(() => IsDataAverageEnabled, value);
        }
        
        public bool IsMemoExpanded
        {
            get => GetProperty(() => IsMemoExpanded);
            set => SetProperty(() => IsMemoExpanded, value, () =>
            {
                // Each change of the memo state is passed straight to settingsService.
                settingsService.SetMemoState(value);
            });
        }

        public bool IsHfoRibbonEnabled
        {
            get => GetProperty(() => IsHfoRibbonEnabled);
            set => SetProperty(() => IsHfoRibbonEnabled, value);
        }
    
        public Marker InsertionMarker
        {
            get => GetProperty(() => InsertionMarker);
            set => SetProperty(() => InsertionMarker, value, () =>
            {
                // Only a null value has an effect here; assigning a marker leaves the insertion
                // buttons as they are.
                HandleEventContinuousInsertionStatus();
            });
        }

        private void HandleEventContinuousInsertionStatus()
        {
            if (InsertionMarker == null)
            {
                // Whatever button the lookup returns for Guid.Empty is unchecked; when none is
                // returned, nothing changes.
                var currentInsertionButton = FindPreviousSelectedInsertionButton(Guid.Empty);
                if (currentInsertionButton != null)
                {
                    currentInsertionButton.IsChecked = false;
                }
            }
        }

        public PageData<Marker> PageMarkers
        {
            get => GetProperty(() => PageMarkers);
            private set => SetProperty(() => PageMarkers, value);
        }

        public EventMarker SelectedMarker
        {
            get => GetProperty(() => SelectedMarker);
            set => SetProperty(() => SelectedMarker, value);
        }

        public int PageSamples
        {
            get => GetProperty(() => PageSamples);
            private set => SetProperty(() => PageSamples, value);
        }

        public PageData<MeasureInfo> Measures
        {
            get => GetProperty(() => Measures);
            private set => SetProperty(() => Measures, value);
        }

        public DateTime LeftCursorPosition
        {
            get => GetProperty(() => LeftCursorPosition);
            // Each cursor move reruns the measurement, subject to the range checks in
            // MeasureCurrentData.
            set => SetProperty(() => LeftCursorPosition, value, () => { MeasureCurrentData(); });
        }

        public DateTime RightCursorPosition
        {
            get => GetProperty(() => RightCursorPosition);
            set => SetProperty(() => RightCursorPosition, value, () => { MeasureCurrentData(); });
        }

        public List<int> MeasureSelectedLines
        {
            get => GetProperty(() => MeasureSelectedLines);
            // Replacing the selection reruns the measurement; changing the existing list in place
            // does not fire this setter.
            set => SetProperty(() => MeasureSelectedLines, value, () => { MeasureCurrentData(); });
        }

        private void MeasureCurrentData()
        {
            // Nothing is measured while disableEvents is held, that is during a page move driven
            // by PageBegin or VideoPosition.
            if (disableEvents)
            {
                return;
            }

            if (pageLineDataCache == null || pageLineDataCache.Count == 0)
            {
                return;
            }

            // Both cursors must lie inside the page, with left strictly before right. Example:
            // page 10:00:00 of 10 s; cursors at 10:00:02 and 10:00:04 pass, equal cursors or a
            // right cursor at 10:00:11 return early.
            if (LeftCursorPosition < PageBegin)
            {
                return;
            }

            if (LeftCursorPosition >= RightCursorPosition)
            {
                return;
            }

            if (RightCursorPosition <= LeftCursorPosition)
            {
                return;
            }

            if (RightCursorPosition > PageBegin + PageLength)
            {
                return;
            }

            // The epoch cursor takes priority and only computes peak-to-peak. Advanced mode also
            // sends samples to the measure tool, and with neither on nothing is computed.
            if (IsActiveCursorEpoch)
            {
                CalculatePeakToPeak();
            }
            else if (IsActiveMeasureCursorAdvanced)
            {
                CalculatePeakToPeak();
                SendDataToMeasureToolViewModel();
            }
        }

        private void SendDataToMeasureToolViewModel()
        {
            // A null selection sends nothing. An empty one still sends a message with times and no
            // lines.
            if (MeasureSelectedLines == null)
            {
                return;
            }

            var message = new MessageAdvancedCursorProperties
            {
                PageBegin = PageBegin,
                LeftCursor = LeftCursorPosition,
                RightCursor = RightCursorPosition,
                SelectedLines = new List<LineData>()
            };

            // Each selected position indexes montageLinesCache and pageLineDataCache together.
            // Positions outside the cache and lines flagged IsNotPresent are left out.
            foreach (var selectedPosition in MeasureSelectedLines)
            {
                if (selectedPosition.BetweenClose(0, montageLinesCache.Count - 1) && !montageLinesCache[selectedPosition].IsNotPresent)
                {
                    var samplingFrequency = montageLinesCache[selectedPosition].SamplingFrequency;
                    // Each line uses its own sampling frequency, so the same cursors can map to
                    // different sample indexes per channel. Example: if ToSamples gives 256 and
                    // 384, the range runs from 256 up to 385, 129 samples including the right
                    // cursor's sample.
                    var leftCursorPositionSample = (int)((LeftCursorPosition - PageBegin).ToSamples(samplingFrequency));
                    var rightCursorPositionSample = (int)((RightCursorPosition - PageBegin).ToSamples(samplingFrequency)) + 1;
                    var nSamplesBetweenCursors = rightCursorPositionSample - leftCursorPositionSample;

                    // A channel needs at least two samples between the cursors to be included.
                    // Take returns fewer samples if the cached page ends earlier.
                    if (nSamplesBetweenCursors >= 2)
                    {
                        var cursorDatainChannel = pageLineDataCache[selectedPosition].Skip(leftCursorPositionSample).Take(nSamplesBetweenCursors).ToArray();
                        message.SelectedLines.Add(new LineData(montageLinesCache[selectedPosition], cursorDatainChannel));
                    }
                }
            }

            Messenger.Default.Send
            (
                message,
                windowId
            );
        }
        #endregion
    }
}
