/*
 * Builds the popup submenus of event marker definitions, turns a submenu pick into a marker
 * insertion, and sets up the marker edit popup for inserting or updating. A pick in the
 * respiration, scoring or custom submenu reaches ExecuteCommandSelectedPopupButton. Depending on
 * the definition, that method inserts a one-click marker at mouseDownDateTime through
 * CommandMarkerInsert, opens the edit popup on a template from
 * GetTemplateMarkerFromEventMarkerDefinition, or stores the template in TemporaryInsertionMarker.
 * Double clicks place two time measurement cursors, which UpdateTimeMeasurementGraphics draws with
 * arrows and a distance label. The reassign submenu turns the measured span into an all-lines
 * interval marker and then clears the cursors.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using DevExpress.Xpf.Bars;
using Common.Logging;
using Zendeza.Controls.Core.Objects;
using Zendeza.Controls.Core.ViewModel;
using Zendeza.Domain;
using Zendeza.Domain.Entities;
using Zendeza.Domain.ExtensionMethods;
using Zendeza.Domain.Types;
using Zendeza.Framework.Filtering;
using Zendeza.Framework.Graphics.Extensions;
using Zendeza.Framework.Reduction;
using Zendeza.Framework.Utility;
using Zendeza.Infrastructure.EegCommon;
using Zendeza.Infrastructure.EegCommon.Events;
using Zendeza.Services.Eeg;
using Size = System.Windows.Size;
using Zendeza.Controls.Core.Helpers;
using System.Windows.Media.Effects;
using System.Windows.Threading;
using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Editors.Settings;
using Zendeza.Domain.Core.Entities;
using DevExpress.Xpf.Core;

namespace Zendeza.Controls.Eeg
{
    public partial class EegView : UserControl
    {
        #region Private methods
        /// <summary>
        /// Builds the respiration submenu once, from the predefined definitions of the respiration
        /// subcategory. Later calls return at once, so definition changes made after the first call
        /// do not reach this list. Each entry carries the definition ID and is wired to
        /// commandSelectedPopupButton.
        /// </summary>
        private void InitializeSubMenuSleepRespiration(List<EventMarkerDefinition> eventMarkerDefinitions)
        {
            if (SleepRespirationEvents != null) // It has already been initialized
                return;
            // The predicate reads SubCategoryDefinition.ID on every predefined definition, so each
            // of them must have a subcategory set.
            List<EventMarkerDefinition> items = eventMarkerDefinitions.FindAll(
                ev => ev.IsPredefined && ev.SubCategoryDefinition.ID == Guid.Parse(EventSubCategoryDefinitionGuids.Respiration));
            SleepRespirationEvents = new ObservableCollection<BarButtonItemViewModel>();
            foreach (EventMarkerDefinition item in items)
            {
                BarButtonItemViewModel b = new BarButtonItemViewModel
                {
                    ID = item.ID,
                    Name = item.UserSetting.Description,
                    AllowGlyphTheming = true,
                    ImageResourceString = eventsUriPathPrefix + item.GetImageResourceString(),
                    CommandSelected = commandSelectedPopupButton
                };
                SleepRespirationEvents.Add(b);
            }
        }
        /// <summary>
        /// Same pattern as the respiration submenu, for the predefined definitions of the scoring
        /// subcategory: built on the first call only.
        /// </summary>
        private void InitializeSubMenuSleepScoring(List<EventMarkerDefinition> eventMarkerDefinitions)
        {
            if (SleepScoringEvents != null) // It has already been initialized
                return;
            List<EventMarkerDefinition> items = eventMarkerDefinitions.FindAll(
                ev => ev.IsPredefined && ev.SubCategoryDefinition.ID == Guid.Parse(EventSubCategoryDefinitionGuids.Scoring));
            SleepScoringEvents = new ObservableCollection<BarButtonItemViewModel>();
            foreach (EventMarkerDefinition item in items)
            {
                BarButtonItemViewModel b = new BarButtonItemViewModel
                {
                    ID = item.ID,
                    Name = item.UserSetting.Description,
                    AllowGlyphTheming = true,
                    ImageResourceString = eventsUriPathPrefix + item.GetImageResourceString(),
                    CommandSelected = commandSelectedPopupButton
                };
                SleepScoringEvents.Add(b);
            }
        }
        /// <summary>
        /// Unlike the predefined submenus, the custom list is rebuilt on every call. The same
        /// collection instance is cleared and refilled, so anything bound to CustomEvents sees the
        /// new items without a new collection being assigned.
        /// </summary>
        private void InitializeSubMenuCustomEvents(List<EventMarkerDefinition> eventMarkerDefinitions)
        {
            if (CustomEvents == null) // It has not yet been initialized
                CustomEvents = new ObservableCollection<BarButtonItemViewModel>();
            CustomEvents.Clear();
            List<EventMarkerDefinition> items = eventMarkerDefinitions.FindAll(
                ev => !ev.IsPredefined);
            foreach (EventMarkerDefinition item in items)
            {
                // IsEnabled is set only for custom entries: a definition whose CanInsert is false
                // still appears in the menu but is disabled.
                BarButtonItemViewModel b = new BarButtonItemViewModel
                {
                    ID = item.ID,
                    Name = item.UserSetting.Description,
                    IsEnabled = item.CanInsert,
                    AllowGlyphTheming = true,
                    ImageResourceString = eventsUriPathPrefix + item.GetImageResourceString(),
                    CommandSelected = commandSelectedPopupButton
                };
                CustomEvents.Add(b);
            }
        }
        /// <summary>
        /// Reaction to interactive insertion of a new marker: the user intends to insert a new one
        /// </summary>
        /// <param name="eventDefinitionId"></param>
        private void ExecuteCommandSelectedPopupButton(Guid eventDefinitionId)
        {
            // Resolves the picked definition, then chooses the insertion path from its duration
            // type, visualization type and text type. Combinations not listed in the switches do
            // nothing.
            EventMarkerDefinition item = EventMarkerDefinitions.Find(
                ev => ev.ID == eventDefinitionId);
            switch (item.DurationType)
            {
                case EventMarkerDurationType.ZeroDuration:
                    switch (item.UserSetting.VisualizationType)
                    {
                        case EventMarkerVisualizationType.Graphic:
                        case EventMarkerVisualizationType.TextAndGraphic:
                            switch (item.TextType)
                            {
                                case EventMarkerTextType.Alphanumeric:
                                case EventMarkerTextType.Numeric:
                                    // Alphanumeric and numeric texts need user input. The template
                                    // becomes the insertion preview and the state moves to
                                    // InsertingMarkerZeroDuration. The popup then opens on a
                                    // second template whose initial text is the description
                                    // (alphanumeric) or "0" (numeric), and popupMenuEdit.Tag keeps
                                    // that marker.
                                    TemporaryInsertionMarker = GetTemplateMarkerFromEventMarkerDefinition(item);
                                    userInteractionStatus = UserInteractionStatus.InsertingMarkerZeroDuration;
                                    popupMenuEdit.Tag = GetTemplateMarkerFromEventMarkerDefinition(item, item.TextType == EventMarkerTextType.Alphanumeric ? item.UserSetting.Description : "0");
                                    ShowPopupEdit(popupMenuEdit.Tag as Marker, true);
                                    break;
                                case EventMarkerTextType.Memo:
                                    // Memo texts are handed to InsertAnnotation with the
                                    // definition ID instead of being edited in the popup.
                                    InsertAnnotation(eventDefinitionId);
                                    break;
                                case EventMarkerTextType.FromDefinitionDescription:
                                    // Text taken from the description needs no input, so the
                                    // marker is inserted at once at the time of the last left
                                    // button press. InsertZeroDurationMarker throws unless the
                                    // definition uses one-click insertion.
                                    InsertZeroDurationMarker(GetTemplateMarkerFromEventMarkerDefinition(item, item.UserSetting.Description), mouseDownDateTime);
                                    break;
                            }
                            break;
                        case EventMarkerVisualizationType.Text:
                            // Text-only markers are inserted at once with the description as text,
                            // whatever their text type.
                            InsertZeroDurationMarker(GetTemplateMarkerFromEventMarkerDefinition(item, item.UserSetting.Description), mouseDownDateTime);
                            break;
                    }

                    break;
                case EventMarkerDurationType.Interval:
                    // Nothing is sent to CommandMarkerInsert for intervals here; only the template
                    // is stored in TemporaryInsertionMarker.
                    TemporaryInsertionMarker = GetTemplateMarkerFromEventMarkerDefinition(item);
                    break;
            }
        }
        /// <summary>
        /// Sets which popup controls are visible and enabled for the marker, then opens
        /// popupMenuEdit. forInsertion separates a marker about to be inserted from an existing
        /// one, and for a new marker the delete and info buttons are hidden.
        /// </summary>
        private void ShowPopupEdit(Marker marker, bool forInsertion)
        {
            if (IsEnabledEditing)
            {
                // Note markers stay editable even when IsLockedEditing is set, and their delete
                // button is enabled without consulting CanDelete.
                if (marker.EventDefinitionGuid == Guid.Parse(EventMarkerDefinitionGuids.Note))
                {
                    editText.IsVisible = true;
                    editText.IsEnabled = true;
                    buttonAnnotationEdit.IsVisible = false;
                    buttonAnnotationExpand.IsVisible = false;
                    if (forInsertion)
                    {
                        buttonDelete.IsVisible = false;
                        buttonInfo.IsVisible = false;
                        userInteractionStatus = UserInteractionStatus.InsertingMarkerZeroDuration;
                    }
                    else
                    {
                        buttonDelete.IsVisible = true;
                        buttonDelete.IsEnabled = true;
                        buttonInfo.IsVisible = true;
                        userInteractionStatus = UserInteractionStatus.UpdatingMarkerText;
                    }
                }
                else
                {
                    // The expand/collapse button exists only for memo markers, and its caption
                    // follows IsMemoExpanded.
                    buttonAnnotationExpand.IsVisible = (marker.TextType == EventMarkerTextType.Memo);
                    if (buttonAnnotationExpand.IsVisible)
                        buttonAnnotationExpand.Content = IsMemoExpanded ? resMgr.GetString("MarkersPanelPopupButtonAnnotationCollapse") : resMgr.GetString("MarkersPanelPopupButtonAnnotationExpand");
                    // When locked, a non-note marker can only be inspected: the text editor,
                    // annotation edit and delete are hidden, and only info stays visible.
                    if (IsLockedEditing)
                    {
                        editText.IsVisible = false;
                        buttonAnnotationEdit.IsVisible = false;
                        buttonDelete.IsVisible = false;
                        buttonInfo.IsVisible = true;
                    }
                    else
                    {
                        // The inline editor appears only for alphanumeric and numeric texts.
                        editText.IsVisible = marker.TextType.In(EventMarkerTextType.Alphanumeric, EventMarkerTextType.Numeric);
                        if (forInsertion)
                        {
                            buttonAnnotationEdit.IsVisible = false;
                            buttonDelete.IsVisible = false;
                            buttonInfo.IsVisible = false;
                        }
                        else
                        {
                            buttonAnnotationEdit.IsVisible = (marker.TextType == EventMarkerTextType.Memo);
                            buttonDelete.IsVisible = true;
                            // Delete is shown for every existing marker but is enabled only if the
                            // marker allows deletion.
                            buttonDelete.IsEnabled = marker.CanDelete;
                            buttonInfo.IsVisible = true;
                        }
                    }
                }
                // The editor and its settings are shared by every marker the popup shows, so the
                // mask and length are set afresh each time instead of relying on the previous
                // popup.
                if (editText.IsVisible)
                {
                    // Repeats the state choice for the non-note branch; for note markers it gives
                    // the same state as set above.
                    userInteractionStatus = forInsertion ? UserInteractionStatus.InsertingMarkerZeroDuration : UserInteractionStatus.UpdatingMarkerText;
                    var settings = editText.EditSettings as TextEditSettings;
                    // The value is cleared before the mask changes and the marker text is assigned
                    // only afterwards, so the previous marker's text is never held under the new
                    // mask.
                    editText.EditValue = string.Empty;
                    editText.IsEnabled = marker.CanUpdateText;
                    switch (marker.TextType)
                    {
                        case EventMarkerTextType.Alphanumeric:
                            settings.MaskType = MaskType.None;
                            settings.Mask = string.Empty;
                            // Only notes get a length limit, MaxLengthNote. Other alphanumeric
                            // texts have MaxLength reset to 0, so a limit left over from a note is
                            // not carried over.
                            if (marker.EventDefinitionGuid == Guid.Parse(EventMarkerDefinitionGuids.Note))
                                settings.MaxLength = MaxLengthNote;
                            else
                                settings.MaxLength = 0;
                            break;
                        case EventMarkerTextType.Numeric:
                            settings.MaskType = MaskType.Numeric;
                            settings.MaxLength = 0;
                            // Digital triggers use "###0", plain integer digits with no group
                            // separator. Other numeric markers use "N0", an integer shown with the
                            // culture's group separators, as in .NET numeric format strings.
                            if (marker.EventDefinitionGuid == Guid.Parse(EventMarkerDefinitionGuids.DigitalTrigger))
                                settings.Mask = "###0";
                            else
                                settings.Mask = "N0";
                            break;
                    }
                    editText.EditValue = marker.Text;
                }
            }
            else
            {
                // With editing disabled only the info button remains, and the popup is still
                // shown.
                editText.IsVisible = false;
                buttonAnnotationExpand.IsVisible = false;
                buttonAnnotationEdit.IsVisible = false;
                buttonDelete.IsVisible = false;
                buttonInfo.IsVisible = true;
            }
            popupMenuEdit.ShowPopup(this);
        }
        /// <summary>
        /// Inserts a new zero-duration marker in the recording.
        /// Only for marker definitions acceptable as 1-click insertable. An exception is raised otherwise.
        /// </summary>
        /// <param name="marker"></param>
        /// <param name="position"></param>
        private void InsertZeroDurationMarker(Marker marker, DateTime position)
        {
            // When no insert command is bound, nothing is sent and the insertion type is not
            // checked.
            if (CommandMarkerInsert != null)
            {
                if (marker.InsertionType != EventMarkerInsertionType.OneClick)
                    throw new InvalidOperationException(string.Format("0-duration graphic events must use 1-click insertion"));
                // The tuple holds definition ID, begin, end, text and line index. Begin and end
                // are both position, and all-lines markers get line index -1 instead of the line
                // under the last press.
                CommandMarkerInsert.Execute(new Tuple<Guid, DateTime, DateTime, string, int>(marker.EventDefinitionGuid, position, position, marker.Text, marker.ReferenceType == EventMarkerReferenceType.AllLines ? -1 : mouseDownLineIndex));
            }
        }
        /// <summary>
        /// Builds an unsaved marker from a definition and its user settings, converting the ARGB
        /// colors to WPF colors. Begin, End, ID and LineIndex are left at their defaults for the
        /// caller to fill in, and text defaults to an empty string.
        /// </summary>
        private Marker GetTemplateMarkerFromEventMarkerDefinition(EventMarkerDefinition eventMarkerDefinition, string text = "")
        {
            Marker marker = new Marker
            {
                EventDefinitionGuid = eventMarkerDefinition.ID,
                Name = eventMarkerDefinition.Name,
                Description = eventMarkerDefinition.UserSetting.Description,
                IsPredefined = eventMarkerDefinition.IsPredefined,
                IsDefinitionAdjustable = eventMarkerDefinition.IsDefinitionAdjustable,
                CanInsert = eventMarkerDefinition.CanInsert,
                CanDelete = eventMarkerDefinition.CanDelete,
                CanUpdateText = eventMarkerDefinition.CanUpdateText,
                CanUpdatePosition = eventMarkerDefinition.CanUpdatePosition,
                CanReassign = eventMarkerDefinition.CanReassign,
                ReferenceType = eventMarkerDefinition.ReferenceType,
                DurationType = eventMarkerDefinition.DurationType,
                VisualizationType = eventMarkerDefinition.UserSetting.VisualizationType,
                Text = text,
                TextType = eventMarkerDefinition.TextType,
                TextColor = eventMarkerDefinition.UserSetting.TextArgbColor.ToWpfColor(),
                TextVerticalAlignment = eventMarkerDefinition.UserSetting.TextPositionType,
                FontFamily = eventMarkerDefinition.UserSetting.FontFamily,
                FontSize = eventMarkerDefinition.UserSetting.FontSize,
                FontItalic = eventMarkerDefinition.UserSetting.FontItalic,
                FontBold = eventMarkerDefinition.UserSetting.FontBold,
                GraphicType = eventMarkerDefinition.UserSetting.GraphicType,
                GraphicColor = eventMarkerDefinition.UserSetting.GraphicArgbColor.ToWpfColor(),
                InsertionType = eventMarkerDefinition.InsertionType,
                FixedInsertionDuration = eventMarkerDefinition.FixedInsertionDuration,
            };
            return marker;
        }
        #endregion
        #region Copies from EegPainter
        /// <summary>
        /// Creates frozen pens and a frozen brush for the baseline and the ruler. Frozen objects
        /// cannot change afterwards, so a new BaselineColor or TimeCursorColor takes effect only
        /// through another call.
        /// </summary>
        private void InitializeBaselineGraphics()
        {
            penBaseline = new Pen(new SolidColorBrush(BaselineColor).GetAsFrozen() as Brush, 1.0);
            // Dash and gap lengths in a WPF DashStyle are multiples of the pen thickness, so at
            // 1.0 this draws 2 px and skips 6 px.
            penBaseline.DashStyle = new DashStyle(new DoubleCollection { 2, 6 }, 0);
            penBaseline.Freeze();
            Brush brush = new SolidColorBrush(TimeCursorColor);
            // brushRuler is snapshotted before any opacity change, so it keeps the brush's initial
            // opacity.
            brushRuler = brush.CloneCurrentValue().GetAsFrozen() as Brush;
            penRuler = new Pen(brushRuler, 1.0);
            // The same brush is reused with different opacities, and CloneCurrentValue takes a
            // snapshot each time. The major dotted pen therefore gets opacity 1.0 and the minor
            // one 0.8, with dash patterns of 1 on/3 off and 1 on/6 off.
            brush.Opacity = 1.0;
            penRulerDottedMajor = new Pen(brush.CloneCurrentValue().GetAsFrozen() as Brush, 1.0);
            brush.Opacity = 0.8;
            penRulerDottedMinor = new Pen(brush.CloneCurrentValue().GetAsFrozen() as Brush, 1.0);
            penRulerDottedMajor.DashStyle = new DashStyle(new DoubleCollection { 1, 3 }, 0);
            penRulerDottedMinor.DashStyle = new DashStyle(new DoubleCollection { 1, 6 }, 0);
            penRuler.Freeze();
            penRulerDottedMajor.Freeze();
            penRulerDottedMinor.Freeze();
        }
        #endregion
        #region Overrides from EegPainter
        protected override void OnMouseDoubleClick(MouseButtonEventArgs e)
        {
            // Double clicks cycle the measurement: the first sets the begin cursor, the second the
            // end cursor, the third clears both, with DateTime.MinValue marking an unset cursor.
            // Clicks are ignored outside the recording, judged by the time stored at the preceding
            // button press, and while another interaction is running.
            if (IsOutsideRecordingZone(mouseDownDateTime))
                return;
            if (userInteractionStatus != UserInteractionStatus.Idle)
                return;
            if (timeMeasurementCursorBegin == DateTime.MinValue)
                timeMeasurementCursorBegin = e.GetPosition(this).X.PositionToDateTime(PageBegin, PageLength, RenderSize.Width);
            else if (timeMeasurementCursorEnd == DateTime.MinValue)
            {
                timeMeasurementCursorEnd = e.GetPosition(this).X.PositionToDateTime(PageBegin, PageLength, RenderSize.Width);
                // The swap keeps begin at or before end, so the span below is never negative: a
                // first click at 12 s and a second at 8 s give begin 8 s and end 12 s.
                if (timeMeasurementCursorBegin > timeMeasurementCursorEnd)
                    (timeMeasurementCursorBegin, timeMeasurementCursorEnd) = (timeMeasurementCursorEnd, timeMeasurementCursorBegin);
            }
            else
            {
                timeMeasurementCursorBegin = DateTime.MinValue;
                timeMeasurementCursorEnd = DateTime.MinValue;
            }
            UpdateTimeMeasurementGraphics();
        }
        #endregion
        /// <summary>
        /// Redraws the measurement layer from scratch, since RenderOpen replaces the previous
        /// drawing of lwDrawerTimeMeasurementCursor. It draws each cursor that falls on the page,
        /// arrows at mid height, and a distance label whose rectangle is kept in
        /// rectTimeMeasurement for OnMouseMove.
        /// </summary>
        private void UpdateTimeMeasurementGraphics()
        {
            using (DrawingContext drawingContext = lwDrawerTimeMeasurementCursor.RenderOpen())
            {
                // -1 marks an unset cursor; negative positions are not drawn.
                double x1 = -1;
                double x2 = -1;
                Brush brush = new SolidColorBrush(TimeMeasurementCursorColor).GetAsFrozen() as Brush;
                Pen penTimeMeasurementCursors = new Pen(brush, 1.0).GetAsFrozen() as Pen;
                Pen penTimeMeasurementArrows = new Pen(brush, 2.0).GetAsFrozen() as Pen;
                if (timeMeasurementCursorBegin != DateTime.MinValue)
                    x1 = (int)(timeMeasurementCursorBegin.DateTimeToPosition(PageBegin, PageLength, RenderSize.Width) + 0.5) + 0.5;
                if (timeMeasurementCursorEnd != DateTime.MinValue)
                    x2 = (int)(timeMeasurementCursorEnd.DateTimeToPosition(PageBegin, PageLength, RenderSize.Width) + 0.5) + 0.5;
                // The arrow height is snapped the same way, to the pixel center nearest the
                // vertical middle.
                double h2 = (int)(RenderSize.Height / 2 + 0.5) + 0.5;
                if (x1 >= 0)
                    if (x1 <= RenderSize.Width)
                        drawingContext.DrawLine(penTimeMeasurementCursors, new Point(x1, 0), new Point(x1, RenderSize.Height));
                if (x2 >= 0)
                    if (x2 <= RenderSize.Width)
                        drawingContext.DrawLine(penTimeMeasurementCursors, new Point(x2, 0), new Point(x2, RenderSize.Height));
                // With both cursors on the page, the arrows sit inside the interval pointing at
                // the cursors when the cursors are at least 80 px apart. When they are closer, the
                // arrows sit outside pointing inward. If only one cursor is visible, its arrow
                // body lies on the side facing the other cursor.
                if (0 <= x1 && x1 <= x2 && x2 <= RenderSize.Width)
                {
                    var isWide = (x2 - x1) >= 80;
                    DrawArrow(drawingContext, penTimeMeasurementArrows, x1, h2, !isWide);
                    DrawArrow(drawingContext, penTimeMeasurementArrows, x2, h2, isWide);
                }
                else if (x1 >= 0 && x1 <= RenderSize.Width)
                    DrawArrow(drawingContext, penTimeMeasurementArrows, x1, h2, false);
                else if (x2 >= 0 && x2 <= RenderSize.Width)
                    DrawArrow(drawingContext, penTimeMeasurementArrows, x2, h2, true);
                // The label appears only when both cursors are set, whether or not they are on the
                // page.
                if (timeMeasurementCursorBegin != DateTime.MinValue && timeMeasurementCursorEnd != DateTime.MinValue)
                {
                    TimeSpan timeSpan = timeMeasurementCursorEnd - timeMeasurementCursorBegin;
                    string text = resMgr.GetString("StrTimeCursorsDistance");
                    // The unit depends on the span: e.g. 250ms, then 2.5s with up to two decimals,
                    // then 3m 7s, then 26h 5m 0s. Total hours are used because Minutes and Seconds
                    // are only the components.
                    if (timeSpan < TimeSpan.FromSeconds(1))
                        text += string.Format(": {0}ms", timeSpan.Milliseconds);
                    else if (timeSpan < TimeSpan.FromMinutes(1))
                        text += string.Format(": {0:0.##}s", timeSpan.TotalSeconds);
                    else if (timeSpan < TimeSpan.FromHours(1))
                        text += string.Format(": {0}m {1}s", timeSpan.Minutes, timeSpan.Seconds);
                    else
                        text += string.Format(": {0}h {1}m {2}s", (long)timeSpan.TotalHours, timeSpan.Minutes, timeSpan.Seconds);
                    Typeface typeface = new Typeface(FontFamily, FontStyles.Normal, FontWeights.Normal, FontStretches.Normal);
                    // Size 24 in device-independent units, in the measurement cursor color.
                    FormattedText formattedText = new FormattedText(text, CultureInfo.CurrentUICulture, FlowDirection.LeftToRight, typeface, 24, brush);
                    // The box is the text plus 5 px of padding on each side, half a pixel down
                    // from the top.
                    rectTimeMeasurement = new Rect(0, 0.5, formattedText.Width + 10, formattedText.Height + 10);
                    // Places the box so its right edge meets the end cursor, coerced against the
                    // space left for it at the right edge of the control.
                    double xpos = NumberExtension.CoerceValue(x2 - rectTimeMeasurement.Width, RenderSize.Width - rectTimeMeasurement.Width);
                    rectTimeMeasurement.Offset(xpos, 0);
                    drawingContext.DrawRectangle(Brushes.White, new Pen(brush, 1), rectTimeMeasurement);
                    drawingContext.DrawText(formattedText, new Point(xpos + 5, 5));
                    // If the time measurement is partially outside the page, enables the button to directly position on the cursors on the screen
                    buttonGoToTimeMeasurementCursors.IsEnabled = !timeMeasurementCursorBegin.Inside(PageBegin, PageBegin + PageLength) || !timeMeasurementCursorEnd.Inside(PageBegin, PageBegin + PageLength);
                }
                else
                {
                    // An empty rect makes the Contains test in OnMouseMove false for every point.
                    rectTimeMeasurement = Rect.Empty;
                }
            }
        }
        /// <summary>
        /// Draws an outlined arrow as seven joined lines: the tip at (x, h2), a head 20 px long,
        /// and a shaft ending arrow_dx2 from x. The head's half height is arrow_dy2 and the shaft's
        /// is arrow_dy1. With toRight false the body lies right of x and the tip points left;
        /// toRight mirrors it to the left of x, so the tip points right.
        /// </summary>
        private void DrawArrow(System.Windows.Media.DrawingContext drawingContext, System.Windows.Media.Pen pen, double x, double h2, bool toRight)
        {
            double sum = 20;
            double distance = arrow_dx2;
            if (toRight)
            {
                sum = -sum;
                distance = -distance;
            }
            drawingContext.DrawLine(pen, new Point(x, y: h2), new Point(x + sum, h2 - arrow_dy2));
            drawingContext.DrawLine(pen, new Point(x + sum, h2 - arrow_dy2), new Point(x + sum, h2 - arrow_dy1));
            drawingContext.DrawLine(pen, new Point(x + sum, h2 - arrow_dy1), new Point(x + distance, h2 - arrow_dy1));
            drawingContext.DrawLine(pen, new Point(x + distance, h2 - arrow_dy1), new Point(x + distance, h2 + arrow_dy1));
            drawingContext.DrawLine(pen, new Point(x + distance, h2 + arrow_dy1), new Point(x + sum, h2 + arrow_dy1));
            drawingContext.DrawLine(pen, new Point(x + sum, h2 + arrow_dy1), new Point(x + sum, h2 + arrow_dy2));
            drawingContext.DrawLine(pen, new Point(x + sum, h2 + arrow_dy2), new Point(x, y: h2));
        }
        /// <summary>
        /// Turns the measured span into a marker of the picked definition across all lines
        /// (LineIndex -1), with the description as text. CheckMarkerBeforeInsertOrUpdate may return
        /// several markers or none, and each returned one is sent to CommandMarkerInsert. The
        /// cursors are cleared afterwards in every case.
        /// </summary>
        private void ExecuteCommandAssignToEvent(Guid eventDefinitionId)
        {
            EventMarkerDefinition item = EventMarkerDefinitions.Find(
                ev => ev.ID == eventDefinitionId);
            Marker temporaryInsertionMarker = GetTemplateMarkerFromEventMarkerDefinition(item);
            temporaryInsertionMarker.Begin = timeMeasurementCursorBegin;
            temporaryInsertionMarker.End = timeMeasurementCursorEnd;
            temporaryInsertionMarker.Text = temporaryInsertionMarker.Description;
            temporaryInsertionMarker.LineIndex = -1;
            var MarkersToInsert = CheckMarkerBeforeInsertOrUpdate(temporaryInsertionMarker);
            if (MarkersToInsert.Count > 0)
            {
                foreach (var marker in MarkersToInsert)
                {
                    if (CommandMarkerInsert != null)
                    {
                        CommandMarkerInsert.Execute(new Tuple<Guid, DateTime, DateTime, string, int>(marker.EventDefinitionGuid, marker.Begin, marker.End, marker.Text, marker.LineIndex));
                    }
                }
            }
            HideTimeMeasurementCursors();
        }
        /// <summary>
        /// Both cursors are reset before the redraw, which then draws nothing and empties
        /// rectTimeMeasurement.
        /// </summary>
        private void HideTimeMeasurementCursors()
        {
            timeMeasurementCursorBegin = DateTime.MinValue;
            timeMeasurementCursorEnd = DateTime.MinValue;
            UpdateTimeMeasurementGraphics();
        }
        /// <summary>
        /// Lists the all-lines interval definitions for reassigning the measured span, with every
        /// entry wired to commandAssignToEvent. Predefined entries are built on the first call
        /// only. Custom entries are cleared and rebuilt on every call in the same collection.
        /// </summary>
        private void InitializeSubMenuReassignableAllLineIntervalEvents(List<EventMarkerDefinition> eventMarkerDefinitions)
        {
            var items = eventMarkerDefinitions.FindAll(
                ev => ev.ReferenceType == EventMarkerReferenceType.AllLines && ev.DurationType == EventMarkerDurationType.Interval);
            if (ReassignableAllLineIntervalPredefined == null) // It has not yet been initialized
            {
                ReassignableAllLineIntervalPredefined = new ObservableCollection<BarButtonItemViewModel>();
                var predefinedItems = items.FindAll(ev => ev.IsPredefined);
                foreach (EventMarkerDefinition item in predefinedItems)
                {
                    BarButtonItemViewModel b = new BarButtonItemViewModel
                    {
                        ID = item.ID,
                        Name = item.UserSetting.Description,
                        AllowGlyphTheming = true,
                        ImageResourceString = eventsUriPathPrefix + item.GetImageResourceString(),
                        CommandSelected = commandAssignToEvent,
                    };
                    ReassignableAllLineIntervalPredefined.Add(b);
                }
            }
            if (ReassignableAllLineIntervalCustom == null) // It has not yet been initialized
                ReassignableAllLineIntervalCustom = new ObservableCollection<BarButtonItemViewModel>();
            ReassignableAllLineIntervalCustom.Clear();
            var customItems = items.FindAll(ev => !ev.IsPredefined);
            foreach (EventMarkerDefinition item in customItems)
            {
                BarButtonItemViewModel b = new BarButtonItemViewModel
                {
                    ID = item.ID,
                    Name = item.UserSetting.Description,
                    AllowGlyphTheming = true,
                    ImageResourceString = eventsUriPathPrefix + item.GetImageResourceString(),
                    CommandSelected = commandAssignToEvent,
                };
                ReassignableAllLineIntervalCustom.Add(b);
            }
        }
        private void buttonHideTimeMeasurementCursors_ItemClick(object sender, ItemClickEventArgs e)
        {
            HideTimeMeasurementCursors();
        }
        /// <summary>
        /// Brings the measured span into view. If it fits, the page is centered on it: with a 10 s
        /// page and a 4 s span starting at 100 s, PageBegin is 100 - 3 = 97 s, showing 97 to 107 s.
        /// A longer span centers the page on the end cursor. Either way PageBegin is held between
        /// RecordingBegin and RecordingEnd - PageLength.
        /// </summary>
        private void buttonGoToTimeMeasurementCursors_ItemClick(object sender, ItemClickEventArgs e)
        {
            TimeSpan length = timeMeasurementCursorEnd - timeMeasurementCursorBegin;
            if (length <= PageLength)
                PageBegin = (timeMeasurementCursorBegin - (PageLength - length).Divide(2)).CoerceValue(RecordingBegin, RecordingEnd - PageLength);
            else
                PageBegin = (timeMeasurementCursorEnd - PageLength.Divide(2)).CoerceValue(RecordingBegin, RecordingEnd - PageLength);
        }
    }
}
