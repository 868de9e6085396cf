/*
 * Builds what the review page draws from the cached montage lines, samples and events: trace rows,
 * marker overlays and the zoom window, which shows a sliding subset of lines. It also handles
 * choosing an insertion marker, merging overlapping interval and read events, and printing.
 * ChangeOffsets is the hub. It rebuilds lineGroupsCache as either zoom offset groups or normal
 * montage groups, then reloads derivations, traces and markers in that order, so all three use the
 * same groups. The zoom property setters call ChangeOffsets, and inResettingZoom blocks those
 * calls while ResetZoom writes several zoom values in a row.
 */
#region

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Numerics;
using System.Resources;
using System.Windows.Media;
using System.Windows.Threading;
using DevExpress.Mvvm;
using DevExpress.Xpf.Docking;
using DevExpress.Xpf.Grid;
using DevExpress.Xpf.Ribbon;
using Zendeza.ArchiveHelper;
using Zendeza.Controls.Core.Helpers;
using Zendeza.Controls.Core.Objects;
using Zendeza.Controls.Core.Types;
using Zendeza.Controls.Core.ViewModel;
using Zendeza.Controls.Core.ViewModelContracts;
using Zendeza.Controls.ErpManager;
using Zendeza.Controls.EventManagement.ViewModel;
using Zendeza.Domain.Core.Entities;
using Zendeza.Domain.Entities;
using Zendeza.Domain.ExtensionMethods;
using Zendeza.Domain.Types;
using Zendeza.EegReviewX.Resources;
using Zendeza.EegReviewX.Services;
using Zendeza.EegReviewX.Services.Services;
using Zendeza.Framework.Filtering;
using Zendeza.Infrastructure.EegCommon.Events;
using Zendeza.Services.Common;
using Zendeza.Services.Eeg.ComplexType;
using Zendeza.Services.Print;
using Zendeza.Services.Settings;
using Zendeza.Services.Settings.Objects;
using Zendeza.Services.Settings.Types;
using EventMarker = Zendeza.Domain.Entities.EventMarker;
using Zendeza.Controls.MontageManagement.ViewModel;

#endregion

namespace Zendeza.EegReviewX.ViewModel;

