/*
 * Handles the trace view's right-click popups and the marker edits that follow them. A
 * right-button press records position, line index and time. Then, according to
 * userInteractionStatus, it opens the time-measurement menu, the edit popup for a marker hit, a
 * note editor, or the insertion menu. The popup's key and close handlers finish or cancel the edit
 * and set the state back to Idle. FindMarker hit-tests the markerGraphics cached by
 * UpdateMarkerGraphics. Baseline and ruler overlays are drawn into separate layers. The sub-menu
 * builders create each category's buttons once.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using DevExpress.Mvvm;
using DevExpress.Mvvm.UI;
using DevExpress.Xpf.Bars;
using Zendeza.Controls.Core.Helpers;
using Zendeza.Controls.Core.Objects;
using Zendeza.Domain.Entities;
using Zendeza.Infrastructure.EegCommon.Events;
using Zendeza.Controls.Core.ViewModel;
using Zendeza.Domain.ExtensionMethods;
using Zendeza.Domain.Types;
using Zendeza.Framework.Utility;
using System.Windows.Threading;
using System.Resources;
using System.Runtime.CompilerServices;
using DevExpress.Xpf.Grid;
using System.Globalization;
using System.Windows.Media.Animation;

namespace Zendeza.Controls.Eeg {
	/// <summary>
	/// Interaction logic for EegView.xaml
	/// </summary>
	public partial class EegView : UserControl {
		#region Methods

		/// <summary>
		/// Return commits according to the state. A zero-duration insertion takes the typed text
		/// and is inserted at mouseDownDateTime. A text update sends the marker's ID and new text
		/// through CommandMarkerUpdate. The state goes back to Idle before the blank-text check,
		/// and a blank entry returns early, skipping ClosePopup and the clearing of
		/// TemporaryInsertionMarker.
		/// </summary>
		private void BarItemEditTextKeyDown(KeyEventArgs e) {
			switch (e.Key) {
				case Key.Return:
					if (userInteractionStatus == UserInteractionStatus.InsertingMarkerZeroDuration) {
						userInteractionStatus = UserInteractionStatus.Idle;
						Controls.Core.Objects.Marker marker = this.popupMenuEdit.Tag as Controls.Core.Objects.Marker;
						marker.Text = editText.EditValue as string;
						if (marker.Text.IsNullOrWhiteSpace()) {
							return;
						}
						this.InsertZeroDurationMarker(marker, mouseDownDateTime);
					}
					else if (userInteractionStatus == UserInteractionStatus.UpdatingMarkerText) {
						userInteractionStatus = UserInteractionStatus.Idle;
						var modifiedText = editText.EditValue as string;
						if (modifiedText.IsNullOrWhiteSpace()) {
							return;
						}
						if (CommandMarkerUpdate != null) {
							// The tuple is (marker ID, begin, end, text, -1). Begin and end both
							// use mouseDownDateTime, which the right-click handler set to the
							// marker's Begin.
							CommandMarkerUpdate.Execute(new Tuple<Guid, DateTime, DateTime, string, int>((this.popupMenuEdit.Tag as Controls.Core.Objects.Marker).ID, mouseDownDateTime, mouseDownDateTime, modifiedText, -1));
						}
					}
					this.popupMenuEdit.ClosePopup();
					break;

				case Key.Escape:
					if (userInteractionStatus.In(UserInteractionStatus.InsertingMarkerZeroDuration, UserInteractionStatus.UpdatingMarkerText)) {
						this.popupMenuEdit.ClosePopup();
						userInteractionStatus = UserInteractionStatus.Idle;
					}
					break;

				default:
					break;
			}
			// Every path except the blank-text returns reaches this line, so the temporary marker
			// is cleared even for keys that do nothing else.
			TemporaryInsertionMarker = null;
		}

		/// <summary>
		/// Position and line index are stored first because PopupPlacement and later handlers read
		/// them. A click on the time-measurement rectangle takes priority over everything else.
		/// </summary>
		protected override void OnMouseRightButtonDown(MouseButtonEventArgs e) {
			mouseDownPosition = e.GetPosition(this);

			Console.WriteLine($"OnMouseRightButtonDown {mouseDownPosition.X}");

			var line = Markers.Groups.LinePropertyFromMousePosition(mouseDownPosition.Y, this.RenderSize.Height);
			mouseDownLineIndex = line == null ? -1 : line.Index;

			// click on timer measurement
			if (rectTimeMeasurement.Contains(mouseDownPosition)) {
				BreakInsertionOperation();
				popupMenuTimeMeasurement.ShowPopup(this);
				return;
			}

			// Open edit popups are closed and the state goes back to Idle. During flag placement,
			// drag insertion or marker updates the right click is ignored.
			switch (userInteractionStatus) {
				case UserInteractionStatus.Idle:
					Mouse.OverrideCursor = null;
					break;
				case UserInteractionStatus.InsertingMarkerZeroDuration:
				case UserInteractionStatus.UpdatingMarkerText:
					userInteractionStatus = UserInteractionStatus.Idle;
					this.popupMenuEdit.ClosePopup();
					break;

				case UserInteractionStatus.InsertingMarkerFirstFlag:
				case UserInteractionStatus.InsertingMarkerSecondFlag:
				case UserInteractionStatus.InsertingMarkerWithClickAndDrag:
				case UserInteractionStatus.UpdatingMarkerBeginPoint:
				case UserInteractionStatus.UpdatingMarkerEndPoint:
				case UserInteractionStatus.UpdatingMarkerPosition:
					return; // just do nothing when mouse down in one of those state
				default:
					break;
			}

			MarkerZone markerZone;
			Core.Objects.Marker marker = null;
			// Passing true returns any editable marker under the cursor, without the event-type
			// filter used for left clicks.
			if (FindMarker(mouseDownPosition, out marker, out markerZone, true)) {
				if (TemporaryInsertionMarker != null) {
					// hide the temporary insertion marker
					TemporaryInsertionMarker = null;
				}

				// hide popup button when mouse right down
				HideBaseline();
				this.popupMenuEdit.Tag = marker;
				mouseDownDateTime = marker.Begin;
				// The popup edits at the marker's begin time, which the Return handler later
				// passes as both begin and end.
				ShowPopupEdit(marker, false);
			}
			else {
				if (IsEnabledEditing) {
					// With no marker hit, the X position is turned into a time within the page
					// from PageBegin, PageLength and the render width. Clicks outside the
					// recording are ignored.
					mouseDownDateTime = mouseDownPosition.X.CalculateCursorPosition(PageBegin, PageLength, this.RenderSize.Width);
					if (IsOutsideRecordingZone(mouseDownDateTime)) {
						return;
					}
					// Under locked editing only notes can be added. A template marker from the
					// Note definition goes into the popup's Tag and is shown as the temporary
					// marker while its text is typed.
					if (IsLockedEditing) {
						userInteractionStatus = UserInteractionStatus.InsertingMarkerZeroDuration;
						EventMarkerDefinition notesDefinition = EventMarkerDefinitions.Find(ev => ev.ID == Guid.Parse(EventMarkerDefinitionGuids.Note));
						this.popupMenuEdit.Tag = GetTemplateMarkerFromEventMarkerDefinition(notesDefinition, notesDefinition.UserSetting.Description);
						ShowPopupEdit(this.popupMenuEdit.Tag as Core.Objects.Marker, true);
						TemporaryInsertionMarker = this.popupMenuEdit.Tag as Core.Objects.Marker;
					}
					else {
						editingMarker = null;
						popupMenu.ShowPopup(this);
					}
				}
			}
		}

		private void popupMenuEdit_Opened(object sender, EventArgs e) {
			if (editText.IsVisible && editText.IsEnabled) {
				BarEditItemSelectAll(editText);
			}
		}

		/// <summary>
		/// Closing the popup any other way cancels an unfinished interaction: the temporary marker
		/// and mouse capture are released and the markers are redrawn with no editing marker. After
		/// a committed Return the state is already Idle, so nothing happens here.
		/// </summary>
		private void popupMenuEdit_Closed(object sender, EventArgs e) {
			if (userInteractionStatus != UserInteractionStatus.Idle) {
				userInteractionStatus = UserInteractionStatus.Idle;
				if (TemporaryInsertionMarker != null) {
					TemporaryInsertionMarker = null;
				}
				Mouse.Capture(null);
				editingMarker = null;
				UpdateMarkerGraphics();
			}
		}

		/// <summary>
		/// All three popups share one placement callback, so they open at the last mouse-down
		/// point.
		/// </summary>
		private void InitializeMarkersPopupMenus() {
			var popupPlacement = new CustomPopupPlacementCallback(this.PopupPlacement);
			this.popupMenuEdit.Placement = System.Windows.Controls.Primitives.PlacementMode.Custom;
			this.popupMenuEdit.CustomPopupPlacementCallback = popupPlacement;
			this.popupMenu.Placement = System.Windows.Controls.Primitives.PlacementMode.Custom;
			this.popupMenu.CustomPopupPlacementCallback = popupPlacement;
			this.popupMenuTimeMeasurement.Placement = System.Windows.Controls.Primitives.PlacementMode.Custom;
			this.popupMenuTimeMeasurement.CustomPopupPlacementCallback = popupPlacement;

			this.commandSelectedPopupButton = new DelegateCommand<Guid>(ExecuteCommandSelectedPopupButton);
			this.commandAssignToEvent = new DelegateCommand<Guid>(ExecuteCommandAssignToEvent);

		}

		private CustomPopupPlacement[] PopupPlacement(Size popupSize, Size targetSize, Point offset) {
			Console.WriteLine($"UserInteractionStatus {userInteractionStatus}, PopupPlacement {mouseDownPosition.X}");
			Point po = mouseDownPosition;
			// Custom placement points are in device pixels, so the stored device-independent
			// position is scaled by the DPI transform. At 150% scaling, X = 100 becomes 150.
			var source = PresentationSource.FromVisual(this);
			if (source != null) {
				// X & Y scale
				po = new Point(mouseDownPosition.X * source.CompositionTarget.TransformToDevice.M11,
					mouseDownPosition.Y * source.CompositionTarget.TransformToDevice.M22);
			}
			var placement1 = new CustomPopupPlacement(po, PopupPrimaryAxis.None);
			return new CustomPopupPlacement[] { placement1 };
		}

		/// <summary>
		/// Make sure that the text in popupbarEdite is fully selected
		/// </summary>
		private void BarEditItemSelectAll(BarEditItem editItem) {
			// Only the first link's editor is used. It is focused before SelectAll so the
			// selection applies to the active field.
			DevExpress.Xpf.Editors.BaseEdit baseEdit = (editItem.Links[0] as BarEditItemLink).Editor;
			if (baseEdit != null) {
				(baseEdit as UIElement).Focus();
				baseEdit.SelectAll();
			}
		}

		private void buttonAnnotationExpand_ItemClick(object sender, ItemClickEventArgs e) {
			IsMemoExpanded = !IsMemoExpanded;
			UpdateMarkerGraphics();
		}

		private void buttonAnnotationEdit_ItemClick(object sender, ItemClickEventArgs e) {
			// The popup's Tag holds the marker picked by the right click, and these item handlers
			// act on it.
			ModifyAnnotation(this.popupMenuEdit.Tag as Controls.Core.Objects.Marker);
		}

		private void buttonDelete_ItemClick(object sender, ItemClickEventArgs e) {
			if (CommandMarkerDelete != null) {
				editingMarker = null;
				userInteractionStatus = UserInteractionStatus.Idle;
				editText.IsVisible = false;
				CommandMarkerDelete.Execute((this.popupMenuEdit.Tag as Controls.Core.Objects.Marker).ID);
			}
		}

		private void buttonInfo_ItemClick(object sender, ItemClickEventArgs e) {
			if (CommandMarkerInfo != null) {
				CommandMarkerInfo.Execute((this.popupMenuEdit.Tag as Controls.Core.Objects.Marker).ID);
			}
		}

		/// <summary>
		/// Find the marker in the array controlling the input position
		/// </summary>
		/// <param name="mousePosition"></param>
		/// <param name="marker"></param>
		/// <param name="zone"></param>
		/// <param name="isRightButtonDown"></param>
		/// <returns></returns>
		bool FindMarker(Point mousePosition, out Controls.Core.Objects.Marker marker, out MarkerZone zone, bool isRightButtonDown = false) {
			// Outputs are reset first, so every false return leaves marker null and zone None.
			zone = MarkerZone.None;
			marker = null;
			if (Markers == null || Markers.DataObjects == null) {
				return false;
			}
			if (markerGraphics != null) {
				// Markers are tested in markerGraphics order and the first hit wins. Markers whose
				// CanEdit is false are skipped. Within a marker the left and right capture
				// rectangles are checked before the graphic and text rectangles, so where they
				// overlap an edge zone is reported.
				foreach (var mg in markerGraphics) {
					if (mg.Marker.CanEdit()) {
						if (mg.LeftCaptureRect.Contains(mousePosition)) {
							zone = MarkerZone.LeftRect;
							marker = mg.Marker;
							break;
						}
						else if (mg.RightCaptureRect.Contains(mousePosition)) {
							zone = MarkerZone.RightRect;
							marker = mg.Marker;
							break;
						}
						if (mg.GraphicRect.Contains(mousePosition)) {
							zone = MarkerZone.CenterRect;
							marker = mg.Marker;
							break;
						}
						else if (mg.TextRect.Contains(mousePosition)) {
							zone = MarkerZone.TextRect;
							marker = mg.Marker;
							break;
						}
					}
				}
				if (marker != null) {
					if (isRightButtonDown) {
						return true;
					}
					// For a left click, an active insertion marker (the temporary one first, then
					// InsertionMarker) limits hits to markers of the same event definition. A
					// marker of another type counts as no hit. Guid.Empty means no filter.
					var id = Guid.Empty;
					if (TemporaryInsertionMarker != null) {
						id = TemporaryInsertionMarker.EventDefinitionGuid;
					}
					else if (InsertionMarker != null) {
						id = InsertionMarker.EventDefinitionGuid;
					}
					if (id != Guid.Empty) {
						if (marker.EventDefinitionGuid == id) {
							return true;
						}
						else {
							marker = null;
							zone = MarkerZone.None;
							return false;
						}
					}
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// On OK with text that is not blank, an annotation of the given definition is inserted at
		/// mouseDownDateTime with zero duration, and the dialog's expanded state is kept for later
		/// use. Cancel or blank text only clears the temporary marker.
		/// </summary>
		private void InsertAnnotation(Guid eventDefinitionId) {
			AnnotationEditorViewModel vm = new AnnotationEditorViewModel { IsExpanded = IsMemoExpanded, ShowExpandedState = true };
			if (this.dialogService.ShowDialog(MessageButton.OKCancel, resMgr.GetString("StrCaptionDialogAnnotationInsert"), vm) == MessageResult.OK && !string.IsNullOrWhiteSpace(vm.Text)) {
				IsMemoExpanded = vm.IsExpanded;
				if (CommandMarkerInsert != null) {
					CommandMarkerInsert.Execute(new Tuple<Guid, DateTime, DateTime, string, int>(eventDefinitionId, mouseDownDateTime, mouseDownDateTime, vm.Text, -1));
				}
			}
			else {
				if (TemporaryInsertionMarker != null) {
					TemporaryInsertionMarker = null;
				}
			}
			// Editing marker and mouse capture are released in both outcomes.
			editingMarker = null;
			Mouse.Capture(null);
		}

		/// <summary>
		/// Clearing the text deletes the marker. Other text changes update it, keeping its begin
		/// and end. A change of the expanded state alone only redraws.
		/// </summary>
		private void ModifyAnnotation(Core.Objects.Marker marker) {
			AnnotationEditorViewModel vm = new AnnotationEditorViewModel { Text = marker.Text, IsExpanded = IsMemoExpanded, ShowExpandedState = true };
			if (this.dialogService.ShowDialog(MessageButton.OKCancel, resMgr.GetString("StrCaptionDialogAnnotationModify"), vm) == MessageResult.OK) {
				bool expandedStateChanged = (IsMemoExpanded != vm.IsExpanded);
				IsMemoExpanded = vm.IsExpanded;
				if (marker.Text != vm.Text) {
					if (string.IsNullOrWhiteSpace(vm.Text)) {
						if (CommandMarkerDelete != null) {
							CommandMarkerDelete.Execute(marker.ID);
						}
					}
					else {
						if (CommandMarkerUpdate != null) {
							CommandMarkerUpdate.Execute(new Tuple<Guid, DateTime, DateTime, string, int>(marker.ID, marker.Begin, marker.End, vm.Text, -1));
						}
					}
				}
				else if (expandedStateChanged) {
					UpdateMarkerGraphics();
				}
			}
		}

		/// <summary>
		/// Redraws the markers into their layer and caches the hit-test geometry FindMarker uses.
		/// It is skipped while the control has no size, so the previous cache stays.
		/// </summary>
		private void UpdateMarkerGraphics() {
			if (RenderSize.Width > 0 && RenderSize.Height > 0) {
				using (DrawingContext dc = lwDrawerMarkers.RenderOpen()) {
					markerGraphics = markersDrawer.Draw(dc, RenderSize, this.Markers, PageBegin, PageLength, IsMemoExpanded, editingMarker);
				}
			}
		}

		private void DrawBaseline(Point mousePosition) {
			if (popupMenu.IsOpen || popupMenuEdit.IsOpen) {
				return;
			}
			if (editingMarker != null && editingMarker.ReferenceType == EventMarkerReferenceType.None || Derivations == null || Derivations.Groups == null) {
				return;
			}
			if (mousePosition.X < 0 || mousePosition.X > RenderSize.Width) {
				return;
			}
			// A hovered line gets the baseline drawn; the highlight is updated even when none is
			// found, and null clears it.
			LineProperty lineProperty = Derivations.Groups.LinePropertyFromMousePosition(mousePosition.Y, RenderSize.Height);
			if (lineProperty != null) {
				DrawBaseline(lineProperty, mousePosition);
			}
			UpdateCurrentHilitedLines(lineProperty);
		}

		/// <summary>
		/// Opening and closing the layer with nothing drawn empties it.
		/// </summary>
		private void HideBaseline() {
			using (DrawingContext dc = lwDrawerBaseline.RenderOpen()) {
			}
		}

		private void DrawBaseline(LineProperty line, Point mousePosition = new Point()) {
			if (line != null) {
				using (DrawingContext dc = lwDrawerBaseline.RenderOpen()) {
					// Offset is a fraction of the height. It is rounded to a whole pixel and
					// shifted by half a pixel so the one-pixel line sits on a pixel row: offset
					// 0.25 at height 401 gives (int)(100.25 + 0.5) + 0.5 = 100.5.
					double y = (int)(line.Offset * RenderSize.Height + 0.5) + 0.5;
					dc.DrawLine(penBaseline, new Point(0, y), new Point(RenderSize.Width, y));
				}
			}
		}

		/// <summary>
		/// Draw the time and amplitude measurement ruler
		/// </summary>
		/// <param name="mousePosition">Current position of the mouse</param>
		private void DrawRuler(Point mousePosition) {
			DrawingContext dc;

			// With cursor movement off, or a (0,0) point, the ruler is redrawn at the last stored
			// position in the fixed-cursor layer. Otherwise the position is stored and the ruler
			// follows the mouse in the baseline layer.
			if (EnableCursorMovement == false || (mousePosition.X == 0 && mousePosition.Y == 0)) {
				mousePosition = cursorFixedPosition;
				dc = lwDrawerFixedCursor.RenderOpen();
			}
			else {
				cursorFixedPosition = mousePosition;
				dc = lwDrawerBaseline.RenderOpen();
			}
			int splitsNumber = 5;
			Typeface typeFace = new Typeface(this.FontFamily, FontStyles.Normal, FontWeights.Normal, FontStretches.Normal);
			double x, y;
			double textWidth;
			using (dc) {
				// The time covered by PixelPerCm pixels picks the ruler's span and major tick
				// count. For example, 150 ms gives a 1000 ms span with 5 ticks 200 ms apart.
				var timeSpan = PixelPerCm.WidthToTimeSpan(PageLength, RenderSize.Width);
				TimeSpan span;

				if (timeSpan <= TimeSpan.FromMilliseconds(50)) {
					span = TimeSpan.FromMilliseconds(250);
				}
				else if (timeSpan <= TimeSpan.FromMilliseconds(100)) {
					span = TimeSpan.FromMilliseconds(500);
				}
				else if (timeSpan <= TimeSpan.FromMilliseconds(200)) {
					span = TimeSpan.FromMilliseconds(1000);
				}
				else if (timeSpan <= TimeSpan.FromMilliseconds(250)) {
					span = TimeSpan.FromMilliseconds(1000);
					splitsNumber = 4;
				}
				else {
					span = TimeSpan.FromMilliseconds(1000);
					splitsNumber = 2;
				}

				textWidth = span.TimeSpanToWidth(PageLength, RenderSize.Width);

				var subTextWidth = 1.0 / splitsNumber;
				dc.DrawLine(penRuler, new Point((int)(mousePosition.X + 0.5) + 0.5, mousePosition.Y), new Point((int)(mousePosition.X + textWidth + 0.5) + 0.5, mousePosition.Y));
				double y1 = (int)(mousePosition.Y - 4 + 0.5) + 0.5;
				double y2 = (int)(mousePosition.Y + 4 + 0.5) + 0.5;
				FormattedText formattedText;
				// Each major tick gets a label on a white box, in ms below one second and in
				// seconds otherwise. With a 1000 ms span and 2 splits the labels read 500ms and
				// 1s.
				for (int i = 1; i <= splitsNumber; i++) {
					x = (int)(mousePosition.X + textWidth * subTextWidth * i + 0.5) + 0.5;
					dc.DrawLine(penRuler, new Point(x, y1), new Point(x, y2));
					var timeSpanMark = TimeSpan.FromSeconds(span.TotalSeconds * subTextWidth * i);
					formattedText = new FormattedText(timeSpanMark < TimeSpan.FromSeconds(1) ? $"{timeSpanMark.Milliseconds}ms":$"{timeSpanMark.TotalSeconds}s", CultureInfo.CurrentCulture, FlowDirection.LeftToRight, typeFace, this.RulerFontSize, brushRuler);
					dc.DrawRectangle(Brushes.White, null, new Rect(x - formattedText.Width / 2, mousePosition.Y + 4, formattedText.Width, formattedText.Height));
					dc.DrawText(formattedText, new Point(x - formattedText.Width / 2, mousePosition.Y + 4));
				}

				y1 = (int)(mousePosition.Y - 2 + 0.5) + 0.5;
				y2 = (int)(mousePosition.Y + 0.5) + 0.5;
				// Minor ticks split each major interval into five. Every fifth position is skipped
				// because a major tick already sits there.
				subTextWidth = 1.0 / (splitsNumber * 5);
				for (int i = 1; i < splitsNumber * 5; i++) {
					if (i % 5 != 0) {
						x = (int)(mousePosition.X + textWidth * subTextWidth * i + 0.5) + 0.5;
						dc.DrawLine(penRuler, new Point(x, y1), new Point(x, y2));
					}
				}
				// The vertical arm is one centimetre tall and is labelled with the master gain
				// value and unit; a short tick marks its midpoint.
				x = mousePosition.X;
				dc.DrawLine(penRuler, new Point(x, mousePosition.Y), new Point(x, mousePosition.Y - PixelPerCm * 1.0));
				for (int i = 1; i <= 1; i++) {
					y = (int)(mousePosition.Y - PixelPerCm * i + 0.5) + 0.5;
					dc.DrawLine(penRuler, new Point(x - 4, y), new Point(x + 4, y));
					formattedText = new FormattedText($"+{(int)i * MasterGain.Value} {MasterGain.UnitOfMeasure.GetString()}", CultureInfo.CurrentCulture, FlowDirection.LeftToRight, typeFace, this.RulerFontSize, brushRuler);
					dc.DrawRectangle(Brushes.White, null, new Rect(x - 6 - formattedText.Width, y - formattedText.Height / 2, formattedText.Width, formattedText.Height));
					dc.DrawText(formattedText, new Point(x - 6 - formattedText.Width, y - formattedText.Height / 2));
				}
				y = (int)(mousePosition.Y - PixelPerCm * 0.5 + 0.5) + 0.5;
				dc.DrawLine(penRuler, new Point(x, y), new Point(x + 2, y));
			}

		}

		private void UpdateCurrentHilitedLines(LineProperty line) {
			if (line != null && Derivations != null) {
				var group = Derivations.Groups.Find(g => g.LineProperties.Contains(line));
				// A collapsed group is drawn as one line, so all its indices are highlighted;
				// otherwise only the hovered line is.
				if (group.IsCollapsed) {
					CurrentHilitedLines = group.LineProperties.Select(l => l.Index).ToList();
				}
				else {
					CurrentHilitedLines = new List<int> { line.Index };
				}
			}
			else {
				CurrentHilitedLines = null;
			}
		}

		private void InitializePopupMenuForTemporaryInsertion(List<EventMarkerDefinition> eventMarkerDefinitions) {
			// Each sub-menu builder runs only when the list has entries, and each fills its
			// collection once.
			if (eventMarkerDefinitions != null && eventMarkerDefinitions.Count > 0) {
				// General
				InitializeSubMenuGeneral(eventMarkerDefinitions);
				// Observation
				InitializeSubMenuObservation(eventMarkerDefinitions);
				// Hfo
				InitializeSubMenuHfo(eventMarkerDefinitions);
				// Sleep Respiration
				InitializeSubMenuSleepRespiration(eventMarkerDefinitions);
				// Sleep Scoring
				InitializeSubMenuSleepScoring(eventMarkerDefinitions);
				// Custom Events
				InitializeSubMenuCustomEvents(eventMarkerDefinitions);
				// Reassignable All Line Interval Events
				InitializeSubMenuReassignableAllLineIntervalEvents(eventMarkerDefinitions);
			}
		}

		private void InitializeSubMenuGeneral(List<EventMarkerDefinition> eventMarkerDefinitions) {
			if (GeneralEvents != null) {
				return;
			}
			// General takes predefined definitions of the General category except the Observation
			// sub-category, which gets its own menu.
			var list = eventMarkerDefinitions.FindAll(ev => ev.IsPredefined && ev.SubCategoryDefinition.CategoryDefinition.ID == Guid.Parse(EventCategoryDefinitionGuids.General)
				&& ev.SubCategoryDefinition.ID != Guid.Parse(EventSubCategoryDefinitionGuids.Observation));
			GeneralEvents = new ObservableCollection<BarButtonItemViewModel>();
			foreach (var item in list) {
				// Each button carries the definition ID and the user's description and shares
				// commandSelectedPopupButton.
				GeneralEvents.Add(new BarButtonItemViewModel {
					ID = item.ID,
					Name = item.UserSetting.Description,
					AllowGlyphTheming = false,
					ImageResourceString = eventsUriPathPrefix + item.GetImageResourceString(),
					CommandSelected = commandSelectedPopupButton
				});
			}
		}
		
		private void InitializeSubMenuObservation(List<EventMarkerDefinition> eventMarkerDefinitions) {
			if (ObservationEvents != null) {
				return;
			}
			var list = eventMarkerDefinitions.FindAll(ev => ev.IsPredefined && ev.SubCategoryDefinition.ID == Guid.Parse(EventSubCategoryDefinitionGuids.Observation));
			ObservationEvents = new ObservableCollection<BarButtonItemViewModel>();
			foreach (var item in list) {
				// Unlike General, these buttons allow glyph theming.
				ObservationEvents.Add(new BarButtonItemViewModel {
					ID = item.ID,
					Name = item.UserSetting.Description,
					AllowGlyphTheming = true,
					ImageResourceString = eventsUriPathPrefix + item.GetImageResourceString(),
					CommandSelected = commandSelectedPopupButton
				});
			}
		}

		
		private void InitializeSubMenuHfo(List<EventMarkerDefinition> eventMarkerDefinitions) {
			if (HfoEvents != null) {
				return;
			}
			// Only predefined definitions in the default HFO sub-category are listed.
			var list = eventMarkerDefinitions.FindAll(ev => ev.IsPredefined && ev.SubCategoryDefinition.ID == Guid.Parse(EventSubCategoryDefinitionGuids.DefaultHfo));
			HfoEvents = new ObservableCollection<BarButtonItemViewModel>();
			foreach (var item in list) {
				HfoEvents.Add(new BarButtonItemViewModel {
					ID = item.ID,
					Name = item.UserSetting.Description,
					AllowGlyphTheming = true,
					ImageResourceString = eventsUriPathPrefix + item.GetImageResourceString(),
					CommandSelected = commandSelectedPopupButton
				});
			}
		}
		#endregion
	}
}
