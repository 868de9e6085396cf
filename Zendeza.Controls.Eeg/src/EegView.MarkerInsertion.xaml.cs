/*
 * Handles the mouse side of marker editing and insertion in the EEG view, plus the drawing
 * resources and value text used by the measure cursor. On mouse-down, ManageMouseDownForMarkers
 * either picks an existing marker for editing or hands the click to BeginInsertion. Both paths
 * record their progress in the shared fields editingMarker, userInteractionStatus,
 * mouseDownDeltaTime and startingSection, and may capture the mouse and override the cursor.
 * UpdateClickAndDrag then reads that state on each move to shift marker bounds, and starts or
 * tunes the auto-scroll timer when the pointer leaves the page. CheckMarkerBeforeInsertOrUpdate
 * normalizes a marker against the recording and its blocks before it is sent as insert commands.
 * BreakInsertionOperation undoes the pending state one level at a time.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Resources;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using DevExpress.Mvvm.UI.Interactivity;
using DevExpress.Xpf.Bars;
using Zendeza.Controls.Core;
using Zendeza.Controls.Core.Helpers;
using Zendeza.Controls.Core.Objects;
using Zendeza.Framework.Utility;
using Zendeza.Domain;
using Zendeza.Domain.Core;
using System.Windows.Controls;
using Common.Logging;
using System.Windows.Threading;
using Evt = Zendeza.Infrastructure.EegCommon.Events;
using Zendeza.Domain.Types;

namespace Zendeza.Controls.Eeg
{
    public partial class EegView : UserControl
    {
        #region Private methods

        /// <summary>
        /// Builds the brushes and pens for the measure cursor from the current color properties.
        /// Each one is frozen, which makes it immutable and lets WPF share it without tracking
        /// changes.
        /// </summary>
        void InitializeMeasureCursorGraphics()
        {
            // panel
            measureCursorBrushPanel = new SolidColorBrush(MeasureCursorBackgroundColor);
            measureCursorBrushPanel.Opacity = measureCursorBrushPanelOpacity;
            measureCursorBrushPanel.Freeze();

            // text
            measureCursorBrushText = new SolidColorBrush(MeasureCursorTextColor);
            measureCursorBrushText.Freeze();

            // ccp itself stays unfrozen and is only a template. GetAsFrozen takes a frozen
            // snapshot at its current opacity. The vertical-bounds pen is therefore fully opaque,
            // and the later change of ccp.Opacity to 0.2 affects only the internal-stick pen.
            var ccp = new SolidColorBrush(MeasureCursorColor);

            // vertical bounds
            measureCursorPenVerticalBounds = new Pen(ccp.GetAsFrozen() as Brush, 1.0);
            measureCursorPenVerticalBounds.Freeze();

            // internal frequency sticks
            ccp.Opacity = 0.2;
            measureCursorPenInternalFrequencySticks = new Pen(ccp.GetAsFrozen() as Brush, 1.0);
            measureCursorPenInternalFrequencySticks.Freeze();

            // vertical band
            measureCursorBrushVerticalBand = new SolidColorBrush(MeasureCursorColor);
            measureCursorBrushVerticalBand.Opacity = 0.1;
            measureCursorBrushVerticalBand.Freeze();

            // selected trace
            measureCursorBrushSelectedTrace = new SolidColorBrush(MeasureCursorColor);
            measureCursorBrushSelectedTrace.Opacity = 0.2;
            measureCursorBrushSelectedTrace.Freeze();

            // horizontal position
            measureCursorBrushHorizontalPosition = new SolidColorBrush(MeasureCursorColor);
            measureCursorBrushHorizontalPosition.Opacity = 0.1;
            measureCursorBrushHorizontalPosition.Freeze();
        }

        /// <summary>
        /// Turns a measured value into one-decimal text with a unit suffix, using the current
        /// culture's number format. Units with no case here get a bare number.
        /// </summary>
        private string FormatMeasureValue(double value, UnitOfMeasure unitOfMeasure)
        {
            switch (unitOfMeasure)
            {
                case UnitOfMeasure.MicroVolt:
                    {
                        // The magnitude chooses the scale, but the signed value is what gets
                        // printed, so negative amplitudes keep their minus sign. For example, -0.5
                        // becomes "-500.0 nV", 2500 becomes "2.5 mV" and 3e6 becomes "3.0 V".
                        // Anything below 0.001 in magnitude is printed as a fixed zero.
                        double valueAbs = value>=0 ? value : -value;
                        if (valueAbs < 0.001)
                        {
                            return "0.0 µV";
                        }
                        else if (valueAbs < 1.0)
                        {
                            return (value * 1000).ToString("0.0 nV");
                        }
                        else if (valueAbs < 1000)
                        {
                            return value.ToString("0.0 µV");
                        }
                        else if (valueAbs < 1e6)
                        {
                            return (value / 1000).ToString("0.0 mV");
                        }
                        else
                        {
                            return (value / 1e6).ToString("0.0 V");
                        }
                    }
                case UnitOfMeasure.Percent:
                    // The percent sign is appended outside the numeric format on purpose. Inside a
                    // custom .NET format string, a % would multiply the value by 100.
                    return string.Format("{0} %", value.ToString("0.0"));
                case UnitOfMeasure.BeatPerMinute:
                    return value.ToString("0.0 bpm");
                case UnitOfMeasure.CmH2O:
                    return value.ToString("0.0 cmH2O");
                case UnitOfMeasure.MmHg:
                    return value.ToString("0.0 mmHg");
                case UnitOfMeasure.CelsiusDegree:
                    return value.ToString("0.0 °C");
                default:
                    return value.ToString("0.0");
            }
        }

        /// <summary>
        /// Returns true when the click was consumed by marker handling. A hit on an existing marker
        /// wins over any pending insertion. A hit on a marker whose position cannot change is still
        /// consumed (true), but no drag starts.
        /// </summary>
        bool ManageMouseDownForMarkers(Point p)
        {
            MarkerZone markerZone;
            Marker m = null;

            // When editing is disabled, a click on a marker is refused rather than passed on to
            // insertion.
            if (FindMarker(p, out m, out markerZone, false))
            {
                if (!IsEnabledEditing)
                {
                    return false;
                }

                // While editing is locked, only markers whose definition is the Note definition
                // stay editable.
                if (IsLockedEditing && m.EventDefinitionGuid != Guid.Parse(Evt.EventMarkerDefinitionGuids.Note))
                {
                    return false;
                }

                // Dragging works on a clone, so the displayed marker keeps its original bounds
                // until the edit is committed or abandoned.
                editingMarker = m.Clone() as Marker;

                if (editingMarker.CanUpdatePosition)
                {
                    if ((EegBlocks != null) && (EegBlocks.Count > 0))
                    {
                        // Remembers the block that holds the marker's start. Later clamps keep a
                        // zero-duration marker inside this block. It stays null when there are no
                        // blocks or when the start lies between blocks.
                        startingSection = EegBlocks.Find(b => editingMarker.Begin >= b.Begin && editingMarker.Begin <= b.End);
                    }

                    SetMouseCursor(editingMarker, markerZone);

                    // capture mouse movement, so that we can still receive
                    // MoveMouse events also outside the usercontrol
                    Mouse.Capture(this);

                    // mouseDownDeltaTime keeps the offset between the pointer and the grabbed
                    // point. Example: a marker begins at 10:00:00 and is grabbed in its center at
                    // 10:00:02, so the delta is 2 s. Moving the pointer to 10:00:05 makes
                    // UpdateClickAndDrag set Begin to 10:00:03. The text area drags the whole
                    // marker, just like the center.
                    switch (markerZone)
                    {
                        case MarkerZone.LeftRect:
                            mouseDownDeltaTime = CursorPosition - editingMarker.Begin;
                            userInteractionStatus = UserInteractionStatus.UpdatingMarkerBeginPoint;
                            break;
                        case MarkerZone.RightRect:
                            mouseDownDeltaTime = CursorPosition - editingMarker.End;
                            userInteractionStatus = UserInteractionStatus.UpdatingMarkerEndPoint;
                            break;
                        case MarkerZone.CenterRect:
                        case MarkerZone.TextRect:
                            mouseDownDeltaTime = CursorPosition - editingMarker.Begin;
                            userInteractionStatus = UserInteractionStatus.UpdatingMarkerPosition;
                            break;
                    }

                    // The time cursor and, for all-line markers, the baseline are hidden while the
                    // marker is dragged.
                    HideVerticalCursor();

                    if (editingMarker.ReferenceType == EventMarkerReferenceType.AllLines)
                    {
                        HideBaseline();
                    }
                }

                return true;
            }

            // This tests the field mouseDownDateTime, not p, so that field must already hold the
            // time of this click.
            if (IsOutsideRecordingZone(mouseDownDateTime))
            {
                return false;
            }

            // A temporary insertion marker takes precedence over the regular InsertionMarker when
            // both are set.
            if (TemporaryInsertionMarker != null)
            {
                // continue insertion
                BeginInsertion(p, TemporaryInsertionMarker);

                return true;
            }

            if (InsertionMarker != null)
            {
                // new insertion
                BeginInsertion(p, InsertionMarker);

                return true;
            }

            return false;
        }

        /// <summary>
        /// Returns true only when blocks exist and the time falls in none of them; both block ends
        /// count as inside. With no blocks, every time is accepted. The warning is skipped while
        /// editing is locked, but the result is still true.
        /// </summary>
        bool IsOutsideRecordingZone(DateTime timePosition)
        {
            // check original recording boundaries
            if ((EegBlocks != null) && (EegBlocks.Count > 0))
            {
                IdentifiedInterval section = EegBlocks.Find(b => (b.Begin <= timePosition) &&
                                                                 (timePosition <= b.End));

                if (section == null)
                {
                    if (!IsLockedEditing)
                    {
                        messageWarning.Show(resMgr.GetString("StrCannotInsertEvent"), 
                            Colors.Red, TimeSpan.Zero, TimeSpan.FromSeconds(2), TimeSpan.FromMilliseconds(500));
                    }

                    return true;
                }
            }

            // open zone
            return false;
        }

        /// <summary>
        /// Mouse.OverrideCursor applies application-wide until it is set back to null, which
        /// BreakInsertionOperation does. A marker that cannot move gets the cursor stored in the
        /// CursorEventLocked TextBlock resource. Zones other than the four listed leave the current
        /// cursor unchanged.
        /// </summary>
        void SetMouseCursor(Marker marker, MarkerZone zone)
        {
            if (!marker.CanUpdatePosition)
            {
                Mouse.OverrideCursor = ((TextBlock)(this.Resources["CursorEventLocked"])).Cursor;
                return;
            }
            switch (zone)
            {
                case MarkerZone.LeftRect:
                case MarkerZone.RightRect:
                    Mouse.OverrideCursor = Cursors.SizeWE;
                    break;
                case MarkerZone.CenterRect:
                case MarkerZone.TextRect:
                    Mouse.OverrideCursor = Cursors.ScrollWE;
                    break;
            }
        }

        /// <summary>
        /// Opening the render context and disposing of it at once, without drawing, replaces the
        /// time-cursor drawing with an empty one.
        /// </summary>
        private void HideVerticalCursor()
        {
            using (DrawingContext dc = lwDrawerTimeCursor.RenderOpen())
            {
            }
        }

        /// <summary>
        /// Converts the click's X into a time, then branches on reference type, duration type and,
        /// for intervals, insertion type. It either inserts at once, opens the text popup, or arms
        /// a drag or two-click sequence through editingMarker and userInteractionStatus.
        /// </summary>
        void BeginInsertion(Point p, Marker marker)
        {
            double x = p.X;
            var pageBegin = PageBegin;
            var pageLength = PageLength;
            DateTime clickPosition = x.CalculateCursorPosition(pageBegin, pageLength, RenderSize.Width);

            LineProperty lineProperty;

            switch (marker.ReferenceType)
            {
                case EventMarkerReferenceType.SingleLine:
                    {
                        // if it is page-reference and line movement is not allowed, forget it - we cannot
                        // guess the position...
                        lineProperty = Markers.Groups.LinePropertyFromMousePosition(p.Y, RenderSize.Height, false);
                        // A single-line marker needs a line under the pointer. If the pointer is
                        // over no line, or over a collapsed group, the click is ignored silently.
                        if (lineProperty == null)
                        {
                            return;
                        }

                        if (Markers.Groups.LineGroupFromLineProperty(lineProperty).IsCollapsed)
                        {
                            return;
                        }

                        marker.LineIndex = lineProperty.Index;

                        switch (marker.DurationType)
                        {
                            case EventMarkerDurationType.ZeroDuration:
                                {
                                    // Zero-duration markers must be one-click inserts. Any other
                                    // insertion type throws, as does Memo text on a single-line
                                    // marker.
                                    if (marker.InsertionType != EventMarkerInsertionType.OneClick)
                                    {
                                        throw new InvalidOperationException(string.Format("0-duration events must use 1-click insertion"));
                                    }

                                    switch (marker.TextType)
                                    {
                                        case EventMarkerTextType.Numeric:
                                        case EventMarkerTextType.Alphanumeric:
                                            // one shot insert: we need the eventual text to begin end and to evaluate the popupedit position
                                            marker.Begin = marker.End = clickPosition;

                                            // then we need user interaction...
                                            userInteractionStatus = UserInteractionStatus.InsertingMarkerZeroDuration;
                                            // The marker travels on the popup's Tag. The
                                            // InsertingMarkerZeroDuration status marks that the
                                            // text entry for it is still pending.
                                            popupMenuEdit.Tag = marker;
                                            ShowPopupEdit(marker, true);
                                            break;
                                        case EventMarkerTextType.Memo:
                                            throw new InvalidOperationException(string.Format("single-line events cannot have RTF text"));
                                        case EventMarkerTextType.FromDefinitionDescription:
                                            // good to go: insert and be done with it!
                                            InsertZeroDurationMarker(marker, clickPosition);
                                            break;
                                    }
                                }
                                break;
                            case EventMarkerDurationType.Interval:
                                {
                                    switch (marker.InsertionType)
                                    {
                                        case EventMarkerInsertionType.OneClick:
                                            // One-click intervals get their length from
                                            // FixedInsertionDuration and their text from the
                                            // definition description. The checked marker can come
                                            // back as several pieces, one per recording block, and
                                            // each piece is sent as its own insert command. An
                                            // empty list, or a null command, inserts nothing.
                                            marker.Begin = clickPosition;
                                            marker.End = clickPosition + marker.FixedInsertionDuration;
                                            marker.Text = marker.Description;

                                            var list = CheckMarkerBeforeInsertOrUpdate(marker);
                                            if (list.Count > 0)
                                            {
                                                foreach (var item in list)
                                                {
                                                    if (CommandMarkerInsert != null)
                                                        CommandMarkerInsert.Execute(new Tuple<Guid, DateTime, DateTime, string, int>(item.EventDefinitionGuid, item.Begin, item.End, item.Text, item.LineIndex));
                                                }
                                            }

                                            break;
                                        case EventMarkerInsertionType.ClickAndDrag:
                                            // Here the incoming marker itself becomes
                                            // editingMarker, with no clone, starting at zero
                                            // length at the click. Capturing the mouse keeps move
                                            // events arriving when the drag goes past the
                                            // control's edge.
                                            editingMarker = marker;
                                            editingMarker.Begin = editingMarker.End = clickPosition;
                                            mouseDownDeltaTime = TimeSpan.Zero;
                                            editingMarker.LineIndex = lineProperty.Index;

                                            userInteractionStatus = UserInteractionStatus.InsertingMarkerWithClickAndDrag;

                                            Mouse.Capture(this);
                                            break;
                                        case EventMarkerInsertionType.TwoClicks:
                                            // Two-click insertion only records the first flag; no
                                            // mouse capture is taken at this step.
                                            editingMarker = marker;
                                            editingMarker.Begin = editingMarker.End = clickPosition;
                                            mouseDownDeltaTime = TimeSpan.Zero;
                                            editingMarker.LineIndex = lineProperty.Index;

                                            userInteractionStatus = UserInteractionStatus.InsertingMarkerFirstFlag;
                                            break;
                                    }
                                }
                                break;
                        }
                    }
                    break;
                case EventMarkerReferenceType.AllLines:
                    {
                        // LineIndex -1 marks a marker that refers to all lines rather than one
                        // trace.
                        marker.LineIndex = -1;

                        switch (marker.DurationType)
                        {
                            case EventMarkerDurationType.ZeroDuration:
                                {
                                    switch (marker.VisualizationType)
                                    {
                                        // a point sample or a ruler sample -> handle like page reference, but
                                        // forget the line selecting: it's the trace that does it
                                        case EventMarkerVisualizationType.Graphic:
                                        case EventMarkerVisualizationType.TextAndGraphic:
                                            switch (marker.TextType)
                                            {
                                                // only those that support text insertion may be inserted
                                                case EventMarkerTextType.Numeric:
                                                case EventMarkerTextType.Alphanumeric:
                                                    // one shot insert: we need the eventual text to begin end and to evaluate the popupedit position
                                                    marker.Begin = marker.End = clickPosition;

                                                    // then we need user interaction...
                                                    userInteractionStatus = UserInteractionStatus.InsertingMarkerZeroDuration;
                                                    popupMenuEdit.Tag = marker;
                                                    ShowPopupEdit(marker, true);
                                                    break;
                                                case EventMarkerTextType.Memo:

                                                    // Memo text is inserted as an annotation instead.
                                                    // Clearing TemporaryInsertionMarker afterwards makes
                                                    // a temporary marker good for one insertion only.
                                                    InsertAnnotation(marker.EventDefinitionGuid);

                                                    if (TemporaryInsertionMarker != null)
                                                    {
                                                        TemporaryInsertionMarker = null;
                                                    }
                                                    break;
                                                case EventMarkerTextType.FromDefinitionDescription:

                                                    InsertZeroDurationMarker(marker, clickPosition);

                                                    if (TemporaryInsertionMarker != null)
                                                    {
                                                        TemporaryInsertionMarker = null;
                                                    }
                                                    break;
                                            }
                                            break;
                                        case EventMarkerVisualizationType.Text:
                                            // this is an impossible situation
                                            InsertZeroDurationMarker(marker, clickPosition);
                                            break;
                                    }
                                }
                                break;
                            case EventMarkerDurationType.Interval:
                                {
                                    marker.LineIndex = -1;

                                    switch (marker.InsertionType)
                                    {
                                        case EventMarkerInsertionType.OneClick:
                                            marker.Begin = clickPosition;
                                            marker.End = clickPosition + marker.FixedInsertionDuration;
                                            marker.Text = marker.Description;

                                            var list = CheckMarkerBeforeInsertOrUpdate(marker);
                                            if (list.Count > 0)
                                            {
                                                foreach (var item in list)
                                                {
                                                    if (CommandMarkerInsert != null)
                                                        CommandMarkerInsert.Execute(new Tuple<Guid, DateTime, DateTime, string, int>(item.EventDefinitionGuid, item.Begin, item.End, item.Text, item.LineIndex));
                                                }
                                            }
                                            break;
                                        case EventMarkerInsertionType.ClickAndDrag:
                                            // All-line interval inserts hide the baseline and time
                                            // cursor before the drag, matching what happens when
                                            // an existing all-line marker is dragged.
                                            HideBaseline();
                                            HideVerticalCursor();
                                            editingMarker = marker;
                                            editingMarker.Begin = editingMarker.End = clickPosition;
                                            mouseDownDeltaTime = TimeSpan.Zero;

                                            userInteractionStatus = UserInteractionStatus.InsertingMarkerWithClickAndDrag;

                                            Mouse.Capture(this);
                                            break;
                                        case EventMarkerInsertionType.TwoClicks:
                                            HideBaseline();
                                            HideVerticalCursor();
                                            editingMarker = marker;
                                            editingMarker.Begin = editingMarker.End = clickPosition;
                                            mouseDownDeltaTime = TimeSpan.Zero;

                                            userInteractionStatus = UserInteractionStatus.InsertingMarkerFirstFlag;
                                            break;
                                    }
                                }
                                break;
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// Changes the given marker in place and returns the marker or pieces to insert. Intervals
        /// are first reordered if End &lt; Begin, then lengthened to at least
        /// MinimumMarkerDuration, then clamped so Begin is not before RecordingBegin and End stays
        /// one sample before RecordingEnd. Zero-duration markers only have Begin adjusted.
        /// </summary>
        List<Marker> CheckMarkerBeforeInsertOrUpdate(Marker marker)
        {
            List<Marker> returnList = new List<Marker>();

            if (marker.DurationType == EventMarkerDurationType.Interval)
            {
                if (marker.End<marker.Begin)
                {
                    var time = marker.Begin;
                    marker.Begin = marker.End;
                    marker.End = time;
                }

                if (marker.End < (marker.Begin + MinimumMarkerDuration))
                {
                    marker.End = marker.Begin + MinimumMarkerDuration;
                }

                if (marker.Begin<RecordingBegin)
                {
                    marker.Begin = RecordingBegin;
                }

                if (marker.End >= RecordingEnd)
                {
                    marker.End = RecordingEnd - oneSampleTimeInterval;
                }
                
                // check also for exclusion blocks and split markers in case it is necessary
                if ((EegBlocks == null) || (EegBlocks.Count == 0))
                {
                    returnList.Add(marker);
                }
                else
                {
                    // we assume that EegBlocks contains recording blocks sorted from the begin and that each block
                    // is separated and cannot overlap the others
                    IdentifiedInterval beginBlock = EegBlocks.Find(i => (i.Begin <= marker.Begin) && (marker.Begin <= i.End));
                    // The block lookups rely on EegBlocks being sorted and not overlapping. A
                    // start in a gap moves to the next block, and an end in a gap moves to the
                    // previous block. If either lookup fails, the empty list is returned and
                    // nothing is inserted.
                    if (beginBlock == null)
                    {
                        // could be not found to block block contains marker begin, but marker begin is lagger or equal to previous block end
                        // and lower than next block begin
                        beginBlock = EegBlocks.FirstOrDefault(block => block.Begin > marker.Begin);
                    }
                    IdentifiedInterval endBlock = EegBlocks.Find(i => (i.Begin <= marker.End) && (marker.End <= i.End));
                    if (endBlock == null)
                    {
                        // could be not found to block block contains marker end, but marker end is greater or equal to block end
                        // and lower than next block start
                        endBlock = EegBlocks.LastOrDefault(block => block.End < marker.End);
                    }

                    if ((beginBlock == null) || (endBlock == null))
                    {
                        return returnList;
                    }

                    // Worked case with blocks [0,10], [20,30] and [40,50] s, and a marker from 5
                    // to 45: the begin block is [0,10] and the end block is [40,50]. FindAll
                    // selects all three blocks, giving the pieces 5 to (10 minus one sample), 20
                    // to (30 minus one sample), and 40 to 45. A marker from 12 to 15 resolves to
                    // the begin block [20,30] and the end block [0,10]. FindAll then matches
                    // nothing, so the list comes back empty.
                    if (beginBlock == endBlock)
                    {
                        if (marker.Begin < beginBlock.Begin)
                        {
                            marker.Begin = beginBlock.Begin;
                        }
                        if (marker.End >= endBlock.End)
                        {
                            marker.End = endBlock.End - oneSampleTimeInterval;
                        }
                        returnList.Add(marker);
                    }
                    else
                    {
                        // put into blocks
                        foreach (IdentifiedInterval itemBlock in EegBlocks.FindAll(i => (beginBlock.Begin <= i.Begin) && (endBlock.End >= i.End)))
                        {
                            Marker newEvent = marker.Clone() as Marker;

                            // The first piece keeps its start and is cut at its block's end. The
                            // last piece keeps its end and starts at its block's start. Middle
                            // pieces span their whole block. Each piece ends one sample before its
                            // block's end.
                            if (itemBlock == beginBlock)
                            {
                                newEvent.End = beginBlock.End - oneSampleTimeInterval;
                            }
                            else if (itemBlock == endBlock)
                            {
                                newEvent.Begin = endBlock.Begin;
                            }
                            else
                            {
                                newEvent.Begin = itemBlock.Begin;
                                newEvent.End = itemBlock.End - oneSampleTimeInterval;
                            }

                            returnList.Add(newEvent);
                        }
                    }
                }
            }
            else
            {
                // A zero-duration start that lies in any block is left as is. Only a start in a
                // gap is pulled into the section where the drag began. Without blocks or a
                // starting section, the start is held within the recording bounds.
                if ((EegBlocks != null) && (EegBlocks.Count > 0) && (startingSection != null))
                {
                    var block = EegBlocks.Find(b => (marker.Begin >= b.Begin) && (marker.Begin <= b.End));

                    if (block == null)
                    {
                        // block is not found because the event started in an inter-block space, it means that we have to clip it to the starting block
                        marker.Begin = marker.Begin.CoerceValue(startingSection.Begin, startingSection.End - oneSampleTimeInterval);
                    }
                }
                else
                {
                    marker.Begin = marker.Begin.CoerceValue(RecordingBegin, RecordingEnd);
                }
                returnList.Add(marker);
            }

            return returnList;
        }

        /// <summary>
        /// Depending on user internal interaction status, we move the marker
        /// boundaries showing edited marker feedback to user and buffering calculations
        /// </summary>
        void UpdateClickAndDrag(double mousePositionX)
        {
            // Does nothing when no marker is being edited, such as after BreakInsertionOperation
            // has cleared it.
            if (editingMarker == null)
            {
                // cannot go on - something wrong happened...
                return;
            }

            // Subtracting mouseDownDeltaTime keeps the grabbed point under the pointer. For new
            // inserts the delta is zero, so the pointer time is used as is.
            DateTime clickPosition = (mousePositionX.CalculateCursorPosition(PageBegin, PageLength, RenderSize.Width)) - mouseDownDeltaTime;

            switch (userInteractionStatus)
            {
                case UserInteractionStatus.UpdatingMarkerBeginPoint:
                    if (editingMarker.DurationType == EventMarkerDurationType.Interval)
                    {
                        // During a drag, Begin may pass End. The reordering happens later, in
                        // CheckMarkerBeforeInsertOrUpdate.
                        editingMarker.Begin = clickPosition.CoerceValue(RecordingBegin, RecordingEnd);
                        UpdateMarkerGraphics();
                        SetOutOfPageBoudsMovingTimer(mousePositionX);
                    }
                    break;
                // A click-and-drag insert keeps Begin at the first click and moves only End, just
                // like dragging an existing end point.
                case UserInteractionStatus.InsertingMarkerWithClickAndDrag:
                case UserInteractionStatus.UpdatingMarkerEndPoint:
                    if (editingMarker.DurationType == EventMarkerDurationType.Interval)
                    {
                        editingMarker.End = clickPosition.CoerceValue(RecordingBegin, RecordingEnd);
                        UpdateMarkerGraphics();
                        SetOutOfPageBoudsMovingTimer(mousePositionX);
                    }
                    break;
                case UserInteractionStatus.UpdatingMarkerPosition:
                    if (editingMarker.DurationType == EventMarkerDurationType.Interval)
                    {
                        // Moving a whole interval keeps its length: the start is coerced with the
                        // length taken into account, and End is rebuilt from it. A zero-duration
                        // marker moves with Begin equal to End and stays inside its starting block
                        // when one is known.
                        TimeSpan oldInterval = editingMarker.End - editingMarker.Begin;

                        editingMarker.Begin = clickPosition.CoerceInterval(oldInterval, RecordingBegin, RecordingEnd);

                        editingMarker.End = editingMarker.Begin + oldInterval;
                    }
                    else
                    {
                        if (startingSection != null)
                        {
                            editingMarker.Begin = editingMarker.End = clickPosition.CoerceValue(startingSection.Begin, startingSection.End - oneSampleTimeInterval);
                        }
                        else
                        {
                            editingMarker.Begin = editingMarker.End = clickPosition.CoerceValue(RecordingBegin, RecordingEnd);
                        }
                    }
                    UpdateMarkerGraphics();
                    SetOutOfPageBoudsMovingTimer(mousePositionX);

                    break;
            }
        }

        /// <summary>
        /// Turns on auto-scroll when the pointer leaves the page horizontally, and records when
        /// that happened. While auto-scroll runs, a return inside the page stops it. Otherwise the
        /// page-ratio step grows with time spent outside. For example, 2.5 s outside gives 0.006,
        /// and more than 4 s gives 0.05. The start time is reset only when the timer is turned on.
        /// </summary>
        void SetOutOfPageBoudsMovingTimer(double mousePositionX)
        {
            if (outOfPageBoudsMovingTimer.IsEnabled)
            {
                if ((mousePositionX >= 0) && (mousePositionX <= RenderSize.Width))
                {
                    outOfPageBoudsMovingTimer.IsEnabled = false;
                    return;
                }

                TimeSpan delta = DateTime.Now - outOfPageBoudsMovingTimerStart;

                // <1 s -> every 0.1% of page length
                if (delta < TimeSpan.FromSeconds(1))
                {
                    outOfPageBoudsMovingTimerPageRatio = 0.001;
                    return;
                }

                // 1-2 s -> every 0.3% of page length
                if (delta < TimeSpan.FromSeconds(2))
                {
                    outOfPageBoudsMovingTimerPageRatio = 0.003;
                    return;
                }

                // 2-3 s -> every 0.6% of page length
                if (delta < TimeSpan.FromSeconds(3))
                {
                    outOfPageBoudsMovingTimerPageRatio = 0.006;
                    return;
                }

                // 3-4 s -> every 1% of page length
                if (delta < TimeSpan.FromSeconds(4))
                {
                    outOfPageBoudsMovingTimerPageRatio = 0.01;
                    return;
                }

                // > 4s -> every 5% of page length
                outOfPageBoudsMovingTimerPageRatio = 0.05;
                return;
            }

            if ((mousePositionX < 0) || (mousePositionX > RenderSize.Width))
            {
                outOfPageBoudsMovingTimerStart = DateTime.Now;
                outOfPageBoudsMovingTimer.IsEnabled = true;
            }
        }

        /// <summary>
        /// Cancels one level of pending work per call, in priority order: the temporary insertion
        /// marker, then the armed InsertionMarker, then an edit of an existing marker. Returns
        /// false when nothing was pending.
        /// </summary>
        bool BreakInsertionOperation()
        {
            if (TemporaryInsertionMarker != null)
            {
                // Clearing a temporary marker also abandons any drag it had started, releasing the
                // capture and the cursor override.
                TemporaryInsertionMarker = null;

                if ((userInteractionStatus != UserInteractionStatus.Idle) && (editingMarker != null))
                {
                    editingMarker = null;
                    userInteractionStatus = UserInteractionStatus.Idle;
                    Mouse.Capture(null);
                    Mouse.OverrideCursor = null;
                    UpdateMarkerGraphics();
                }

                return true;
            }

            if (InsertionMarker != null)
            {
                // With InsertionMarker armed, a first cancel during an insert only drops the
                // in-progress marker and leaves InsertionMarker armed. A second cancel, now in
                // Idle, disarms it.
                if (userInteractionStatus == UserInteractionStatus.Idle)
                {
                    InsertionMarker = null;
                }
                else
                {
                    editingMarker = null;
                    userInteractionStatus = UserInteractionStatus.Idle;
                    UpdateMarkerGraphics();
                }

                return true;
            }

            // Abandoning an edit just drops the clone, so the original marker keeps its bounds.
            // Redrawing then removes the dragged preview.
            if ((userInteractionStatus != UserInteractionStatus.Idle) && (editingMarker != null))
            {
                Mouse.Capture(null);
                Mouse.OverrideCursor = null;
                userInteractionStatus = UserInteractionStatus.Idle;
                editingMarker = null;
                UpdateMarkerGraphics();
                return true;
            }

            return false;
        }

        #endregion
    }
}
