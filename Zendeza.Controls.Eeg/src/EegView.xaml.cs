/*
 * Drives the view's mouse interaction as a state machine on userInteractionStatus. A left button
 * press records the position, time and line under the pointer. When idle, the press picks one
 * action from the modifier keys and from hit tests in a fixed order, usually capturing the mouse
 * and entering a moving, inserting, updating or measuring state. Mouse moves then update the
 * matching cursor, marker or page. The release commits the result through commands and returns to
 * Idle, and a change of page begin or length redraws every overlay against the new page.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Media;
using Zendeza.Controls.Core.Helpers;
using Zendeza.Controls.Core.Objects;
using Zendeza.Controls.Core.StaticData;
using Zendeza.Framework.Utility;
using Zendeza.Infrastructure.EegCommon.Events;

namespace Zendeza.Controls.Eeg
{
public partial class EegView : UserControl, IComponentConnector
{

/// <summary>
/// Hover feedback (baseline, time cursor, highlighted lines) is cleared on leave only while neither
/// popup is open. The override cursor is reset in every case.
/// </summary>
protected override void OnMouseLeave(MouseEventArgs e)

	{
		base.OnMouseLeave(e);
		isMouseInside = false;
		if (!popupMenuEdit.IsOpen && !popupMenu.IsOpen)
		{
			HideBaseline();
			IsTimeCursorVisible = false;
			CurrentHilitedLines = null;
		}
		Mouse.OverrideCursor = null;
	}

protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
	{
		// These values are read by later handlers: the double click handler, the popup insertions
		// and the drag states.
		mouseDownPosition = e.GetPosition(this);
		mouseDownDateTime = mouseDownPosition.X.PositionToDateTime(PageBegin, PageLength, RenderSize.Width);
		// -1 when no markers are set or no line lies under the pointer.
		mouseDownLineIndex = (!(Markers != null)) ? (-1) : (Markers.Groups.LinePropertyFromMousePosition(mouseDownPosition.Y, RenderSize.Height)?.Index ?? (-1));

		switch (userInteractionStatus)
		{
		case UserInteractionStatus.Idle:
			// The release position is later compared with this one to reject interval insertions
			// that did not move.
			firstFlagMouseDownPosition = mouseDownPosition;
			// Alt, Windows and the listed combinations do nothing; only Control, Shift or no
			// modifier start an action.
			switch (Keyboard.Modifiers)
			{
				case ModifierKeys.Alt:
				case ModifierKeys.Alt | ModifierKeys.Control:
				case ModifierKeys.Alt | ModifierKeys.Shift:
				case ModifierKeys.Control | ModifierKeys.Shift:
				case ModifierKeys.Alt | ModifierKeys.Control | ModifierKeys.Shift:
				case ModifierKeys.Windows:
					break;

				case ModifierKeys.Control:
					// With Control, a press in the advanced measurement band selects and drags
					// that band; anywhere else it pans the trace.
					if (IsMouseInsideAdvancedMeasureCursorBand(mouseDownPosition))
					{
						ChangeAdvancedMeasureCursorSelection(mouseDownPosition);
						StartMovingMeasureCursorBand(mouseDownPosition);
					}
					else
						StartMovingTrace();
					break;

				case ModifierKeys.None:
					// Hit tests run in this order and the first match wins. Where elements
					// overlap, the video cursor takes precedence over the amplitude map cursors,
					// those over the measurement cursors, and all of them over markers.
					if (IsMouseInsideVideoCursor(mouseDownPosition))
					{
						StartMovingVideoCursor();
						break;
					}
					if (IsMouseInsideAmplitudeMapCursorBand(mouseDownPosition))
					{
						StartMovingAmplitudeMapCursorBand(mouseDownPosition);
						break;
					}
					if (IsMouseInsideAmplitudeMapLeftCursor(mouseDownPosition))
					{
						StartMovingAmplitudeMapLeftCursor(mouseDownPosition);
						break;
					}
					if (IsMouseInsideAmplitudeMapRightCursor(mouseDownPosition))
					{
						StartMovingAmplitudeMapRightCursor(mouseDownPosition);
						break;
					}
					if (IsMouseInsideMeasureCursorBand(mouseDownPosition))
					{
						ChangeAdvancedMeasureCursorSelection(mouseDownPosition);
						StartMovingMeasureCursorBand(mouseDownPosition);
						break;
					}
					if (IsMouseInsideMeasureCursorLeftCursor(mouseDownPosition))
					{
						StartMovingMeasureCursorLeftCursor(mouseDownPosition);
						break;
					}
					if (IsMouseInsideMeasureCursorRightCursor(mouseDownPosition))
					{
						StartMovingMeasureCursorRightCursor(mouseDownPosition);
						break;
					}
					// Markers are tried next, and if they take the press the event is marked
					// handled. Otherwise, with advanced measurement on, a press on a trace line
					// starts a click-and-drag measurement.
					if (ManageMouseDownForMarkers(mouseDownPosition))
					{
						e.Handled = true;
						break;
					}
					else if (IsEnabledMeasureCursorAdvanced)
					{
						// The line comes from Traces here, not from Markers as above, and it
						// overwrites mouseDownLineIndex.
						var lineProperty = Traces.Groups.LinePropertyFromMousePosition(mouseDownPosition.Y, RenderSize.Height);
						if (lineProperty != null)
						{
							// Capture keeps move and release events coming to this control while
							// the drag goes outside it.
							Mouse.Capture(this);
							mouseDownLineIndex = (lineProperty != null) ? lineProperty.Index : (-1);
							userInteractionStatus = UserInteractionStatus.MeasuringWithClickAndDrag;
							advancedMeasureClikAndDragMarginLeft.X1 = advancedMeasureClikAndDragMarginLeft.X2 = mouseDownPosition.X;
							advancedMeasureClikAndDragMarginLeft.Visibility = Visibility.Visible;
							advancedMeasureClikAndDragMarginRight.X1 = advancedMeasureClikAndDragMarginRight.X2 = mouseDownPosition.X;
							advancedMeasureClikAndDragMarginRight.Visibility = Visibility.Visible;

							// The highlight height is the render height divided by the number of
							// baselines (at least 3), clamped to the line item limits and centered
							// on the line. With height 600, 10 baselines and offset 0.25,
							// lineHeight is 60 before clamping and the top is 150 - 30 = 120.
							var totalNumberOfBaselines = Math.Max(MeasureCursorMeasures.Groups.TotalNumberOfBaselines(), 3);
							var lineHeight = RenderSize.Height / totalNumberOfBaselines;
							lineHeight = lineHeight.CoerceValue(Constants.MinLineItemHeight, Constants.MaxLineItemHeight);
							var thickness = lineProperty.Offset * RenderSize.Height - lineHeight / 2;

							advancedMeasureClikAndDragRectangle.Height = lineHeight;
							Canvas.SetTop(advancedMeasureClikAndDragRectangle, thickness);

							Canvas.SetLeft(advancedMeasureClikAndDragRectangle, mouseDownPosition.X);
							advancedMeasureClikAndDragRectangle.Width = 0;
							advancedMeasureClikAndDragRectangle.Visibility = Visibility.Visible;

							IsTimeCursorVisible = false;
						}
					}
					break;

				case ModifierKeys.Shift:
					// Shift moves the video cursor to the clicked point without a drag.
					MoveVideoCursorToPoint(mouseDownPosition);
					break;
			}
			break;
		case UserInteractionStatus.InsertingMarkerZeroDuration:
			// A press while a zero-duration insertion awaits text cancels it: the editor hides,
			// the preview and editing marker are dropped, and the state returns to Idle.
			editText.IsVisible = false;
			editingMarker = null;
			userInteractionStatus = UserInteractionStatus.Idle;
			if (TemporaryInsertionMarker != null)
			{
				TemporaryInsertionMarker = null;
			}
			break;
		// Presses during these states are ignored here.
		case UserInteractionStatus.MovingVideoCursor:
		case UserInteractionStatus.MovingTrace:
		case UserInteractionStatus.MovingAmplitudeMapBand:
		case UserInteractionStatus.MovingAmplitudeMapRightMargin:
		case UserInteractionStatus.MovingAmplitudeMapLeftMargin:
		case UserInteractionStatus.MovingMeasureInterval:
		case UserInteractionStatus.MovingMeasureIntervalRightMargin:
		case UserInteractionStatus.MovingMeasureIntervalLeftMargin:
		case UserInteractionStatus.InsertingMarkerFirstFlag:
		case UserInteractionStatus.InsertingMarkerSecondFlag:
		case UserInteractionStatus.InsertingMarkerWithClickAndDrag:
		case UserInteractionStatus.UpdatingMarkerBeginPoint:
		case UserInteractionStatus.UpdatingMarkerEndPoint:
		case UserInteractionStatus.UpdatingMarkerPosition:
		case UserInteractionStatus.UpdatingMarkerText:
			break;

		}
	}

protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e)
		{
			// Ends the interaction started by the press, or moves it to its next step. The time
			// cursor is shown again after every release.
			switch (userInteractionStatus)
			{
				case UserInteractionStatus.Idle:
					// A plain click gives the view keyboard focus.
					Keyboard.Focus(this);
					break;

				case UserInteractionStatus.MovingVideoCursor:
					Mouse.OverrideCursor = null;
					userInteractionStatus = UserInteractionStatus.Idle;
					Mouse.Capture(null);
					break;

				case UserInteractionStatus.MovingTrace:
					Mouse.OverrideCursor = null;
					userInteractionStatus = UserInteractionStatus.Idle;
					Mouse.Capture(null);
					break;

				case UserInteractionStatus.MovingAmplitudeMapBand:
				case UserInteractionStatus.MovingAmplitudeMapRightMargin:
				case UserInteractionStatus.MovingAmplitudeMapLeftMargin:
					// Amplitude map positions are recomputed from the dragged pixel cursors before
					// the drag state is left.
					UpdateAmplitudeMapCursorPositions();
					Mouse.OverrideCursor = null;
					userInteractionStatus = UserInteractionStatus.Idle;
					Mouse.Capture(null);
					break;

				case UserInteractionStatus.MovingMeasureInterval:
				case UserInteractionStatus.MovingMeasureIntervalRightMargin:
				case UserInteractionStatus.MovingMeasureIntervalLeftMargin:
					Mouse.OverrideCursor = null;
					userInteractionStatus = UserInteractionStatus.Idle;
					Mouse.Capture(null);
					break;

				case UserInteractionStatus.InsertingMarkerFirstFlag:
					// Two-click insertions wait for a second press: the state moves on and
					// OnMouseMove makes the end follow the pointer. Other insertion types stay in
					// this state here.
					if (editingMarker != null)
					{
						if (editingMarker.InsertionType == Domain.Types.EventMarkerInsertionType.TwoClicks)
						{
							userInteractionStatus = UserInteractionStatus.InsertingMarkerSecondFlag;
						}
					}
					break;

				case UserInteractionStatus.InsertingMarkerSecondFlag:
				case UserInteractionStatus.InsertingMarkerWithClickAndDrag:
					System.Windows.Point MouseUpPosition = e.GetPosition(this);

					// Commits only when the release x differs from the first flag and begin
					// differs from end; otherwise the preview is discarded.
					if (MouseUpPosition.X != firstFlagMouseDownPosition.X && editingMarker != null &&
					   editingMarker.Begin != editingMarker.End)
					{
						// The check may return several markers to insert or none. With none,
						// nothing is inserted and the markers are redrawn.
						List<Marker> markersForCommand = CheckMarkerBeforeInsertOrUpdate(editingMarker);
						editingMarker = null;
						if (markersForCommand.Count > 0)
						{
							foreach (Marker marker in markersForCommand)
							{
								CommandMarkerInsert?.Execute(new Tuple<Guid, DateTime, DateTime, string, int>(marker.EventDefinitionGuid, marker.Begin, marker.End, marker.Text, marker.LineIndex));
							}
						}
						else
						{
							UpdateMarkerGraphics();
						}
						if (TemporaryInsertionMarker != null)
						{
							TemporaryInsertionMarker = null;
						}
						editingMarker = null;
					}
					else
					{
						editingMarker = null;
						UpdateMarkerGraphics();
					}
					userInteractionStatus = UserInteractionStatus.Idle;
					Mouse.Capture(null);
					break;

				case UserInteractionStatus.UpdatingMarkerBeginPoint:
				case UserInteractionStatus.UpdatingMarkerEndPoint:
				case UserInteractionStatus.UpdatingMarkerPosition:
					if (editingMarker != null)
					{
						// The first returned marker updates the existing marker by its ID. Any
						// further ones are inserted as new markers with their ID cleared first,
						// and the test against First() compares references.
						List<Marker> markersForCommand = CheckMarkerBeforeInsertOrUpdate(editingMarker);
						editingMarker = null;
						if (markersForCommand.Count > 0)
						{
							foreach (Marker marker in markersForCommand)
							{
								if (marker == markersForCommand.First())
								{
									CommandMarkerUpdate?.Execute(new Tuple<Guid, DateTime, DateTime, string, int>(marker.ID, marker.Begin, marker.End, marker.Text, marker.LineIndex));
								}
								else
								{
									marker.ID = Guid.Empty;
									CommandMarkerInsert?.Execute(new Tuple<Guid, DateTime, DateTime, string, int>(marker.EventDefinitionGuid, marker.Begin, marker.End, marker.Text, marker.LineIndex));
								}
							}
						}
						else
						{
							UpdateMarkerGraphics();
						}
					}
					// startingSection is cleared together with the state in every update case.
					startingSection = null;
					userInteractionStatus = UserInteractionStatus.Idle;
					Mouse.Capture(null);
					break;

				case UserInteractionStatus.MeasuringWithClickAndDrag:
				    // The overlay hides and the two x positions are ordered, so the drag may go
				    // either way. A drag of 1 px or less leaves the measurement unchanged.
				    Mouse.Capture(null);
					advancedMeasureClikAndDragMarginLeft.Visibility = Visibility.Hidden;
					advancedMeasureClikAndDragMarginRight.Visibility = Visibility.Hidden;
					advancedMeasureClikAndDragRectangle.Visibility = Visibility.Hidden;

					var upPoint = e.GetPosition(this);
					double x1 = 0, x2 = 0;
					if (upPoint.X > mouseDownPosition.X)
					{
						x1 = mouseDownPosition.X;
						x2 = upPoint.X;
					}
					else 
					{
						x1 = upPoint.X;
						x2 = mouseDownPosition.X;
					}

					if (Math.Abs(x1-x2) > 1)
					{
						// A new range clears the line selection and sets the left cursor from x1.
						// The right cursor comes from x2, kept at least
						// measureCursorMinDistanceCursors right of the left one and within the
						// width, with both snapped through sample positions. The line under the
						// original press is then selected.
						MeasureCursorSelectedLinesIndexes = null;

						measureCursorLeftCursor = x1.PositionToSamplePosition(RenderSize.Width, PageSamples);
						measureCursorRightCursor = x2
							.CoerceValue(measureCursorLeftCursor + measureCursorMinDistanceCursors, RenderSize.Width)
							.PositionToSamplePosition(RenderSize.Width, PageSamples);

						ChangeAdvancedMeasureCursorSelection(mouseDownPosition);

						UpdateAllMeasureCursorGraphics();
					}
					userInteractionStatus = UserInteractionStatus.Idle;
					break;
			}

			IsTimeCursorVisible = true;
		}

		/// <summary>
		/// Manage the movement of the cursors and the mouse cursor
		/// </summary>
		/// <param name="e"></param>
protected override void OnMouseMove(MouseEventArgs e)
		{
			Point currentMousePosition = e.GetPosition(this);
			// Over the measurement label the default pointer is used and no hover or drag handling
			// runs, even during a drag.
			if (rectTimeMeasurement.Contains(currentMousePosition))
			{
				Mouse.OverrideCursor = null;
				return;
			}

			switch (userInteractionStatus)
			{
				case UserInteractionStatus.Idle:
					// Idle hover updates stop while a popup is open, so the view stays as it was
					// when the popup opened.
					if (popupMenu.IsOpen || popupMenuEdit.IsOpen)
					{ return; }

					CursorPosition = e.GetPosition(this).X.CalculateCursorPosition(PageBegin, PageLength, this.RenderSize.Width);
					if (ShowRuler)
					{
						if (EnableCursorMovement)
							DrawRuler(currentMousePosition);
						else
							DrawBaseline(currentMousePosition);
					}
					else
					{
						// Opening and closing RenderOpen with nothing drawn replaces the fixed
						// cursor layer with an empty drawing.
						using (DrawingContext drawingContext = lwDrawerFixedCursor.RenderOpen())
						{
							//this clear the drawing context(ony if the ruler is not present)
						}
						DrawBaseline(currentMousePosition);
					}
					if (IsEnabledMeasureCursor || IsEnabledMeasureCursorAdvanced)
					{
						// Reset on every idle move; only the measurement band branch below sets a
						// line index again.
						measureCursorCurrentLineIndex = -1;
					}

					// The pointer shape follows the same priority as the hit tests on button
					// press, so it shows which element a press would act on.
					if (IsMouseInsideVideoCursor(currentMousePosition))
					{
						IsTimeCursorVisible = false;
						Mouse.OverrideCursor = videoCursorDragIcon;
					}
					else if (IsMouseInsideAmplitudeMapCursorBand(currentMousePosition))
					{
						Mouse.OverrideCursor = Cursors.ScrollWE;
						IsTimeCursorVisible = false;
					}
					else if (IsMouseInsideAmplitudeMapLeftCursor(currentMousePosition) || IsMouseInsideAmplitudeMapRightCursor(currentMousePosition))
					{
						Mouse.OverrideCursor = Cursors.SizeWE;
						IsTimeCursorVisible = false;
					}
					else if (IsMouseInsideMeasureCursorBand(currentMousePosition))
					{
						Mouse.OverrideCursor = Cursors.ScrollWE;
						IsTimeCursorVisible = false;
						measureCursorCurrentLineIndex = GetAdvancedMeasureCursorCurrentLineIndex(currentMousePosition);
					}
					else if (IsMouseInsideMeasureCursorLeftCursor(currentMousePosition) || IsMouseInsideMeasureCursorRightCursor(currentMousePosition))
					{
						Mouse.OverrideCursor = Cursors.SizeWE;
						IsTimeCursorVisible = false;
					}
					else if (IsEnabledEditing)
					{
						MarkerZone markerZone;
						Marker marker = null;
						if (FindMarker(currentMousePosition, out marker, out markerZone))
						{
							// When locked, only Note markers get an editing pointer.
							if (IsLockedEditing && marker.EventDefinitionGuid != Guid.Parse(EventMarkerDefinitionGuids.Note))
							{
								IsTimeCursorVisible = true;
								Mouse.OverrideCursor = null;
							}
							else
							{
								SetMouseCursor(marker, markerZone);
							}
						}
						else
						{
							IsTimeCursorVisible = true;
							Mouse.OverrideCursor = null;
						}
					}
					else
					{
						IsTimeCursorVisible = true;
						Mouse.OverrideCursor = null;
					}

					if (IsEnabledMeasureCursor || IsEnabledMeasureCursorAdvanced)
					{
						UpdateMeasureCursorHorizontalCursor();
					}

					break;

				case UserInteractionStatus.MovingVideoCursor:
					// Subtracting mouseDownDeltaTime keeps the cursor from jumping to the pointer.
					// The new begin is held so the whole cursor stays on the page and in the
					// recording, and it goes to CommandChangeVideoCursorPosition instead of being
					// stored here.
					var newVideoCursorBegin = (e.GetPosition(this).X.CalculateCursorPosition(PageBegin, PageLength, this.RenderSize.Width) - mouseDownDeltaTime)
						.CoerceValue(PageBegin, PageBegin + PageLength - videoCursorActualLength)
						.CoerceValue(RecordingBegin, RecordingEnd - videoCursorActualLength);
					CommandChangeVideoCursorPosition?.Execute(newVideoCursorBegin);
					break;

				case UserInteractionStatus.MovingTrace:
					// mouseDownDateTime - movingTraceTimeOffset equals PageBegin at the press, so
					// each move is measured from the original page instead of being accumulated.
					var deltaTime = mouseDownPosition.X - e.GetPosition(this).X;
					var newPageBegin = deltaTime.CalculateCursorPosition(mouseDownDateTime - movingTraceTimeOffset, PageLength, this.RenderSize.Width, PageSamples)
						.CoerceValue(RecordingBegin, RecordingEnd - PageLength);

					PageBegin = newPageBegin;
					break;

				case UserInteractionStatus.MovingMeasureInterval:
					// The interval keeps its width in samples, measureCursorDeltaSamples. The left
					// cursor is coerced against xMin, the position of PageSamples minus that
					// width, and the right cursor is recomputed from the left one's sample plus
					// the width.
					var xMin = (PageSamples - measureCursorDeltaSamples).SampleToPosition(RenderSize.Width, PageSamples);
					measureCursorLeftCursor = (currentMousePosition.X - dragDelta).CoerceValue(xMin).PositionToSamplePosition(RenderSize.Width, PageSamples);
					measureCursorRightCursor = (measureCursorLeftCursor.PositionToSample(RenderSize.Width, PageSamples) + measureCursorDeltaSamples).SampleToPosition(RenderSize.Width, PageSamples);
					UpdateAllMeasureCursorGraphics();
					break;

				case UserInteractionStatus.MovingMeasureIntervalRightMargin:
					// Each margin stays at least measureCursorMinDistanceCursors from the other;
					// the right one also stays within the width.
					measureCursorRightCursor = (currentMousePosition.X - dragDelta).CoerceValue(measureCursorLeftCursor + measureCursorMinDistanceCursors, RenderSize.Width).PositionToSamplePosition(RenderSize.Width, PageSamples);
					UpdateAllMeasureCursorGraphics();
					break;

				case UserInteractionStatus.MovingMeasureIntervalLeftMargin:
					measureCursorLeftCursor = (currentMousePosition.X - dragDelta).CoerceValue(measureCursorRightCursor - measureCursorMinDistanceCursors).PositionToSamplePosition(RenderSize.Width, PageSamples);
					UpdateAllMeasureCursorGraphics();
					break;

				case UserInteractionStatus.MovingAmplitudeMapBand:
					// amplitudeMapCursors[0] is the band's left edge, clamped to 0 .. width -
					// amplitudeMapDelta, and the cursors are spread again around the band center.
					// With width 1000 and delta 200, dragging to -30 gives 0 and a center at 100.
					amplitudeMapCursors[0] = (currentMousePosition.X - dragDelta);
					if (amplitudeMapCursors[0] < 0)
						amplitudeMapCursors[0] = 0;
					else if (amplitudeMapCursors[0] > RenderSize.Width - amplitudeMapDelta)
						amplitudeMapCursors[0] = RenderSize.Width - amplitudeMapDelta;
					DisplaceUniformAmplitudeMapCursors(amplitudeMapCursors[0] + amplitudeMapDelta / 2, amplitudeMapDelta);
					UpdateAmplitudeMapCursorGraphics();
					break;

				case UserInteractionStatus.MovingAmplitudeMapLeftMargin:
					amplitudeMapCursors[0] = (currentMousePosition.X - dragDelta);

					// A single cursor only has to stay one pixel inside each edge. With several,
					// the first stays at least 20 px left of the last, and all are spread
					// uniformly over the new span.
					if (amplitudeMapCursors.Length == 1)
					{
						amplitudeMapCursors[0] = amplitudeMapCursors[0].CoerceValue(1, RenderSize.Width - 1);
					}
					else
					{
						amplitudeMapCursors[0] = amplitudeMapCursors[0].CoerceValue(1, amplitudeMapCursors.Last() - 20);
						var newDelta = amplitudeMapCursors.Last() - amplitudeMapCursors.First();
						DisplaceUniformAmplitudeMapCursors(amplitudeMapCursors[0] + newDelta / 2, newDelta);
					}
					UpdateAmplitudeMapCursorGraphics();
					break;

				case UserInteractionStatus.MovingAmplitudeMapRightMargin:
					// The last cursor stays at least 20 px right of the first and within width -
					// 1, then the set is spread over the new span.
					amplitudeMapCursors[amplitudeMapCursors.Length - 1] = (currentMousePosition.X - dragDelta).CoerceValue(amplitudeMapCursors[0] + 20, RenderSize.Width - 1);
					var newDelta1 = amplitudeMapCursors.Last() - amplitudeMapCursors.First();
					DisplaceUniformAmplitudeMapCursors(amplitudeMapCursors[0] + newDelta1 / 2, newDelta1);
					UpdateAmplitudeMapCursorGraphics();
					break;

				case UserInteractionStatus.InsertingMarkerFirstFlag:
				case UserInteractionStatus.InsertingMarkerWithClickAndDrag:
				case UserInteractionStatus.UpdatingMarkerBeginPoint:
				case UserInteractionStatus.UpdatingMarkerEndPoint:
				case UserInteractionStatus.UpdatingMarkerPosition:
					UpdateClickAndDrag(currentMousePosition.X);
					break;

				case UserInteractionStatus.InsertingMarkerSecondFlag:
					// While an interval waits for its second click, its end follows the pointer
					// and stays inside the recording.
					if (editingMarker != null && editingMarker.DurationType == Domain.Types.EventMarkerDurationType.Interval)
					{
						var mouseTime = e.GetPosition(this).X.CalculateCursorPosition(PageBegin, PageLength, this.RenderSize.Width) - mouseDownDeltaTime;
						editingMarker.End = mouseTime.CoerceValue(RecordingBegin, RecordingEnd);
						UpdateMarkerGraphics();
					}
					break;

				case UserInteractionStatus.MeasuringWithClickAndDrag:
					// The right margin line follows the pointer, and the rectangle spans both x
					// positions whichever way the drag goes.
					advancedMeasureClikAndDragMarginRight.X1 = advancedMeasureClikAndDragMarginRight.X2 = currentMousePosition.X;
					var x = Math.Min(mouseDownPosition.X, currentMousePosition.X);
					var x3 = Math.Max(mouseDownPosition.X, currentMousePosition.X);
					advancedMeasureClikAndDragRectangle.Width = x3 - x;
					Canvas.SetLeft(advancedMeasureClikAndDragRectangle, x);

					break;
			}
		}

		/// <summary>
		/// Redraws everything tied to page time after a scroll. CursorPosition is recomputed
		/// because the time under a still pointer has changed.
		/// </summary>
		private void OnChangedPageBegin()
		{
			// Move the VideoCursor over the trace
			if (ShowVideoCursor)
			{
				UpdateVideoCursorGraphics();
			}

			if (IsEnabledMeasureCursor || IsEnabledMeasureCursorAdvanced)
				UpdateAllMeasureCursorGraphics();

			// Move the amplitude map cursors over the trace
			if (ShowAmplitudeMapCursors)
			{
				UpdateAmplitudeMapCursorPositions();
			}
			var mousePosition = Mouse.GetPosition(this);
			CursorPosition = mousePosition.X.CalculateCursorPosition(PageBegin, PageLength, this.RenderSize.Width);

			// The page can scroll while a two-click interval waits for its end, so the end moves
			// to the time now under the pointer.
			if (userInteractionStatus == UserInteractionStatus.InsertingMarkerSecondFlag)
			{
				var position = Mouse.GetPosition(this);
				if (editingMarker != null && editingMarker.DurationType == Domain.Types.EventMarkerDurationType.Interval)
				{
					var mouseTime = position.X.CalculateCursorPosition(PageBegin, PageLength, this.RenderSize.Width) - mouseDownDeltaTime;
					editingMarker.End = mouseTime.CoerceValue(RecordingBegin, RecordingEnd);
					UpdateMarkerGraphics();
				}
			}

			// Redraw all the markers
			UpdateMarkerGraphics();

			// Update time measurement
			UpdateTimeMeasurementGraphics();

			DrawReductionPreview();

			DrawSessions();
		}

		/// <summary>
		/// Same redraws as after a scroll, plus the ruler. The ruler is drawn at the fixed cursor
		/// position when cursor movement is enabled and at the origin otherwise.
		/// </summary>
		private void OnChangedPageLength()
		{
			// Move the VideoCursor over the trace
			if (ShowVideoCursor)
			{
				UpdateVideoCursorGraphics();
			}

			if (IsEnabledMeasureCursor || IsEnabledMeasureCursorAdvanced)
				UpdateAllMeasureCursorGraphics();

			// Move the amplitude map cursors over the trace
			if (ShowAmplitudeMapCursors)
			{
				UpdateAmplitudeMapCursorPositions();
			}
			var position = Mouse.GetPosition(this);
			CursorPosition = position.X.CalculateCursorPosition(PageBegin, PageLength, this.RenderSize.Width);

			// Redraw all the markers
			UpdateMarkerGraphics();

			// Update time measurement
			UpdateTimeMeasurementGraphics();

			DrawReductionPreview();

			DrawSessions();

			if (ShowRuler)
			{
				if (EnableCursorMovement)
					DrawRuler(cursorFixedPosition);
				else
					DrawRuler(new Point());
			}
		}

		/// <summary>
		/// EnableCursorMovement is reached from this static callback without an instance, so it is
		/// static and shared by every EegView. Hiding the ruler re-enables cursor movement for all
		/// views and clears this view's fixed cursor layer.
		/// </summary>
		private static void OnPropertyChangedDisableCursor(DependencyObject obj, DependencyPropertyChangedEventArgs e)
		{
			EegView eegView = obj as EegView;
			if (eegView.ShowRuler == false)
			{
				EnableCursorMovement = true;
				using (DrawingContext drawingContext = eegView.lwDrawerFixedCursor.RenderOpen())
				{
					//this clear the drawing context(ony if the ruler is not present)
				}
			}
		}

		#region private methods

		/// <summary>
		/// Start moving the trace
		/// </summary>
		private void StartMovingTrace()
		{
			// Storing the pointer's offset from the page start lets the MovingTrace state rebuild
			// the page start of the press.
			movingTraceTimeOffset = mouseDownDateTime - PageBegin;
			userInteractionStatus = UserInteractionStatus.MovingTrace;
			IsTimeCursorVisible = false;
			Mouse.OverrideCursor = Cursors.Hand;
			Mouse.Capture(this);
		}

		/// <summary>
		/// Start moving the video cursor
		/// </summary>
		private void StartMovingVideoCursor()
		{
			IsTimeCursorVisible = false;
			Mouse.OverrideCursor = videoCursorDragIcon;
			Mouse.Capture(this);
			// The offset between the time under the pointer and the video cursor is subtracted on
			// every move, so the cursor keeps its grab point.
			mouseDownDeltaTime = mouseDownPosition.X.CalculateCursorPosition(PageBegin, PageLength, this.RenderSize.Width) - VideoCursorPosition;
			userInteractionStatus = UserInteractionStatus.MovingVideoCursor;
		}
		#endregion
	}
}