internal sealed partial class EegDocumentViewModel : ViewModelBase, IMVVMDockingProperties, IDockedPanel, IFinalizeMessenger, ISupportParentViewModel,
                                                     IBackgroundProcessContainer
{
    #region Properties

    /// <summary>
    /// Pairs each montage line with its page samples by index into LineData and publishes them as
    /// Traces with the given groups. It does nothing if any input is null. Because of the index
    /// pairing, pageLineData must have at least as many entries as montageLines.
    /// </summary>
    private void LoadTraceLines(List<MontageLine> montageLines, List<double[]> pageLineData, List<LineGroup> lineGroups)
    {
        if(montageLines == null || pageLineData == null || lineGroups == null)
            return;

        List<LineData> lineDataList = new List<LineData>(pageLineData.Count);
        // PageSamples becomes the longest sample array, e.g. arrays of 500, 1000 and 250 samples
        // give 1000; null arrays are still paired with their line but skipped when measuring.
        int longestDataCount = 0;
        for(int i = 0; i < montageLines.Count; i++)
        {
            lineDataList.Add(new LineData(montageLines[i], pageLineData[i]));
            if(pageLineData[i] != null && pageLineData[i].Length > longestDataCount)
                longestDataCount = pageLineData[i].Length;
        }

        Traces = new PageData<LineData>
        {
            DataObjects = lineDataList,
            Groups = lineGroups
        };

        PageSamples = longestDataCount;
        // Measurements are refreshed only after Traces and PageSamples hold the new page.
        MeasureCurrentData();

        // When the average panel exists, it gets the same cached montage lines and groups as the
        // traces, keyed by the selected montage, plus the current source matrix.
        if(DataAverageViewModel != null)
        {
            DataAverageViewModel.SetMontageData(SelectedMontage.ID, montageLinesCache, lineGroupsCache);
            DataAverageViewModel.SetMatrix(SelectedSrcMatrix.ID);
        }
    }

    private void LoadPageMarkers(List<MontageLine> montageLines, List<EventMarker> pageEvents, List<LineGroup> lineGroups)
    {
        // This removes entries from the caller's list itself, so when pageMarkersCache is passed
        // in, digital trigger events with text "-1" are gone from the cache for every later reload
        // too.
        pageEvents.RemoveAll(ev => ev.EventDefinition.ID == EventMarkerDefinitionPredefined.DefinitionDigitalTrigger.ID && ev.Text == "-1");

        // The HFO filter works on a copy, so removing an ID from hfoHiddenEventIds brings those
        // events back without fetching them again.
        List<EventMarker> pageNonHfoEvents = pageEvents.ToList();
        foreach(Guid item in hfoHiddenEventIds)
        {
            pageNonHfoEvents.RemoveAll(ev => ev.EventDefinition.ID == item);
        }

        List<Marker> markerAll = new List<Marker>(pageNonHfoEvents.Count);
        foreach(EventMarker eventMarker in pageNonHfoEvents)
        {
            MontageLine montageLine = montageLines.Find(l => eventMarker.IsOnTheSameLine(l));
            // All-lines events are always kept; single-line events are kept only when their line
            // is in the current montage; events with any other reference type are dropped.
            if(eventMarker.EventDefinition.ReferenceType == EventMarkerReferenceType.AllLines ||
              (eventMarker.EventDefinition.ReferenceType == EventMarkerReferenceType.SingleLine && montageLine != null))
            {
                // The line index is the position of the matching line in montageLines, or -1 when
                // no line matches, as for an all-lines event.
                Marker markerInfo = GetMarkerInfoFromEventMarkerDto(eventMarker, montageLine != null ? montageLines.IndexOf(montageLine) : -1);
                markerAll.Add(markerInfo);
            }
        }
        PageMarkers = new PageData<Marker>
        {
            DataObjects = markerAll,
            Groups = lineGroups
        };
    }

    #region Zoom
    /// <summary>
    /// Wheel over the zoom scrollbar moves the zoom window one line per notch, only while zoom is
    /// active. A negative delta steps up to MaxZoomScrollbarValue and a positive delta steps down
    /// to 1. Each step goes through the setter, which rebuilds the offsets.
    /// </summary>
    public DelegateCommand<int> CommandScrollBarMouseWheel
    {
        get
        {
            if(commandScrollBarMouseWheel == null)
                commandScrollBarMouseWheel = new DelegateCommand<int>(delta =>
                {
                    if(IsActiveZoom)
                    {
                        if(delta < 0 && ZoomScrollbarValue < MaxZoomScrollbarValue)
                            ZoomScrollbarValue++;
                        else if(delta > 0 && ZoomScrollbarValue > 1)
                            ZoomScrollbarValue--;
                    }
                });
            return commandScrollBarMouseWheel;
        }
    }

    /// <summary>
    /// Wheel over the zoom slider changes how many traces the zoom shows: a positive delta adds one
    /// up to MaxZoomTraces, a negative delta removes one down to 0. Each change recomputes the
    /// scrollbar maximum and the offsets in the ZoomTraces setter.
    /// </summary>
    public DelegateCommand<int> CommandSliderMouseWheel
    {
        get
        {
            if(commandSliderMouseWheel == null)
                commandSliderMouseWheel = new DelegateCommand<int>(delta =>
                {
                    if(IsActiveZoom)
                    {
                        if(delta > 0 && ZoomTraces < MaxZoomTraces)
                            ZoomTraces++;
                        else if(delta < 0 && ZoomTraces > 0)
                            ZoomTraces--;
                    }
                });
            return commandSliderMouseWheel;
        }
    }

    public bool CanZoom
    {
        get => GetProperty(() => CanZoom);
        private set => SetProperty(() => CanZoom, value);
    }

    public bool IsActiveZoom
    {
        get => GetProperty(() => IsActiveZoom);
        // Turning zoom on first resets its values to the defaults; turning it off lets
        // ChangeOffsets rebuild the normal groups. With disableEvents set, the value changes
        // without reloading anything.
        set => SetProperty(() => IsActiveZoom, value, () =>
        {
            if(disableEvents)
                return;
            if(value)
                ResetZoom();
            ChangeOffsets();
        });
    }

    public int MaxZoomScrollbarValue
    {
        get => GetProperty(() => MaxZoomScrollbarValue);
        private set => SetProperty(() => MaxZoomScrollbarValue, value);
    }

    public int ZoomScrollbarValue
    {
        get => GetProperty(() => ZoomScrollbarValue);
        // During ResetZoom this does nothing, and the reset's caller rebuilds the offsets once.
        // Otherwise offsets are rebuilt only while zoom is active.
        set => SetProperty(() => ZoomScrollbarValue, value, () =>
        {
            if(inResettingZoom)
                return;
            if(IsActiveZoom)
                ChangeOffsets();
        });
    }

    public int MaxZoomTraces
    {
        get => GetProperty(() => MaxZoomTraces);
        private set => SetProperty(() => MaxZoomTraces, value);
    }

    public int ZoomTraces
    {
        get => GetProperty(() => ZoomTraces);
        set => SetProperty(() => ZoomTraces, value, () =>
        {
            if(inResettingZoom)
                return;
            // With 20 lines and ZoomTraces 5 the maximum is 20 - 6 = 14; with ZoomTraces 0 it is
            // 0. ChangeOffsets runs even when zoom is off and then builds the normal layout.
            MaxZoomScrollbarValue = (value > 0) ? montageLinesCache.Count - (value + 1) : 0;
            ChangeOffsets();
        });
    }

    public int ZoomOverlappedBottom
    {
        get => GetProperty(() => ZoomOverlappedBottom);
        set => SetProperty(() => ZoomOverlappedBottom, value);
    }

    /// <summary>
    /// The flag makes the ZoomScrollbarValue and ZoomTraces setters skip their work, so the derived
    /// maximum and the offsets are not recomputed halfway through. The finally block clears the
    /// flag even if an assignment throws. Example: 20 lines give ZoomTraces = MaxZoomTraces = 17,
    /// MaxZoomScrollbarValue = 20 - 18 = 2 and the scrollbar at 1. Two lines give 0 traces and a
    /// maximum of 1.
    /// </summary>
    private void ResetZoom()
    {
        try
        {
            inResettingZoom = true;
            ZoomScrollbarValue = 1;
            // The chained assignment sets MaxZoomTraces first, so ZoomTraces never exceeds its
            // maximum.
            ZoomTraces = MaxZoomTraces = Math.Max(montageLinesCache.Count - 3, 0);
            MaxZoomScrollbarValue = montageLinesCache.Count - (MaxZoomTraces + 1);
        }
        finally
        {
            inResettingZoom = false;
        }
    }

    private void ChangeOffsets()
    {
        if(IsActiveZoom)
        {
            // This is read before lineGroupsCache is replaced, so it holds the line count of the
            // last group in the previous layout. The cache must contain at least one group here.
            ZoomOverlappedBottom = lineGroupsCache.Last().LineProperties.Count;
            lineGroupsCache = LineGroupExtensions.InitializeZoomOffsetGroups(montageLinesCache, ZoomTraces, ZoomScrollbarValue);
        }
        else
        {
            // The normal layout reads the montage's group names again and starts with a new
            // all-false collapse array, which drops any earlier collapse state.
            Montage montage = montageService.GetMontage(SelectedMontage.ID);
            groupStatusCollapsedCache = new bool[montage.GroupNames.Count];
            lineGroupsCache = LineGroupExtensions.InitializeNormalOffsetGroups(montageLinesCache, montage.GroupNames, groupStatusCollapsedCache);
        }

        // Derivations, traces and markers are reloaded after the new groups are built, so every
        // layer matches the rebuilt lineGroupsCache.
        LoadDerivations(montageLinesCache, lineGroupsCache);
        LoadTraceLines(montageLinesCache, pageLineDataCache, lineGroupsCache);
        LoadPageMarkers(montageLinesCache, pageMarkersCache, lineGroupsCache);
    }
    #endregion

    #endregion

    #region Methods

    /// <summary>
    /// Builds a temporary EventMarker that has only a definition and text, so its ID, times and
    /// audit fields keep their defaults. Returns null when the event service does not know the
    /// definition.
    /// </summary>
    private Marker GetMarkerFromDefinition(string eventDefinitionGuid, string text = "")
    {
        EventMarkerDefinition eventMarkerDefinition = eegService.EventService.GetEventDefinition(eventDefinitionGuid);
        if(eventMarkerDefinition == null)
            return null;
        EventMarker eventMarker = new EventMarker
        {
            EventDefinition = eventMarkerDefinition,
            Text = text
        };
        return GetMarkerInfoFromEventMarkerDto(eventMarker);
    }

    /// <summary>
    /// Flattens the event, its definition and the definition's user setting into one Marker. The
    /// definition and its UserSetting must be non-null. A lineIndex of -1 means the marker is tied
    /// to no line.
    /// </summary>
    private Marker GetMarkerInfoFromEventMarkerDto(EventMarker eventMarker, int lineIndex = -1)
    {
        return new Marker
        {
            ID = eventMarker.ID,
            Begin = eventMarker.Begin,
            End = eventMarker.End,
            LineIndex = lineIndex,
            EventDefinitionGuid = eventMarker.EventDefinition.ID,
            Name = eventMarker.EventDefinition.Name,
            Description = eventMarker.EventDefinition.UserSetting.Description,
            IsPredefined = eventMarker.EventDefinition.IsPredefined,
            IsDefinitionAdjustable = eventMarker.EventDefinition.IsDefinitionAdjustable,
            CanInsert = eventMarker.EventDefinition.CanInsert,
            CanDelete = eventMarker.EventDefinition.CanDelete,
            CanUpdateText = eventMarker.EventDefinition.CanUpdateText,
            CanUpdatePosition = eventMarker.EventDefinition.CanUpdatePosition,
            CanReassign = eventMarker.EventDefinition.CanReassign,
            ReferenceType = eventMarker.EventDefinition.ReferenceType,
            DurationType = eventMarker.EventDefinition.DurationType,
            VisualizationType = eventMarker.EventDefinition.UserSetting.VisualizationType,
            Text = eventMarker.Text,
            TextType = eventMarker.EventDefinition.TextType,
            TextArgbColor = eventMarker.EventDefinition.UserSetting.TextArgbColor,
            TextVerticalAlignment = eventMarker.EventDefinition.UserSetting.TextPositionType,
            FontFamily = eventMarker.EventDefinition.UserSetting.FontFamily,
            FontSize = eventMarker.EventDefinition.UserSetting.FontSize,
            FontItalic = eventMarker.EventDefinition.UserSetting.FontItalic,
            FontBold = eventMarker.EventDefinition.UserSetting.FontBold,
            GraphicType = eventMarker.EventDefinition.UserSetting.GraphicType,
            GraphicArgbColor = eventMarker.EventDefinition.UserSetting.GraphicArgbColor,
            InsertionType = eventMarker.EventDefinition.InsertionType,
            FixedInsertionDuration = eventMarker.EventDefinition.FixedInsertionDuration,
            CreatedBy = eventMarker.CreatedBy,
            UpdatedBy = eventMarker.UpdatedBy,
            CreatedDate = eventMarker.CreatedDate,
            UpdatedDate = eventMarker.UpdatedDate
        };
    }

    /// <summary>
    /// Toggles whether an HFO definition is hidden, then rebuilds the markers from the cached page
    /// events without fetching new data.
    /// </summary>
    private void ExecuteCommandHfoVisibility(Guid selectedHfoId)
    {
        if(hfoHiddenEventIds.Contains(selectedHfoId))
            hfoHiddenEventIds.Remove(selectedHfoId);
        else
            hfoHiddenEventIds.Add(selectedHfoId);

        LoadPageMarkers(montageLinesCache, pageMarkersCache, lineGroupsCache);
    }

    /// <summary>
    /// Picking the definition that is already armed clears InsertionMarker and returns. Picking a
    /// different one unchecks any other checked insertion button, so only one appears selected. The
    /// marker text then depends on the definition's TextType.
    /// </summary>
    private void ExecuteCommandSelectedInsertionEvent(Guid selectedEventDefinitionId)
    {
        var selectedButton = FindSelectedButton(selectedEventDefinitionId);
        // An ID with no button in any insertion group is ignored, and the current insertion marker
        // stays as it is.
        if(selectedButton == null)
            return;

        if(InsertionMarker != null)
        {
            if(InsertionMarker.EventDefinitionGuid == selectedEventDefinitionId)
            {
                InsertionMarker = null;
                // deseleziona il carsore di inserimento e termina l'esecuzione
                return;
            }
            BarCheckItemViewModel previousButtonSelected = FindPreviousSelectedInsertionButton(selectedEventDefinitionId);
            if(previousButtonSelected != null)
                previousButtonSelected.IsChecked = false;
        }

        // If the definition is not in EventMarkerDefinitions, InsertionMarker is left unchanged.
        var eventMarkerDefinition = EventMarkerDefinitions.Find(d => d.ID == selectedEventDefinitionId);
        if(eventMarkerDefinition != null)
        {
            var markerText = string.Empty;
            switch(eventMarkerDefinition.TextType)
            {
                case EventMarkerTextType.FromDefinitionDescription:
                    markerText = eventMarkerDefinition.UserSetting.Description;
                    break;
                case EventMarkerTextType.Numeric:
                    // Numeric markers start at "0". Text types not handled in this switch start
                    // with an empty string.
                    markerText = "0";
                    break;
                case EventMarkerTextType.FixedOrDefault:
                    markerText = eventMarkerDefinition.UserSetting.Description;
                    break;
            }

            InsertionMarker = GetMarkerFromDefinition(eventMarkerDefinition.ID.ToString(), markerText);
        }
    }

    /// <summary>
    /// Searches the insertion groups in a fixed order: general, observation, HFO, sleep
    /// respiration, sleep scoring, each gallery group, then rapid. Returns the first checked button
    /// whose ID differs from the excluded one, or null if there is none.
    /// </summary>
    private BarCheckItemViewModel FindPreviousSelectedInsertionButton(Guid excludedItemId)
    {
        foreach(BarCheckItemViewModel item in GeneralInsertionEvents)
        {
            if(item.ID != excludedItemId && item.IsChecked)
                return item;
        }

        foreach(BarCheckItemViewModel item in ObservationInsertionEvents)
        {
            if(item.ID != excludedItemId && item.IsChecked)
                return item;
        }

        foreach(BarCheckItemViewModel item in HfoInsertionEvents)
        {
            if(item.ID != excludedItemId && item.IsChecked)
                return item;
        }

        foreach(BarCheckItemViewModel item in SleepRespirationInsertionEvents)
        {
            if(item.ID != excludedItemId && item.IsChecked)
                return item;
        }

        foreach(BarCheckItemViewModel item in SleepScoringInsertionEvents)
        {
            if(item.ID != excludedItemId && item.IsChecked)
                return item;
        }

        foreach(var groupElement in EventGalleryGroups)
        {
            foreach(var item in groupElement.GalleryItems)
            {
                if(item.ID != excludedItemId && item.IsChecked)
                    return item;
            }
        }

        foreach(BarCheckItemViewModel item in RapidInsertionEvents)
        {
            if(item.ID != excludedItemId && item.IsChecked)
                return item;
        }

        return null;
    }

    /// <summary>
    /// Uses the same group order as the search above, so an ID that appears in several groups
    /// resolves to the button in the earliest group; returns null if the ID is not found.
    /// </summary>
    private BarCheckItemViewModel FindSelectedButton(Guid currentItemId)
    {
        foreach(BarCheckItemViewModel item in GeneralInsertionEvents)
        {
            if(item.ID == currentItemId)
                return item;
        }

        foreach(BarCheckItemViewModel item in ObservationInsertionEvents)
        {
            if(item.ID == currentItemId)
                return item;
        }

        foreach(BarCheckItemViewModel item in HfoInsertionEvents)
        {
            if(item.ID == currentItemId)
                return item;
        }

        foreach(BarCheckItemViewModel item in SleepRespirationInsertionEvents)
        {
            if(item.ID == currentItemId)
                return item;
        }

        foreach(BarCheckItemViewModel item in SleepScoringInsertionEvents)
        {
            if(item.ID == currentItemId)
                return item;
        }

        foreach(var groupElement in EventGalleryGroups)
        {
            foreach(var item in groupElement.GalleryItems)
            {
                if(item.ID == currentItemId)
                    return item;
            }
        }

        foreach(BarCheckItemViewModel item in RapidInsertionEvents)
        {
            if(item.ID == currentItemId)
                return item;
        }

        return null;
    }

    /// <summary>
    /// Only interval definitions are merged. The method fetches every other event of the same
    /// definition, limited to the marker's own line when lineIndex is not -1. It widens the marker
    /// over each overlapping event and deletes the absorbed ones. Example: new 10–20 with existing
    /// 5–12 and 18–30 becomes 5–30, and both existing events are deleted. Each test compares
    /// against the range as already widened by earlier matches in the list.
    /// </summary>
    private void MergeOverlappedIntervalEvents(ref EventMarker eventMarker, int lineIndex)
    {
        if(eventMarker.EventDefinition.DurationType == EventMarkerDurationType.Interval)
        {
            var currentId = eventMarker.ID;
            var allOverlappedEvents = eegService.EventService.GetAllEvents(eventMarker.EventDefinition.ID.ToString()).Where(b => b.ID != currentId).ToList();
            if(lineIndex != -1)
            {
                EventMarker currentMarker = eventMarker;
                allOverlappedEvents = allOverlappedEvents.FindAll(b => b.IsOnTheSameLine(currentMarker));
            }

            if(allOverlappedEvents.Any())
            {
                var toBeDeleted = new List<EventMarker>();
                foreach(var tmrk in allOverlappedEvents)
                {
                    // All bounds are inclusive, so an event whose End equals the marker's Begin
                    // counts as overlapping and is merged.
                    if(tmrk.Begin <= eventMarker.Begin && eventMarker.Begin <= tmrk.End || // pre
                       tmrk.Begin <= eventMarker.End && eventMarker.End <= tmrk.End ||     // post
                       eventMarker.Begin <= tmrk.Begin && eventMarker.End >= tmrk.End      // tmrk is into eventMarker
                      )
                    {
                        if(eventMarker.Begin > tmrk.Begin)
                            eventMarker.Begin = tmrk.Begin;
                        if(eventMarker.End < tmrk.End)
                            eventMarker.End = tmrk.End;

                        toBeDeleted.Add(tmrk);
                    }
                }

                foreach(var markToDelete in toBeDeleted)
                {
                    eegService.EventService.DeleteEvent(markToDelete);
                }
            }
        }
    }

    /// <summary>
    /// Works only on read events created by the same user, compared case-insensitively. If an
    /// existing read event already contains the marker, the marker takes that event's bounds and
    /// the method returns false, because there is nothing new to add. Otherwise overlapping read
    /// events are merged into the marker, removed from the cache only, and the method returns true.
    /// Example: an existing 0–60 read event with a new 10–20 gives false and 0–60.
    /// </summary>
    private bool MergeOverlappedSetToReadEvents(ref EventMarker eventMarker)
    {
        var currentId = eventMarker.ID;
        var createdBy = eventMarker.CreatedBy;
        var allPlayedEvents = eegService
                             .EventService.GetAllEvents(EventMarkerDefinitionGuids.Read)
                             .Where(b => b.ID != currentId && b.CreatedBy.Equals(createdBy, StringComparison.InvariantCultureIgnoreCase)).ToList();
        if(allPlayedEvents.Any())
        {
            var toBeDeleted = new List<EventMarker>();
            foreach(var allPlayed in allPlayedEvents)
            {
                if(allPlayed.Begin <= eventMarker.Begin && eventMarker.End <= allPlayed.End)
                {
                    eventMarker.Begin = allPlayed.Begin;
                    eventMarker.End = allPlayed.End;
                    return false;
                }

                if(allPlayed.Begin <= eventMarker.Begin && eventMarker.Begin <= allPlayed.End || // pre
                   allPlayed.Begin <= eventMarker.End && eventMarker.End <= allPlayed.End ||     // post
                   eventMarker.Begin <= allPlayed.Begin && eventMarker.End >= allPlayed.End      // allPlayed is into eventMarker
                  )
                {
                    if(eventMarker.Begin > allPlayed.Begin)
                        eventMarker.Begin = allPlayed.Begin;
                    if(eventMarker.End < allPlayed.End)
                        eventMarker.End = allPlayed.End;
                    toBeDeleted.Add(allPlayed);
                }
            }

            foreach(EventMarker markToDelete in toBeDeleted)
            {
                eegService.EventService.DeleteEventOnCache(markToDelete);
            }
        }

        return true;
    }

    /// <summary>
    /// Review counts as complete only when one read event spans exactly RecordingBegin to
    /// RecordingEnd. Several read events that together cover the whole recording do not count
    /// unless they have been merged into one.
    /// </summary>
    private bool CheckForTraceReviewCompleted()
    {
        return eegService
              .EventService.GetAllEvents(EventMarkerDefinitionGuids.Read)
              .Any(b => b.Begin == RecordingBegin && b.End == RecordingEnd);
    }

    /// <summary>
    /// Always enabled; running it prints through PrintPage.
    /// </summary>
    public DelegateCommand<string> CommandTracePrinter =>
        commandTracePrinter ??= new DelegateCommand<string>(ExecuteCommandTracePrinter, CanExecuteCommandTracePrinter);

    private bool CanExecuteCommandTracePrinter(string montage)
    {
        return true;
    }

    private void ExecuteCommandTracePrinter(string montage)
    {
        PrintPage();
    }

    /// <summary>
    /// Builds the intervals to print from the saved print selection mode. Full trace adds one
    /// interval per section. Current page adds the visible page. Event type adds each event's own
    /// span, or a window around each instant event. Interval adds a fixed number of seconds from
    /// the page start. A mode not listed in the switch passes an empty list to the printer.
    /// </summary>
    private void PrintPage()
    {
        EegPrintSetting printSetting = settingsService.GetSetting<EegPrintSetting>();
        var tempo = settingsService.GetMemoState();
        List<Interval> requestedIntervals = new List<Interval>();
        switch(printSetting.SelectionMode)
        {
            case SelectionModeType.FullTrace:
                eegService.SectionService.GetAllSections().ForEach(s => requestedIntervals.Add(new Interval(s.StartTime, s.EndTime)));
                break;
            case SelectionModeType.CurrentPage:
                requestedIntervals.Add(new Interval(PageBegin, PageBegin + PageLength));
                break;
            case SelectionModeType.EventType:
            {
                var events = eegService.EventService.GetAllEvents(printSetting.EventDefinitionID.ToString());
                if(events.Any())
                {
                    // The first event's duration type decides for all of them, since every event
                    // was fetched for the same definition.
                    if(events.First().EventDefinition.DurationType == EventMarkerDurationType.Interval)
                        requestedIntervals.AddRange(events.Select(m => new Interval(m.Begin, m.End)));
                    else
                    {
                        var timeBefore = TimeSpan.FromSeconds(printSetting.SecondsBeforeInstantEvent);
                        var timeAfter = TimeSpan.FromSeconds(printSetting.SecondsAfterInstantEvent);
                        // Instant events get a window around their start, e.g. 2 s before and 3 s
                        // after an event at 10:00:05 gives 10:00:03–10:00:08.
                        requestedIntervals.AddRange(events.Select(m => new Interval(m.Begin - timeBefore, m.Begin + timeAfter)));
                    }
                }
                else
                {
                    // With no events of the chosen type, a three-second warning is shown and
                    // nothing is printed.
                    SetInWindowMessage(resMgr.GetString("MessageNoAnnotationsToPrint"), Colors.Red, TimeSpan.FromSeconds(3), SystemSoundType.Warning);
                    return;
                }
                break;
            }
            case SelectionModeType.Interval:
                requestedIntervals.Add(new Interval(PageBegin, PageBegin.AddSeconds(printSetting.Seconds)));
                break;
        }

        // When PrintAsync returns false, a one-second failure message is shown.
        if(!new TracePrinter(printSetting, eegService, windowId, SelectedMontage.ID, SelectedSrcMatrix.ID, requestedIntervals).PrintAsync())
        {
            SetInWindowMessage(resMgr.GetString("MessagePrintFailed"), Colors.Red, TimeSpan.FromSeconds(1), SystemSoundType.Exclamation);
        }
    }
    #endregion
}
