/*
 * Draws the overlay layers that sit over the EEG traces, and handles the hit tests and drag setup
 * for the video cursor and the measurement cursor. Each Update or Draw entry point opens one
 * retained layer with RenderOpen, so every call replaces that layer's earlier drawing. Times map
 * to pixels as width × (t − PageBegin) / PageLength. Drawing the video cursor stores its rectangle
 * and its length in time, which the hit test and MoveVideoCursorToPoint read later. The
 * measurement cursor is kept as two pixel edges, measureCursorLeftCursor and
 * measureCursorRightCursor, shared by the hit tests, drag starts, resize handling and all its
 * panels.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Common.Logging;
using DevExpress.Mvvm;
using Zendeza.Controls.Core;
using Zendeza.Controls.Core.Helpers;
using Zendeza.Controls.Core.Objects;
using Zendeza.Controls.Core.StaticData;
using Zendeza.Controls.Core.ViewModel;
using Zendeza.Domain.Core;
using Zendeza.Core.Style;
using Zendeza.Framework.Filtering;
using Zendeza.Framework.Graphics.Extensions;
using Zendeza.Framework.Reduction;
using Zendeza.Framework.Utility;

namespace Zendeza.Controls.Eeg
{
    /// <summary>
    /// Interaction logic for EegView.xaml
    /// </summary>
    public partial class EegView : UserControl
    {
        #region Funções auxiliares

        #region Vídeo

        /// <summary>
        /// Moves the video cursor so its left edge follows the pointer. The new time goes to
        /// CommandChangeVideoCursorPosition rather than being set directly, and nothing happens
        /// when no command is bound.
        /// </summary>
        private void MoveVideoCursorToPoint(Point p)
        {
            // The upper bound subtracts videoCursorActualLength so the whole cursor stays inside
            // the page. That value is set by DrawVideoCursor, so the bound reflects the width of
            // the cursor as last drawn.
            var t = PageSampleExtension.CalculateCursorPosition(p.X, PageBegin, PageLength, RenderSize.Width, 0)
              .CoerceValue(PageBegin, PageBegin + PageLength - videoCursorActualLength);
            if (CommandChangeVideoCursorPosition != null)
                CommandChangeVideoCursorPosition.Execute(t);
        }

        /// <summary>
        /// Tests against the rectangle stored by the last DrawVideoCursor; a hidden cursor never
        /// matches.
        /// </summary>
        private bool IsMouseInsideVideoCursor( Point p)
        {
            return ShowVideoCursor && videoCursorRect.Contains(p);
        }

        /// <summary>
        /// The frozen brush and pen are reused by each redraw, so a change of VideoCursorColor
        /// shows only after this runs again.
        /// </summary>
        private void InitializeVideoCursorGraphics()
        {
            brushVideoCursor = new SolidColorBrush(VideoCursorColor).GetAsFrozen() as Brush;
            penVideoCursor = new Pen(brushVideoCursor, 0.5).GetAsFrozen() as Pen;
        }
        #endregion


        #region Prévia do Estreitamento

        /// <summary>
        /// Re-renders the reduction preview layer from scratch.
        /// </summary>
        private void DrawReductionPreview()
        {
            using (var drawingContext = lwReductionPreview.RenderOpen())
            {
                DrawReductionPreview(drawingContext);
                drawingContext.Close();
            }
        }

        /// <summary>
        /// Shades, at full height, each range produced by Select and Invert over the current page
        /// range of ReductionPreviewRanges. Null ranges draw nothing.
        /// </summary>
        private void DrawReductionPreview(DrawingContext drawingContext)
        {
            if (ReductionPreviewRanges == null)
                return;
            if (ShowReductionPreview)
            {
                var pageEnd = PageBegin + PageLength;
                var rangePage = new Range<DateTime>(PageBegin, pageEnd);
                var invertedRanges = ReductionPreviewRanges.Select(rangePage).Invert(rangePage);

                foreach (var range in invertedRanges)
                {
                    var pen = new Pen(ReductionPreviewBrush, 1);
                    // x and width are both fractions of page time, one in seconds and one in
                    // milliseconds. With a 10 s page 1000 px wide, a range from 2 s to 5 s gives x
                    // = 200 and width = 300.
                    var x = RenderSize.Width * (range.Min - PageBegin).TotalSeconds / PageLength.TotalSeconds;
                    var width = RenderSize.Width * (range.Max - range.Min).TotalMilliseconds / PageLength.TotalMilliseconds;
                    drawingContext.DrawRectangle(ReductionPreviewBrush, pen, new Rect(x, 0, width, RenderSize.Height));
                }
            }
        }
        #endregion


        #region Sessões
        /// <summary>
        /// Re-renders the sessions layer; when ShowSessions is false the layer is left empty.
        /// </summary>
        private void DrawSessions()
        {
            using (var drawingContext = lwDrawerSessions.RenderOpen())
            {
                if (ShowSessions)
                    DrawSessions(drawingContext);
                drawingContext.Close();
            }
        }
        /// <summary>
        /// Draws each session that overlaps the page as a coloured strip at the top, with its label
        /// centred and trimmed or faded to fit.
        /// </summary>
        private void DrawSessions(DrawingContext drawingContext)
        {
            if (SessionViewModels == null)
                return;
            var PageEnd = PageBegin + PageLength;
            // A session is kept when it starts before the page end and ends after the page begin,
            // so sessions cut by either page edge are still drawn.
            foreach (var session in SessionViewModels.Where(s =>
                    PageBegin < s.PagePosition + s.PageLength && s.PagePosition < PageEnd))
            {

                // The strip uses the session colour at 75% alpha; the label's foreground colour is
                // derived from the same colour further below.
                Brush brush = new SolidColorBrush(session.Color.SetAlpha(0.75));
                var pen = new Pen(brush, 1);
                var x = RenderSize.Width * (session.PagePosition - PageBegin).TotalSeconds / PageLength.TotalSeconds;
                var width = RenderSize.Width * session.PageLength.TotalMilliseconds / PageLength.TotalMilliseconds;
                var text = new FormattedText(session.GetLabel(SessionViewModels), CultureInfo.CurrentUICulture, FlowDirection.LeftToRight,
                    new Typeface(SessionLabelsFontFamily, SessionLabelsFontStyle, SessionLabelsFontWeight, SessionLabelsFontStretch, new FontFamily("Segoe UI")), SessionLabelsFontSize, brush);
                // The strip is the label height plus 5 px tall, so the text fits inside it.
                drawingContext.DrawRectangle(brush, pen, new Rect(x, 0, width, text.Height + 5));
                // Drops leading characters one at a time until the label is no wider than the
                // strip, so the end of the label is what stays visible.
                while (text.Width > width)
                {
                    text = new FormattedText(text.Text.Substring(1), CultureInfo.CurrentUICulture, FlowDirection.LeftToRight,
                    new Typeface(SessionLabelsFontFamily, SessionLabelsFontStyle, SessionLabelsFontWeight, SessionLabelsFontStretch, new FontFamily("Segoe UI")), SessionLabelsFontSize, brush);
                }
                // Centres the label over the strip. For a session cut by a page edge, the label
                // can then fall partly outside the view, which the two branches below handle.
                x += (width - text.Width) / 2.0;
                // The label runs past the right edge, so it is pinned to that edge and fades out
                // towards it. With a 1000 px view and x + text width = 1250, overlap is 1000 /
                // 1250 = 0.8: the text is solid up to 80% of the gradient, then fades to
                // transparent.
                if (x + text.Width > RenderSize.Width)
                {
                    var overlap = 1.0 / ((x + text.Width) / RenderSize.Width);
                    overlap = overlap.CoerceValue(1.0);
                    x = RenderSize.Width - text.Width;
                    text.SetForegroundBrush(new LinearGradientBrush
                    {
                        StartPoint = new Point(x, 0),
                        EndPoint = new Point(RenderSize.Width, 0),
                        GradientStops = new GradientStopCollection
                        {
                            new GradientStop(session.Color.GetForegroundColor(), 0 + overlap),
                            new GradientStop(Colors.Transparent, 1.0)
                        },
                        MappingMode = BrushMappingMode.Absolute,
                        Opacity = 1.0,
                        SpreadMethod = GradientSpreadMethod.Pad
                    });
                    drawingContext.DrawText(text, new Point(x, 0));
                }
                else if (x < 0)
                {
                    // The label starts left of the view, so it is pinned at 0, and the gradient
                    // runs from the text's right end back to 0. With x = −100 in a 1000 px view,
                    // overlap is 0.1, so the solid part ends at offset 0.9 and the left end fades
                    // out.
                    var overlap = Math.Abs(x) / RenderSize.Width;
                    overlap = overlap.CoerceValue(1.0);
                    x = 0;
                    text.SetForegroundBrush(new LinearGradientBrush
                    {
                        EndPoint = new Point(0, 0),
                        GradientStops = new GradientStopCollection
                        {
                            new GradientStop(session.Color.GetForegroundColor(), 1.0 - overlap),
                            new GradientStop(Colors.Transparent, 1.0)
                        },
                        MappingMode = BrushMappingMode.Absolute,
                        SpreadMethod = GradientSpreadMethod.Pad,
                        StartPoint = new Point(text.Width, 0)
                    });
                    drawingContext.DrawText(text, new Point(x, 0));
                }
                else
                {
                    // A fully visible label gets a plain solid foreground.
                    text.SetForegroundBrush(new SolidColorBrush(session.Color.GetForegroundColor()));
                    drawingContext.DrawText(text, new Point(x, 0));
                }
            }
        }

        #endregion
        #region Cursor do vídeo

        /// <summary>
        /// Atualiza o gráfico do cursor do vídeo.
        /// </summary>
        private void UpdateVideoCursorGraphics()
        {
            using (var drawingContext = lwDrawerVideoCursor.RenderOpen())
            {
                // When the video cursor is hidden, the layer is rendered empty.
                if (ShowVideoCursor)
                    DrawVideoCursor(drawingContext);
            }
        }

        /// <summary>
        /// Desenha o Cursor de Vídeo.
        /// </summary>
        private void DrawVideoCursor(DrawingContext drawingContext)
        {
            // The width in pixels is the duration's width truncated plus 1, and never less than
            // Constants.VideoCursorMinWidth, so even a very short duration stays visible and
            // clickable.
            double w = (int)VideoCursorDuration.TimeSpanToWidth(PageLength, RenderSize.Width) + 1;
            if (w < Constants.VideoCursorMinWidth)
                w = Constants.VideoCursorMinWidth;

            // Converts the final width back into time. When the minimum width applies, this is
            // longer than VideoCursorDuration, and MoveVideoCursorToPoint uses it to keep the
            // cursor inside the page.
            videoCursorActualLength = w.PositionToTimeSpan(TimeSpan.Zero, PageLength, RenderSize.Width);
            double x = (int)VideoCursorPosition.DateTimeToPosition(PageBegin, PageLength, RenderSize.Width);

            // Stored for IsMouseInsideVideoCursor and UpdateVideoCursorPosition.
            videoCursorRect = new Rect(x, 0, w, RenderSize.Height);
            drawingContext.DrawRectangle(brushVideoCursor, penVideoCursor, videoCursorRect);
        }

        /// <summary>
        /// Recomputes VideoCursorPosition from the cursor's last drawn left pixel, taking t as the
        /// page begin, so the cursor keeps its place on screen when the page start changes.
        /// </summary>
        private void UpdateVideoCursorPosition(DateTime t)
        {
            var rect = videoCursorRect;
            // A zero width means the cursor has not been drawn yet, so there is no pixel position
            // to keep.
            if (rect.Width > 0)
                VideoCursorPosition = PageSampleExtension.CalculateCursorPosition(rect.Left, t, PageLength, RenderSize.Width, 0);
        }

        #endregion

        #region Cursor de tempo

        /// <summary>
        /// Draws a vertical line under the pointer only while the ruler is off, the time cursor is
        /// flagged visible and no drag or measurement interaction is running.
        /// </summary>
        private void DrawTimeCursor()
        {
            if (ShowTimeCursor == false)
                return;
            using (var drawingContext = lwDrawerTimeCursor.RenderOpen())
            {
                if (!ShowRuler && IsTimeCursorVisible && userInteractionStatus == UserInteractionStatus.Idle)
                {
                    // The 0.5 px shift puts the line on a pixel centre, so a thin line is drawn
                    // sharp.
                    var x = Mouse.GetPosition(this).X + 0.5;
                    drawingContext.DrawLine(penTimeCursor, new Point(x, 0.0),
                        new Point(x, RenderSize.Height));
                }
            }
        }

        #endregion

        #region "Not Present"

        /// <summary>
        /// Re-renders the "not present" labels layer.
        /// </summary>
        private void UpdateNotPresentGraphics()
        {
            using (var drawingContext = lwDrawerNotPresent.RenderOpen())
                DrawNotPresentLabels(drawingContext);
        }

        /// <summary>
        /// Writes NotPresentLabel at the left edge, centred vertically on each line that is not
        /// present. Nothing is drawn when there are no groups or no data objects.
        /// </summary>
        private void DrawNotPresentLabels(DrawingContext drawingContext)
        {
            if (Derivations == null || Derivations.Groups == null || Derivations.DataObjects == null || Derivations.Groups.Count == 0 || Derivations.DataObjects.Count == 0)
                return;

            Brush brush = new SolidColorBrush(NotPresentLabelColor).GetAsFrozen() as Brush;

            var typeFace = new Typeface(new FontFamily(NotPresentLabelFont), NotPresentLabelFontStyle, FontWeight, FontStretch);
            var formattedText = new FormattedText(NotPresentLabel, CultureInfo.CurrentUICulture, FlowDirection.LeftToRight, typeFace, NotPresentLabelFontSize, brush);
            foreach (LineGroup group in Derivations.Groups)
            {
                // A collapsed group gets a single label, only when all its lines are absent,
                // placed at the offset of its first line.
                if (group.IsCollapsed)
                {
                    var notPresentLineProperties = group.LineProperties.FindAll(l => !l.IsPresent);
                    if (notPresentLineProperties.Count == group.LineProperties.Count)
                    {
                        // Offset is a fraction of the height; subtracting half the text height
                        // centres the label on the line.
                        var pt = new Point(0, RenderSize.Height * notPresentLineProperties[0].Offset - formattedText.Height / 2);
                        drawingContext.DrawText(formattedText, pt);
                    }
                }
                else
                {
                    foreach (LineProperty lineProperty in group.LineProperties)
                    {
                        if (lineProperty.IsPresent == false)
                        {
                            var pt = new Point(0, RenderSize.Height * lineProperty.Offset - formattedText.Height / 2);
                            drawingContext.DrawText(formattedText, pt);
                        }
                    }
                }
            }
        }

        #endregion

        #region Cursor de Medição

        /// <summary>
        /// Verifica se o mouse está dentro da margem Esquerda do cursor
        /// </summary>
        private bool IsMouseInsideMeasureCursorLeftCursor(Point p)
        {
            // The edge hit zone reaches CapturePixels to each side of the edge; its right bound is
            // exclusive.
            if (IsEnabledMeasureCursor || IsEnabledMeasureCursorAdvanced)
                return p.X >= measureCursorLeftCursor - Constants.CapturePixels && p.X < measureCursorLeftCursor + Constants.CapturePixels;
            return false;
        }

        /// <summary>
        /// Verifica se o mouse está dentro da margem Direita do cursor
        /// </summary>
        private bool IsMouseInsideMeasureCursorRightCursor(Point p)
        {
            if (IsEnabledMeasureCursor || IsEnabledMeasureCursorAdvanced)
                return p.X >= measureCursorRightCursor - Constants.CapturePixels && p.X < measureCursorRightCursor + Constants.CapturePixels;
            return false;
        }

        /// <summary>
        /// Verifica se o mouse está aobre a banda do cursor
        /// </summary>
        private bool IsMouseInsideMeasureCursorBand(Point p)
        {
            // The band zone starts and ends CapturePixels inside the edges, so it does not overlap
            // either edge zone.
            if (IsEnabledMeasureCursor || IsEnabledMeasureCursorAdvanced)
                return p.X >= measureCursorLeftCursor + Constants.CapturePixels && p.X < measureCursorRightCursor - Constants.CapturePixels;
            return false;
        }

        /// <summary>
        /// Verifica se o mouse está aobre a banda do cursor
        /// </summary>
        private bool IsMouseInsideAdvancedMeasureCursorBand(Point p)
        {
            // Same band test as above, but it applies only to the advanced cursor.
            return IsEnabledMeasureCursorAdvanced && p.X >= measureCursorLeftCursor + Constants.CapturePixels && p.X < measureCursorRightCursor - Constants.CapturePixels;
        }

        /// <summary>
        /// Obtêm o índice da linha onde o mouse está posicionado
        /// </summary>
        private int GetAdvancedMeasureCursorCurrentLineIndex(Point p)
        {
            // −1 means there is no line to report: the advanced cursor is off, the pointer is
            // outside the band, or there are no measures.
            if (IsEnabledMeasureCursorAdvanced == false)
                return -1;
            // While measuring with click and drag, the band test is skipped, so line tracking
            // continues when the pointer leaves the band.
            if (!IsMouseInsideMeasureCursorBand(p) && userInteractionStatus != UserInteractionStatus.MeasuringWithClickAndDrag)
                return -1;
            if (MeasureCursorMeasures == null)
                return -1;
            var lineProperty = MeasureCursorMeasures.Groups.LinePropertyFromMousePosition(p.Y, RenderSize.Height, false);
            return lineProperty == null ? -1 : lineProperty.Index;
        }

        /// <summary>
        /// Alterar seleção do cursor avançado
        /// </summary>
        private void ChangeAdvancedMeasureCursorSelection(Point p)
        {
            // Also stores the line under the pointer, which UpdateMeasureCursorHorizontalCursor
            // highlights.
            measureCursorCurrentLineIndex = GetAdvancedMeasureCursorCurrentLineIndex(p);
            if (MeasureCursorSelectedLinesIndexes == null)
            {
                MeasureCursorSelectedLinesIndexes = new List<int>(new[] { measureCursorCurrentLineIndex });
            }
            else
            {
                // Without Ctrl, clicking an unselected line makes it the only selection, and
                // clicking a selected line keeps the selection. With Ctrl and more than one line
                // selected, the click toggles the line. With Ctrl and at most one selected, the
                // click can only add, so the last selected line is not removed this way.
                if (Keyboard.Modifiers == ModifierKeys.Control)
                {
                    if (MeasureCursorSelectedLinesIndexes.Count > 1)
                    {
                        if (MeasureCursorSelectedLinesIndexes.Contains(measureCursorCurrentLineIndex))
                        {
                            // Each change copies the list, edits the copy and assigns it back, so
                            // the property always receives a new instance rather than an in-place
                            // change.
                            var list = MeasureCursorSelectedLinesIndexes.ToList();
                            list.Remove(measureCursorCurrentLineIndex);
                            MeasureCursorSelectedLinesIndexes = list;
                        }
                        else
                        {
                            var list = MeasureCursorSelectedLinesIndexes.ToList();
                            list.Add(measureCursorCurrentLineIndex);
                            MeasureCursorSelectedLinesIndexes = list;
                        }
                    }
                    else if (!MeasureCursorSelectedLinesIndexes.Contains(measureCursorCurrentLineIndex))
                    {
                        var list = MeasureCursorSelectedLinesIndexes.ToList();
                        list.Add(measureCursorCurrentLineIndex);
                        MeasureCursorSelectedLinesIndexes = list;
                    }
                }
                else
                {
                    if (!MeasureCursorSelectedLinesIndexes.Contains(measureCursorCurrentLineIndex))
                        MeasureCursorSelectedLinesIndexes = new List<int>(new[] { measureCursorCurrentLineIndex });
                }

            }
        }

        /// <summary>
        /// Inicia o arraste do Cursor de Medição.
        /// </summary>
        private void StartMovingMeasureCursorLeftCursor(Point p)
        {
            IsTimeCursorVisible = false;
            userInteractionStatus = UserInteractionStatus.MovingMeasureIntervalLeftMargin;
            // dragDelta keeps the pointer's offset from the grabbed edge, so the edge does not
            // jump to the pointer once the drag moves.
            dragDelta = p.X - measureCursorLeftCursor;
            Mouse.OverrideCursor = Cursors.SizeWE;
            // Mouse capture keeps the drag receiving mouse moves even outside the control.
            Mouse.Capture(this);
        }

        /// <summary>
        /// Inicia o arraste do Cursor de Medição.
        /// </summary>
        private void StartMovingMeasureCursorRightCursor(Point p)
        {
            IsTimeCursorVisible = false;
            userInteractionStatus = UserInteractionStatus.MovingMeasureIntervalRightMargin;
            dragDelta = p.X - measureCursorRightCursor;
            Mouse.OverrideCursor = Cursors.SizeWE;
            Mouse.Capture(this);
        }

        /// <summary>
        /// Inicia o arraste do Cursor de Medição.
        /// </summary>
        private void StartMovingMeasureCursorBand(Point p)
        {
            IsTimeCursorVisible = false;
            userInteractionStatus = UserInteractionStatus.MovingMeasureInterval;
            dragDelta = p.X - measureCursorLeftCursor;
            // The band width is recorded in samples before the move, so the band can keep the same
            // sample span while it is dragged.
            measureCursorDeltaSamples = measureCursorRightCursor.PositionToSample(RenderSize.Width, PageSamples) - measureCursorLeftCursor.PositionToSample(RenderSize.Width, PageSamples);
            Mouse.OverrideCursor = Cursors.ScrollWE;
            Mouse.Capture(this);
        }

        /// <summary>
        /// Move o cursor para a zona central do painel
        /// </summary>
        private void SetMeasureCursorAtCentralPlace()
        {
            // The default band is 100 px, reduced to the view width but never narrower than
            // measureCursorMinDistanceCursors. In an 800 px view this gives edges at 350 and 450.
            double w = 100;
            if (w > RenderSize.Width)
                w = RenderSize.Width;
            if (w < measureCursorMinDistanceCursors)
                w = measureCursorMinDistanceCursors;
            measureCursorLeftCursor = (int)((RenderSize.Width - w) / 2);
            measureCursorRightCursor = (int)(measureCursorLeftCursor + w);
        }
        /// <summary>
        /// Verifica se as posições dos cursores ultrapassam os limites do painel ao redimensionar a janela
        /// </summary>
        private void CheckMeasureCursorPositionsAtWindowResize(double oldWidth, double newWidth)
        {
            // A zero width on either side gives no ratio to rescale by, so the cursors are left as
            // they are.
            if (oldWidth == 0 || newWidth == 0)
                return;
            var distCursors = measureCursorRightCursor - measureCursorLeftCursor;
            // A band wider than the new view is reset to start at 0 and span the view, or the
            // minimum distance if the view is narrower than that.
            if (distCursors > newWidth)
            {
                measureCursorLeftCursor = 0;
                measureCursorRightCursor = newWidth < measureCursorMinDistanceCursors ? measureCursorMinDistanceCursors : newWidth;
            }
            else
            {
                // Otherwise the band keeps its width, its centre keeps the same relative position,
                // and the band is then clamped inside the view. Going from 1000 px to 500 px with
                // edges 400 and 500, the centre 450 becomes 225, so the edges become 175 and 275.
                measureCursorLeftCursor = (measureCursorLeftCursor + distCursors / 2) * newWidth / oldWidth - distCursors / 2;
                if (measureCursorLeftCursor < 0)
                    measureCursorLeftCursor = 0;
                if (measureCursorLeftCursor + distCursors > newWidth)
                    measureCursorLeftCursor = newWidth - distCursors;
                measureCursorRightCursor = measureCursorLeftCursor + distCursors;

            }
        }

        /// <summary>
        /// Atualiza o gráfico do Cursor de Medição e respetivo painel de informação.
        /// </summary>
        private void UpdateAllMeasureCursorGraphics()
        {
            // The order matters. Drawing the cursors sets MeasureCursorLeftCursorPosition, which
            // the time panel prints, and the time panel sets measureCursorTimePanelWidth, which
            // the data panel uses as its minimum x.
            UpdateMeasureCursorVerticalGraphics();
            UpdateMeasureCursorTimePanel();
            UpdateMeasureCursorDataPanel();
            UpdateMeasureCursorSelectedTrace();
            UpdateMeasureCursorHorizontalCursor();
        }

        /// <summary>
        /// Atualiza o gráfico do Cursor de Medição e respetivo painel de informação.
        /// </summary>
        private void UpdateMeasureCursorVerticalGraphics()
        {
            using (var drawingContext = lwDrawerMeasureCursorBand.RenderOpen())
            {
                if (IsEnabledMeasureCursor || IsEnabledMeasureCursorAdvanced)
                    MeasureCursorDrawCursors(drawingContext);
            }
        }

        /// <summary>
        /// Atualiza o painel do Cursor de Medição (parte temporal)
        /// </summary>
        private void UpdateMeasureCursorTimePanel()
        {
            using (var drawingContext = lwDrawerMeasureTimeStats.RenderOpen())
            {
                if (IsEnabledMeasureCursor || IsEnabledMeasureCursorAdvanced)
                    measureCursorTimePanelWidth = MeasureCursorDrawTimePanel(drawingContext);
            }
        }

        /// <summary>
        /// Atualiza o painel do Cursor de Medição (parte valores dos dados)
        /// </summary>
        private void UpdateMeasureCursorDataPanel()
        {
            using (var drawingContext = lwDrawerMeasureDataStats.RenderOpen())
            {
                if (IsEnabledMeasureCursor || IsEnabledMeasureCursorAdvanced)
                    MeasureCursorDrawCalculatedDataPanel(drawingContext, measureCursorTimePanelWidth);
            }
        }

        /// <summary>
        /// Atualiza os traços do Cursor de Medição das linhas selecionadas
        /// </summary>
        private void UpdateMeasureCursorSelectedTrace()
        {
            using (var drawingContext = lwDrawerMeasureSelectedTraces.RenderOpen())
            {
                // Each selected line gets a highlight bar across the band.
                if (IsEnabledMeasureCursorAdvanced && MeasureCursorSelectedLinesIndexes != null)
                    foreach (int i in MeasureCursorSelectedLinesIndexes)
                        MeasureCursorDrawHorizontalBar(drawingContext, i, measureCursorBrushSelectedTrace);
            }
        }

        /// <summary>
        /// Atualiza o cursor horizontal do Cursor de Medição.
        /// </summary>
        private void UpdateMeasureCursorHorizontalCursor()
        {
            using (var drawingContext = lwDrawerMeasureHorizontalPosition.RenderOpen())
            {
                // The hover bar is drawn only for the advanced cursor, while the pointer is inside
                // the control and over a line.
                if (IsEnabledMeasureCursorAdvanced && isMouseInside && measureCursorCurrentLineIndex >= 0)
                    MeasureCursorDrawHorizontalBar(drawingContext, measureCursorCurrentLineIndex, measureCursorBrushHorizontalPosition);
            }
        }

        /// <summary>
        /// Desenha o Cursor de Medição.
        /// </summary>
        private void MeasureCursorDrawCursors(DrawingContext drawingContext)
        {
            // Nothing is drawn without at least two samples, a positive page length, a non-zero
            // width and a visible control.
            if (PageSamples < 2 || PageLength <= TimeSpan.Zero || RenderSize.Width == 0 || Visibility != Visibility.Visible)
                return;
            // Each edge is snapped to a sample position before being turned into a time, so the
            // published times fall on samples.
            MeasureCursorLeftCursorPosition = measureCursorLeftCursor.PositionToSamplePosition(RenderSize.Width, PageSamples).PositionToDateTime(PageBegin, PageLength, RenderSize.Width);
            MeasureCursorRightCursorPosition = measureCursorRightCursor.PositionToSamplePosition(RenderSize.Width, PageSamples).PositionToDateTime(PageBegin, PageLength, RenderSize.Width);
            var distCursor = measureCursorRightCursor - measureCursorLeftCursor;
            // Eleven lines split the band into ten equal gaps; the time panel's frequency, 10 /
            // ΔT, matches one such gap.
            const int numberVerticalCursors = 11;
            if (distCursor <= 0)
                return;
            var verticalCursors = new double[numberVerticalCursors];
            for (int i = 0; i < verticalCursors.Length; i++)
            {
                // Each line is rounded to a whole pixel, then moved 0.5 px to the pixel centre so
                // 1 px lines stay sharp. With edges 350 and 450, the lines fall at 350.5, 360.5, …
                // 450.5.
                verticalCursors[i] = (int)((measureCursorLeftCursor + i * distCursor / (verticalCursors.Length - 1)) + 0.5) + 0.5;
            }
            // Fills the band first, then draws the two bound lines with one pen and the nine inner
            // lines with another.
            drawingContext.DrawRectangle(measureCursorBrushVerticalBand, null,
                new Rect(verticalCursors.First(), 0, distCursor, RenderSize.Height));
            drawingContext.DrawLine(measureCursorPenVerticalBounds,
                new Point(verticalCursors.First(), 0),
                new Point(verticalCursors.First(), RenderSize.Height));
            for (int i = 1; i < verticalCursors.Length - 1; i++)
            {
                drawingContext.DrawLine(measureCursorPenInternalFrequencySticks,
                    new Point(verticalCursors[i], 0),
                    new Point(verticalCursors[i], RenderSize.Height));
            }
            drawingContext.DrawLine(measureCursorPenVerticalBounds,
                new Point(verticalCursors.Last(), 0),
                new Point(verticalCursors.Last(), RenderSize.Height));
        }

        /// <summary>
        /// Draws a bar across the band for the line with the given index.
        /// </summary>
        private void MeasureCursorDrawHorizontalBar(DrawingContext drawingContext, int index, Brush brush)
        {
            if (MeasureCursorMeasures == null)
                return;
            // An empty or inverted band has no width to draw.
            if (measureCursorRightCursor <= measureCursorLeftCursor)
                return;
            var lineProperty = MeasureCursorMeasures.Groups.LinePropertyFromLineIndex(index);
            if (lineProperty != null)
            {
                // Row height is the view height divided by the number of baselines, counting at
                // least 3, then clamped to the line item limits. In a 600 px view with 12
                // baselines this is 50 px before clamping. The bar is centred on the line's
                // offset.
                var lineCount = Math.Max(MeasureCursorMeasures.Groups.TotalNumberOfBaselines(), 3);
                var itemHeight = RenderSize.Height / lineCount;
                itemHeight = itemHeight.CoerceValue(Constants.MinLineItemHeight, Constants.MaxLineItemHeight);
                var y = (lineProperty.Offset * RenderSize.Height) - itemHeight / 2;
                drawingContext.DrawRectangle(brush, null, new Rect(measureCursorLeftCursor, y, measureCursorRightCursor - measureCursorLeftCursor, itemHeight));
            }
        }

        /// <summary>
        /// Desenha o Painel de Informação do Cursor de Medição.
        /// </summary>
        private double MeasureCursorDrawTimePanel(DrawingContext drawingContext)
        {
            if (PageSamples < 2 || PageLength <= TimeSpan.Zero || RenderSize.Width == 0 || Visibility != Visibility.Visible)
                return 0;
            var typeFace = new Typeface(FontFamily, FontStyle, FontWeight, FontStretch);
            // ΔT comes from the sample count between the edges, turned back into pixels and then
            // into time, so it spans a whole number of samples. This also refreshes
            // measureCursorDeltaSamples.
            measureCursorDeltaSamples = measureCursorRightCursor.PositionToSample(RenderSize.Width, PageSamples) - measureCursorLeftCursor.PositionToSample(RenderSize.Width, PageSamples);
            var deltaT = measureCursorDeltaSamples.SampleToPosition(RenderSize.Width, PageSamples).PositionToDateTime(PageBegin, PageLength, RenderSize.Width) - PageBegin;
            // Shows four lines: the left time, the right time as left plus ΔT, ΔT in seconds, and
            // 10 / ΔT in Hz. A ΔT of 0.5 s shows 20 Hz.
            var formattedText = new FormattedText(
                $"< {MeasureCursorLeftCursorPosition:HH:mm:ss.fff}" + "\n" +
                $"> {MeasureCursorLeftCursorPosition + deltaT:HH:mm:ss.fff}" + "\n" +
                $"ΔT: {deltaT.TotalSeconds:0.###} s" + "\n" +
                $"{strFrequency}: {(10 / deltaT.TotalSeconds):0.###} Hz",
                CultureInfo.CurrentUICulture, FlowDirection.LeftToRight, typeFace, FontSize, measureCursorBrushText);
            // The panel has 4 px padding on each side and sits 3 px left of the left edge; it is
            // pushed to 0 when it would start off-screen.
            var width = formattedText.Width + 8;
            var height = formattedText.Height + 8;
            var x = measureCursorLeftCursor - 3 - width;
            if (x < 0)
                x = 0;
            {
                drawingContext.DrawRectangle(measureCursorBrushPanel, null, new Rect(x, 0, width, height));
                var pt = new Point(x + 4, 4);
                drawingContext.DrawText(formattedText, pt);
            }
            // The data panel uses this width as its minimum x; the early return gives 0, which
            // sets no limit.
            return width;
        }

        /// <summary>
        /// Desenha o Painel de Informação do Cursor de Medição.
        /// </summary>
        private void MeasureCursorDrawCalculatedDataPanel(DrawingContext drawingContext, double leftMin)
        {
            // Draws one peak-to-peak value for each present line of each expanded group,
            // right-aligned in a panel beside the right edge.
            if (MeasureCursorMeasures == null || MeasureCursorMeasures.Groups == null ||
                MeasureCursorMeasures.DataObjects == null)
                return;
            var typeFace = new Typeface(FontFamily, FontStyle, FontWeight, FontStretch);
            var groups = MeasureCursorMeasures.Groups.FindAll(g => !g.IsCollapsed);

            // The first pass only measures: the panel width is the widest label, so all values can
            // share one right margin.
            double stringsLength = 0;
            foreach (var group in groups)
            {
                foreach (var lineProperty in group.LineProperties)
                {
                    if (lineProperty.IsPresent)
                    {
                        // DataObjects is indexed by the line's Index.
                        var measureInfo = MeasureCursorMeasures.DataObjects[lineProperty.Index];
                        var formattedText = new FormattedText(FormatMeasureValue(measureInfo.PeakToPeakValue, measureInfo.UnitOfMeasure), CultureInfo.CurrentUICulture,
                            FlowDirection.LeftToRight, typeFace, FontSize, measureCursorBrushText);
                        if (stringsLength < formattedText.Width)
                            stringsLength = formattedText.Width;
                    }
                }
            }
            // With no present line there is no label, so no panel is drawn.
            if (stringsLength == 0)
                return;
            stringsLength += 8;
            // The panel goes 3 px right of the right edge and is moved left to fit inside the
            // view, but never left of leftMin, the width returned by the time panel.
            var x = measureCursorRightCursor + 3;
            if (x + stringsLength > RenderSize.Width)
                x = RenderSize.Width - stringsLength;
            if (x < leftMin)
                x = leftMin;
            drawingContext.DrawRectangle(measureCursorBrushPanel, null, new Rect(x, 0, stringsLength, RenderSize.Height));
            var rightAlign = x + stringsLength - 4;

            foreach (var group in groups)
            {
                foreach (var lineProperty in group.LineProperties)
                {
                    if (lineProperty.IsPresent)
                    {
                        var measureInfo = MeasureCursorMeasures.DataObjects[lineProperty.Index];
                        var formattedText = new FormattedText(FormatMeasureValue(measureInfo.PeakToPeakValue, measureInfo.UnitOfMeasure), CultureInfo.CurrentUICulture,
                             FlowDirection.LeftToRight, typeFace, FontSize, measureCursorBrushText);
                        // Each value is right-aligned 4 px inside the panel edge and centred on
                        // its line's offset.
                        var pt = new Point(rightAlign - formattedText.Width, RenderSize.Height * lineProperty.Offset - formattedText.Height / 2);
                        drawingContext.DrawText(formattedText, pt);
                    }
                }
            }
        }
        #endregion
        #endregion
    }
}
