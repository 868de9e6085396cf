/*
 * Renders event markers for one page onto a WPF DrawingContext, turning each marker's begin and
 * end times into horizontal positions within the page's time window. Each Draw overload splits
 * markers by reference type (all lines or one line) and by duration type (interval or zero
 * duration). It draws them in a fixed order so that single-line markers land over all-line ones.
 * Lists of already placed rectangles are passed through the all-line helpers during one call, so
 * underlines, memo icons and text boxes stack instead of overlapping. The overload that returns
 * results also collects a MarkerGraphic per drawn marker and draws an optional editing marker
 * last, on top.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using Common.Logging;
using Zendeza.Controls.Core.Helpers;
using Zendeza.Controls.Core.Objects;
using Zendeza.Controls.Core.StaticData;
using Zendeza.Domain.Types;
using Zendeza.Framework.Utility;
using Zendeza.Infrastructure.EegCommon.Events;
using Zendeza.Infrastructure.EegCommon.General;
using Color = System.Windows.Media.Color;
using FontFamily = System.Windows.Media.FontFamily;
using Pen = System.Windows.Media.Pen;
using Point = System.Windows.Point;

namespace Zendeza.Controls.Core.Drawing
{
	/// <summary>
	/// Only the memo image and the parsed definition GUID persist between calls; every placement
	/// list and the PenBrushHolder are created inside each Draw call, so nothing from one render
	/// pass affects the next.
	/// </summary>
	public sealed class MarkersDrawer2
	{
		/// <summary>
		/// Static logger, used here only to record a failed memo image load in the constructor.
		/// </summary>
		private static readonly ILog log = LogManager.GetLogger("filelogger");

		/// <summary>
		/// Parsed once per instance; all-line interval markers whose EventDefinitionGuid equals
		/// this value are not drawn and yield no MarkerGraphic.
		/// </summary>
		private readonly Guid setToReadEventMarkerDefinitionGuid = Guid.Parse(EventMarkerDefinitionGuids.Read);

		public MarkersDrawer2()
		{
			// If loading the image resource throws, the exception is logged and imageMemo stays
			// null; collapsed memo markers then get no icon, because the memo branch checks for
			// null before drawing.
			try
			{
				imageMemo = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/Zendeza.Controls.Core;component/Images/annotation_32px.png"));

			}
			catch (Exception ex)
			{
				log.ErrorFormat("MarkersDrawer CTOR failed: {0}", ex.ToString());
			}
		}

		/// <summary>
		/// The image's pixel width and height set the size of collapsed memo icon rects and the
		/// step used when stacking them.
		/// </summary>
		private System.Windows.Media.Imaging.BitmapImage imageMemo;

		/// <summary>
		/// Draws in the same order as the other overload, but takes a plain list and a line count,
		/// places single-line markers with BaselineHelper and discards the MarkerGraphic values the
		/// helpers return. A null list draws nothing.
		/// </summary>
		public void Draw(System.Windows.Media.DrawingContext drawingContext, System.Windows.Rect renderRect, List<Marker> markers, int numberOfLines, DateTime pageBegin, TimeSpan pageLength, bool isMemoExpanded)
		{
			if (markers == null)
				return;

			// shared data for all markers - pens and brushes
			var penBrushHolder = new PenBrushHolder();

			// display all-line markers first, to make sure that line markers will appear over them
			var filteredMarkers = markers.Where(m => m.ReferenceType == EventMarkerReferenceType.AllLines);

			// These are deferred LINQ queries, so filteredMarkers is enumerated again for each
			// pass below.
			IEnumerable<Marker> filteredMarkersByType = filteredMarkers.Where(m => m.DurationType == EventMarkerDurationType.Interval);

			// Gathers underline rectangles of all-line interval markers so each new underline can
			// be lifted above any it would touch.
			var previousMarkerTopRects = new List<Rect>();
			foreach (var marker in filteredMarkersByType)
				DrawAllLineIntervalMarker(drawingContext, renderRect, marker, pageBegin, pageLength, previousMarkerTopRects, penBrushHolder);

			IEnumerable<Marker> allLineZeroDurationMarkers = filteredMarkers.Where(m => m.DurationType == EventMarkerDurationType.ZeroDuration);

			// zero-duration markers need to know all previous similar markers to avoid overlapping
			List<Rect> firstPreviousMarkerTextRects = new List<Rect>();
			// Top and bottom lists are kept apart because top-aligned boxes stack downward and
			// bottom-aligned boxes stack upward; centre-aligned boxes use neither list.
			List<Rect> secondPreviousMarkerTextRects = new List<Rect>();

			foreach (var marker in allLineZeroDurationMarkers)
				DrawAllLineZeroDurationMarker(drawingContext, renderRect, marker, pageBegin, pageLength, firstPreviousMarkerTextRects, secondPreviousMarkerTextRects, penBrushHolder, isMemoExpanded);

			// display single-line markers
			var singleLineMarkers = markers.Where(m => m.ReferenceType == EventMarkerReferenceType.SingleLine);

			var intervalMarkers = singleLineMarkers.Where(m => m.DurationType == EventMarkerDurationType.Interval);

            // Math.Max keeps the divisor at least 1 when there are no lines.
            var numberOfLinesDrawing = Math.Max(numberOfLines, 1);
            // Band height per line minus 4. For example, 400 px over 10 lines gives 36, which then
            // goes through CoerceValue with the min and max marker height constants and is
            // truncated to int. It is computed once and shared by every single-line marker.
            var markerHeight = (int)NumberExtension.CoerceValue(renderRect.Height / numberOfLinesDrawing - 4, Constants.MinMarkerHeight, Constants.MaxMarkerHeight);
            foreach (var marker in intervalMarkers) {
                // BaselineHelper gives a relative offset, scaled by the height and shifted by
                // renderRect.Y; the helpers use the result as the vertical centre of the marker
                // band.
                var offset = BaselineHelper.CalculateOffsetRelative(marker.LineIndex, numberOfLines, true) * renderRect.Height + renderRect.Y;
                DrawSingleLineIntervalMarker(drawingContext, renderRect, marker, pageBegin, pageLength, offset, markerHeight, penBrushHolder);
            }

			// Zero-duration single-line markers come last, so their lines paint over interval
			// rectangles on the same line.
			foreach (var marker in singleLineMarkers.Where(m => m.DurationType == EventMarkerDurationType.ZeroDuration))
			{
                var offset = BaselineHelper.CalculateOffsetRelative(marker.LineIndex, numberOfLines, true) * renderRect.Height + renderRect.Y;
                DrawSingleLineZeroDurationMarker(drawingContext, renderRect, marker, pageBegin, pageLength, offset, markerHeight, penBrushHolder);
			}
		}

		/// <summary>
		/// draws markers on all lines
		/// </summary>
		/// <param name="drawingContext"></param>
		/// <param name="markers"></param>
		/// <param name="renderRect"></param>
		/// <param name="pageBegin"></param>
		/// <param name="pageLength"></param>
		/// <param name="isMemoExpanded">text markers for memo are displayed only in expanded state, and drawn as line markers not image</param>
		/// <param name="editingMarker"></param>
		/// <returns></returns>
		public List<MarkerGraphic> Draw(
			System.Windows.Media.DrawingContext drawingContext,
			System.Windows.Rect renderRect,
			PageData<Marker> markers,
			DateTime pageBegin,
			TimeSpan pageLength,
			bool isMemoExpanded,
			Marker editingMarker = null)
		{
			// Null input returns null rather than an empty list, so callers must check the result.
			if (markers == null)
				return null;

			// Filled in drawing order and reversed just before returning.
			var markersGraphics = new List<MarkerGraphic>();

			// shared data for all markers - pens and brushes
			var penBrushHolder = new PenBrushHolder();

			// When an editing marker is given, markers with its ID are kept out of every regular
			// pass, so it is drawn only once, at the end.
			var excludedId = editingMarker != null ? editingMarker.ID : Guid.Empty;

			// display all-line markers first, to make sure that line markers will appear over them

			var filteredMarkers = markers.DataObjects.Where(m => m.ReferenceType == EventMarkerReferenceType.AllLines && m.ID != excludedId);

			// Ordering by GraphicType descending draws markers of one graphic type together, with
			// later types painting over earlier ones. It also decides which underline is placed
			// first and so keeps the lowest slot.
			var filteredMarkersByType = filteredMarkers.Where(m => m.DurationType == EventMarkerDurationType.Interval).OrderByDescending(m => m.GraphicType);

			// underline markers location need to be tracked - they must not overlap.
			var previousMarkerRects = new List<Rect>();
			foreach (var marker in filteredMarkersByType)
			{
				// A null result (the skipped definition or a zero-length interval) is not added.
				var markerGraphics = DrawAllLineIntervalMarker(drawingContext, renderRect, marker, pageBegin, pageLength, previousMarkerRects, penBrushHolder);
				if (markerGraphics != null)
					markersGraphics.Add(markerGraphics);
			}

			// The ID test repeats the one already applied in filteredMarkers.
			var allLineZeroDurationMarkers = filteredMarkers.Where(m => m.DurationType == EventMarkerDurationType.ZeroDuration && m.ID != excludedId);

			// zero-duration markers need to know all previous similar markers to avoid overlapping
			List<Rect> firstPreviousMarkerTextRects = new List<Rect>();
			List<Rect> secondPreviousMarkerTextRects = new List<Rect>();

			foreach (var marker in allLineZeroDurationMarkers)
			{
				var markerGraphics = DrawAllLineZeroDurationMarker(drawingContext, renderRect, marker, pageBegin, pageLength, firstPreviousMarkerTextRects, secondPreviousMarkerTextRects, penBrushHolder, isMemoExpanded);
				if (markerGraphics != null)
					markersGraphics.Add(markerGraphics);
			}

			// display single-line markers
			var singleLineMarkers = markers.DataObjects.Where(m => m.ReferenceType == EventMarkerReferenceType.SingleLine && m.ID != excludedId);

			var intervalMarkers = singleLineMarkers.Where(m => m.DurationType == EventMarkerDurationType.Interval);

            // Groups resolves a marker's LineIndex to line properties whose Offset is a fraction
            // of the render height.
            var lineGroups = markers.Groups;

            var numberOfBaselines = Math.Max(lineGroups.TotalNumberOfBaselines(), 1);
            // Here the coerced value is truncated and then reduced by 2, whereas the other
            // overload subtracts 4 before coercion. For example, 300 px over 6 baselines gives 50
            // going into CoerceValue, and the coerced result minus 2 comes out.
            var markerHeight = (int)NumberExtension.CoerceValue(renderRect.Height / numberOfBaselines, Constants.MinMarkerHeight, Constants.MaxMarkerHeight) - 2;
            foreach (var marker in intervalMarkers)
            {
                var lineProperty = lineGroups.LinePropertyFromLineIndex(marker.LineIndex);
                // Offset times height gives the band centre; renderRect.Y is not added in this
                // overload.
                var markerGraphics = DrawSingleLineIntervalMarker(drawingContext, renderRect, marker, pageBegin, pageLength, lineProperty.Offset * renderRect.Height, markerHeight, penBrushHolder);
                if (markerGraphics != null)
                    markersGraphics.Add(markerGraphics);
            }

            foreach (var marker in singleLineMarkers.Where(m => m.DurationType == EventMarkerDurationType.ZeroDuration))
            {
                var lineProperty = lineGroups.LinePropertyFromLineIndex(marker.LineIndex);
                var markerGraphics = DrawSingleLineZeroDurationMarker(drawingContext, renderRect, marker, pageBegin, pageLength, lineProperty.Offset * renderRect.Height, markerHeight, penBrushHolder);
                if (markerGraphics != null)
                    markersGraphics.Add(markerGraphics);
            }

			// draw the editing marker on top of all the other markers
			if (editingMarker != null)
			{
                // The editing marker reuses the same placement lists, so it stacks against markers
                // already drawn and paints above them; its MarkerGraphic is not added to the
                // result.
                if (editingMarker.ReferenceType == EventMarkerReferenceType.AllLines)
                {
                    if (editingMarker.DurationType == EventMarkerDurationType.Interval)
						DrawAllLineIntervalMarker(drawingContext, renderRect, editingMarker, pageBegin, pageLength, previousMarkerRects, penBrushHolder);
					else
						DrawAllLineZeroDurationMarker(drawingContext, renderRect, editingMarker, pageBegin, pageLength, firstPreviousMarkerTextRects, secondPreviousMarkerTextRects, penBrushHolder, isMemoExpanded);
				}
				else
				{
                    var lineProperty = lineGroups.LinePropertyFromLineIndex(editingMarker.LineIndex);
                    if (editingMarker.DurationType == EventMarkerDurationType.Interval)
						DrawSingleLineIntervalMarker(drawingContext, renderRect, editingMarker, pageBegin, pageLength, lineProperty.Offset * renderRect.Height, markerHeight, penBrushHolder);
					else
						DrawSingleLineZeroDurationMarker(drawingContext, renderRect, editingMarker, pageBegin, pageLength, lineProperty.Offset * renderRect.Height, markerHeight, penBrushHolder);
				}
			}

            // drawing markers is done from top to bottom - markersGraphics are created from bottom to top
            markersGraphics.Reverse();

            // After the reversal, the first entry belongs to the marker drawn last, which is the
            // one on top.
            return markersGraphics;
		}

		/// <summary>
		/// Draws an interval that spans the full render height. It returns null for the skipped
		/// definition or when Begin equals End, and throws for a non-interval duration or
		/// GraphicType None. Underlines stack through previousMarkersUnderlineRects, which the
		/// caller shares across all-line interval markers.
		/// </summary>
		private MarkerGraphic DrawAllLineIntervalMarker(
			System.Windows.Media.DrawingContext drawingContext,
			System.Windows.Rect renderRect,
			Marker marker,
			DateTime pageBegin,
			TimeSpan pageLength,
			List<Rect> previousMarkersUnderlineRects,
			PenBrushHolder penBrushHolder)
		{
			if (marker.EventDefinitionGuid == setToReadEventMarkerDefinitionGuid)
				return null;

			if (marker.DurationType != EventMarkerDurationType.Interval)
				throw new InvalidOperationException(String.Format("invalid duration type ({0})", marker.DurationType));

			if (marker.GraphicType == EventMarkerGraphicType.None)
				throw new InvalidOperationException(String.Format("{0} all-line events can't use {1} graphic type", marker.DurationType, marker.GraphicType));

			// A zero-length interval draws nothing and gets no capture rects.
			if (marker.Begin == marker.End)
				return null;

			// Normalising the order lets a marker whose End precedes Begin draw the same as the
			// forward interval.
			var start = marker.Begin < marker.End ? marker.Begin : marker.End;
			var end = marker.Begin < marker.End ? marker.End : marker.Begin;

			MarkerGraphic markerGraphics = new MarkerGraphic { Marker = marker };

			// Both edges go through DateTimeToPosition and CoerceValue against the width, then are
			// shifted by renderRect.X; xWidth holds the right edge's x, not a width.
			double x = NumberExtension.CoerceValue(PageSampleExtension.DateTimeToPosition(start, pageBegin, pageLength, renderRect.Width), renderRect.Width) + renderRect.X;
			double xWidth = NumberExtension.CoerceValue(PageSampleExtension.DateTimeToPosition(end, pageBegin, pageLength, renderRect.Width), renderRect.Width) + renderRect.X;

			if (marker.VisualizationType == EventMarkerVisualizationType.Graphic || marker.VisualizationType == EventMarkerVisualizationType.TextAndGraphic)
			{
				// Rounds to the nearest pixel and adds 0.5 so one-pixel pen strokes fall on pixel
				// centres; for example, 99.7 becomes 100, then 100.5.
				var x1 = (int)(x + 0.5) + 0.5;
				// Width is rounded to whole pixels; for example, edges at 99.7 and 250.4 give
				// (int)151.2 = 151.
				var w = (int)(xWidth - x + 0.5);

				// Full-height rect, raised half a pixel; the rectangle types use it as is, and the
				// underline reshapes it.
				var graphicRect = new Rect(x1, renderRect.Y - 0.5, w, (int)renderRect.Height + 0.5);

				switch (marker.GraphicType)
				{
					case EventMarkerGraphicType.Underline:
						// start moving the graphic from the bottom
						graphicRect.Y = (int)(renderRect.Height - Constants.AllLineUnderlineMarkerHeight + 0.5) + 0.5 + renderRect.Y;
						graphicRect.Height = Constants.AllLineUnderlineMarkerHeight;

						// the following loop is stacking the markers if they intersect
						while (graphicRect.Top > Constants.VerticalMargin)
						{
							// List.Find returns default(Rect), all zeros, when nothing matches;
							// the Width > 0 test separates a real hit from that default.
							var intersectingRect = previousMarkersUnderlineRects.Find(r => graphicRect.IntersectsWith(r));
							// there is an intersection - move the rect up
							if (intersectingRect.Width > 0)
								graphicRect.Y -= Constants.AllLineUnderlineMarkerHeight + 1;
							else
								break;
						}

						// Drawn at its final stacked position and then recorded. Filled and empty
						// rectangles are never recorded, so they neither stack nor push
						// underlines.
						drawingContext.DrawRectangle(penBrushHolder.GetBrush(marker.GraphicColor), penBrushHolder.GetPen(marker.GraphicColor), graphicRect);

						// store the rect for previous markers
						previousMarkersUnderlineRects.Add(graphicRect);
						break;
					case EventMarkerGraphicType.FillRectangle:
						var brush = penBrushHolder.GetBrush(marker.GraphicColor);
						drawingContext.DrawRectangle(brush, penBrushHolder.GetPen(marker.GraphicColor), graphicRect);
						break;
					// A null brush leaves the interior transparent, so only the outline shows.
					case EventMarkerGraphicType.EmptyRectangle:
						drawingContext.DrawRectangle(null, penBrushHolder.GetPen(marker.GraphicColor), graphicRect);
						break;
				}

				// GraphicRect and the capture rects are set only when the graphic branch runs;
				// text-only markers keep the values MarkerGraphic starts with.
				markerGraphics.GraphicRect = graphicRect;
				// Capture rects are strips 2 × CapturePixels wide, centred on the left and right
				// edges and as tall as the graphic. For example, with CapturePixels of 3, an edge
				// at 100.5 gives a strip from 97.5 to 103.5.
				markerGraphics.LeftCaptureRect = new Rect(graphicRect.Left - Constants.CapturePixels, graphicRect.Top, Constants.CapturePixels * 2, graphicRect.Height);
				markerGraphics.RightCaptureRect = new Rect(graphicRect.Right - Constants.CapturePixels, graphicRect.Top, Constants.CapturePixels * 2, graphicRect.Height);
			}

			if (marker.VisualizationType == EventMarkerVisualizationType.Text || marker.VisualizationType == EventMarkerVisualizationType.TextAndGraphic)
			{
				// The graphic rect is passed so that a label wider than the drawn interval falls
				// back to the duration alone.
				var formattedText = GetIntervalMarkerFormattedText(marker, penBrushHolder, markerGraphics.GraphicRect);

				if (formattedText != null)
				{
					// align to graphic rectangle - if exists
					var textRect = new Rect(x + (xWidth - x - formattedText.Width) / 2, renderRect.Y + Constants.VerticalMargin, formattedText.Width, formattedText.Height);

					switch (marker.TextVerticalAlignment)
					{
						case VerticalAlignmentType.Center:
							textRect.Y = renderRect.Y + (renderRect.Height - formattedText.Height) / 2;
							break;
						case VerticalAlignmentType.Bottom:
							textRect.Y = renderRect.Y + renderRect.Height - formattedText.Height - Constants.VerticalMargin;
							break;
					}

					drawingContext.DrawText(formattedText, textRect.Location);
					markerGraphics.TextRect = textRect;
				}

				// Time labels are placed along the bottom of the whole render area
				// (verticalPosition is the full height) and are drawn even when the label text was
				// null.
				DrawIntervalMarkerTimeMetrics(drawingContext, renderRect.Height, start, end, pageBegin, pageLength, renderRect, penBrushHolder, marker.FontFamily, marker.TextColor);
			}

			return markerGraphics;
		}

		/// <summary>
		/// Draws a full-height vertical line or a memo icon, plus optional text, at marker.Begin;
		/// End is not used. It throws for the three rectangle graphic types. The top and bottom
		/// lists are shared with every other all-line zero-duration marker in the call, and with
		/// the editing marker.
		/// </summary>
		private MarkerGraphic DrawAllLineZeroDurationMarker(
			System.Windows.Media.DrawingContext drawingContext,
			System.Windows.Rect renderRect,
			Marker marker,
			DateTime pageBegin,
			TimeSpan pageLength,
			List<Rect> previousMarkersTopTextRects,
			List<Rect> previousMarkersBottomTextRects,
			PenBrushHolder penBrushHolder,
			bool isMemoExpanded)
		{
			switch (marker.GraphicType)
			{
				case EventMarkerGraphicType.Underline:
				case EventMarkerGraphicType.FillRectangle:
				case EventMarkerGraphicType.EmptyRectangle:
					throw new InvalidOperationException(String.Format("{0} all-line events can't use {1} graphic type", marker.DurationType, marker.GraphicType));
			}

			MarkerGraphic markerGraphics = new MarkerGraphic { Marker = marker };

			// date time position
			double x = NumberExtension.CoerceValue(PageSampleExtension.DateTimeToPosition(marker.Begin, pageBegin, pageLength, renderRect.Width), renderRect.Width) + renderRect.X;

			if (marker.VisualizationType == EventMarkerVisualizationType.Graphic || marker.VisualizationType == EventMarkerVisualizationType.TextAndGraphic)
			{
				// A collapsed memo draws the icon; an expanded memo draws no graphic here, and its
				// filled text box below stands in for it.
				if (marker.TextType == EventMarkerTextType.Memo)
				{
					if (!isMemoExpanded && imageMemo != null)
					{
						// a rectangle to wrap the memo text - default location at the top
						var graphicRect = new Rect((int)(x + 0.5), Constants.VerticalMargin, imageMemo.PixelWidth, imageMemo.PixelHeight);

						switch (marker.TextVerticalAlignment)
						{
							case VerticalAlignmentType.Top:
								// the following loop is stacking the markers if they intersect
								while (graphicRect.Bottom < renderRect.Height - Constants.VerticalMargin)
								{
									var r1 = previousMarkersTopTextRects.Find(r => graphicRect.IntersectsWith(r));
									// there is an intersection - move the rect down
									if (r1.Width > 0)
										graphicRect.Y = (int)(r1.Bottom + 1);
									else
										break;
								}
								previousMarkersTopTextRects.Add(graphicRect);
								break;
							case VerticalAlignmentType.Center:
								// Centred icons are not recorded in either list, so they can
								// overlap each other and are ignored by later stacking.
								graphicRect.Y = (int)((renderRect.Height - imageMemo.PixelHeight) / 2d);
								break;
							case VerticalAlignmentType.Bottom:
								// Starts one margin above the bottom and climbs by the icon height
								// plus one pixel for each intersection.
								graphicRect.Y = renderRect.Height - imageMemo.PixelHeight - Constants.VerticalMargin;
								// the following loop is stacking the markers if they intersect
								while (graphicRect.Top > Constants.VerticalMargin)
								{
									var r2 = previousMarkersBottomTextRects.Find(r => graphicRect.IntersectsWith(r));
									// there is an intersection - move the rect up
									if (r2.Width > 0)
										graphicRect.Y -= imageMemo.PixelHeight + 1;
									else
										break;
								}
								previousMarkersBottomTextRects.Add(graphicRect);
								break;
						}
						markerGraphics.GraphicRect = graphicRect;

						// draw the memo metag
						drawingContext.DrawImage(imageMemo, graphicRect);
					}
				}
				else
				{
					var x1 = (int)(x + 0.5) + 0.5;  // position 100 points on the grpahic means x-100.5
					drawingContext.DrawLine(penBrushHolder.GetPen(marker.GraphicColor), new Point(x1, renderRect.Y), new Point(x1, renderRect.Height + renderRect.Y));
					// GraphicRect is a capture strip centred on the line rather than the line's
					// own bounds.
					markerGraphics.GraphicRect = new Rect(x1 - Constants.CapturePixels, renderRect.Y, Constants.CapturePixels * 2, renderRect.Height);
				}
			}


			if (marker.VisualizationType == EventMarkerVisualizationType.Text || marker.VisualizationType == EventMarkerVisualizationType.TextAndGraphic)
			{
				var typeface = new Typeface(new FontFamily(marker.FontFamily), marker.FontItalic ? FontStyles.Italic : FontStyles.Normal,
					marker.FontBold ? FontWeights.Bold : FontWeights.Normal, FontStretches.Medium);

				var text = string.Empty;
				switch (marker.TextType)
				{
					case EventMarkerTextType.Numeric:
					case EventMarkerTextType.Alphanumeric:
						text = marker.Text ?? string.Empty;
						break;
					case EventMarkerTextType.FromDefinitionDescription:
						text = marker.Description ?? string.Empty;
						break;
					case EventMarkerTextType.Memo:
						// memos text are displayed only in expanded state
						// Memo contains TXT property, but is not displayed
						text = isMemoExpanded ? marker.Text : String.Empty;
						break;
				}

				// Stays an empty rect when there is no text, and is stored as TextRect at the end.
				var textRect = new Rect();

				if (!string.IsNullOrEmpty(text))
				{
					// memo markers never need this offset
					if (marker.TextType != EventMarkerTextType.Memo)
						x += Constants.HorizontalMargin;

					var formattedText = new FormattedText(text, CultureInfo.CurrentUICulture, System.Windows.FlowDirection.LeftToRight, typeface, marker.FontSize, penBrushHolder.GetBrush(marker.TextColor));
					textRect = new Rect(x, renderRect.Y + Constants.VerticalMargin, formattedText.Width, formattedText.Height);

					if (marker.TextType == EventMarkerTextType.Memo)
					{
						// The memo box grows by one margin on each side; the text is drawn inset
						// by the same margins further down.
						textRect.Width += 2 * Constants.HorizontalMargin;
						textRect.Height += 2 * Constants.VerticalMargin;
					}


					switch (marker.TextVerticalAlignment)
					{
						case VerticalAlignmentType.Top:
							// the following loop is stacking the markers if they intersect
							while (textRect.Bottom < renderRect.Y + renderRect.Height - Constants.VerticalMargin)
							{
								var r1 = previousMarkersTopTextRects.Find(r => textRect.IntersectsWith(r));
								// there is an intersection - move the rect down
								if (r1.Width > 0)
									textRect.Y = r1.Bottom + 1;
								else
									break;
							}
							previousMarkersTopTextRects.Add(textRect);
							break;
						case VerticalAlignmentType.Center:
							textRect.Y = renderRect.Y + (renderRect.Height - formattedText.Height) / 2;
							break;
						case VerticalAlignmentType.Bottom:
							textRect.Y = renderRect.Y + renderRect.Height - formattedText.Height - Constants.VerticalMargin;
							// the following loop is stacking the markers if they intersect
							while (textRect.Top > Constants.VerticalMargin)
							{
								var r2 = previousMarkersBottomTextRects.Find(r => textRect.IntersectsWith(r));
								// there is an intersection - move the rect up
								if (r2.Width > 0)
								{
									// Places the rect so that its text height ends one pixel above
									// the hit; for memo boxes the padded height is not used in
									// this step.
									textRect.Y = r2.Top - formattedText.Height - 1;
								}
								else
									break;
							}
							previousMarkersBottomTextRects.Add(textRect);
							break;
					}

					if (marker.TextType == EventMarkerTextType.Memo)
						drawingContext.DrawRectangle(penBrushHolder.GetBrush(marker.GraphicColor), null, textRect);

					drawingContext.DrawText(formattedText, marker.TextType == EventMarkerTextType.Memo ? new Point(textRect.X + Constants.HorizontalMargin, textRect.Y + Constants.VerticalMargin) : textRect.Location);

				}

				// Set even when no text was drawn, which gives an empty rect.
				markerGraphics.TextRect = textRect;
			}

			return markerGraphics;
		}

		/// <summary>
		/// Draws a band of markerHeight centred on offset; single-line markers do not stack against
		/// each other. It throws for a non-interval duration or GraphicType None, and returns null
		/// when Begin equals End.
		/// </summary>
		private MarkerGraphic DrawSingleLineIntervalMarker(
			System.Windows.Media.DrawingContext drawingContext,
			System.Windows.Rect renderRect,
			Marker marker,
			DateTime pageBegin,
			TimeSpan pageLength,
			double offset,
			double markerHeight,
			PenBrushHolder penBrushHolder)
		{
			if (marker.DurationType != EventMarkerDurationType.Interval)
				throw new InvalidOperationException(String.Format("invalid duration type ({0})", marker.DurationType));

			if (marker.GraphicType == EventMarkerGraphicType.None)
				throw new InvalidOperationException(String.Format("{0} single-line events can't use {1} graphic type", marker.DurationType, marker.GraphicType));

			if (marker.Begin == marker.End)
				return null;

			var start = marker.Begin < marker.End ? marker.Begin : marker.End;
			var end = marker.Begin < marker.End ? marker.End : marker.Begin;

			MarkerGraphic markerGraphics = new MarkerGraphic { Marker = marker };

			double x = NumberExtension.CoerceValue(PageSampleExtension.DateTimeToPosition(start, pageBegin, pageLength, renderRect.Width), renderRect.Width) + renderRect.X;
			double xWidth = NumberExtension.CoerceValue(PageSampleExtension.DateTimeToPosition(end, pageBegin, pageLength, renderRect.Width), renderRect.Width) + renderRect.X;

			if (marker.VisualizationType == EventMarkerVisualizationType.Graphic || marker.VisualizationType == EventMarkerVisualizationType.TextAndGraphic)
			{
				var x1 = (int)(x + 0.5) + 0.5;

				var w = (int)(xWidth - x + 0.5);

				// The band top is snapped to a half pixel; for example, offset 110 with height 20
				// gives (int)100.5 + 0.5 = 100.5.
				var graphicRect = new Rect(x1, (int)(offset - markerHeight / 2 + 0.5) + 0.5, w, markerHeight);

				switch (marker.GraphicType)
				{
					case EventMarkerGraphicType.Underline:
						// start moving the graphic from the bottom
						graphicRect.Y = (int)(graphicRect.Bottom - 3 + 0.5) + 0.5;
						graphicRect.Height = 3;
						drawingContext.DrawRectangle(penBrushHolder.GetBrush(marker.GraphicColor), penBrushHolder.GetPen(marker.GraphicColor), graphicRect);
						break;
					case EventMarkerGraphicType.FillRectangle:
						var brush = penBrushHolder.GetBrush(marker.GraphicColor);
						drawingContext.DrawRectangle(brush, penBrushHolder.GetPen(marker.GraphicColor), graphicRect);
						break;
					case EventMarkerGraphicType.EmptyRectangle:
						drawingContext.DrawRectangle(null, penBrushHolder.GetPen(marker.GraphicColor), graphicRect);
						break;
				}

				markerGraphics.GraphicRect = graphicRect;
				markerGraphics.LeftCaptureRect = new Rect(graphicRect.Left - Constants.CapturePixels, graphicRect.Top, Constants.CapturePixels * 2, graphicRect.Height);
				markerGraphics.RightCaptureRect = new Rect(graphicRect.Right - Constants.CapturePixels, graphicRect.Top, Constants.CapturePixels * 2, graphicRect.Height);
			}

			if (marker.VisualizationType == EventMarkerVisualizationType.Text || marker.VisualizationType == EventMarkerVisualizationType.TextAndGraphic)
			{
				var formattedText = GetIntervalMarkerFormattedText(marker, penBrushHolder, markerGraphics.GraphicRect);
				if (formattedText != null)
				{
					// vertical alignment
					double y = 0;
					// Top starts the text at the band top, Center centres it on offset, and Bottom
					// starts it at the band bottom, so the text sits below the band.
					switch (marker.TextVerticalAlignment)
					{
						case VerticalAlignmentType.Top:
							y = offset - markerHeight / 2;
							break;
						case VerticalAlignmentType.Center:
							y = offset - formattedText.Height / 2;
							break;
						case VerticalAlignmentType.Bottom:
							y = offset + markerHeight / 2;
							break;
					}
					// Centred horizontally between the edges, as for all-line intervals.
					markerGraphics.TextRect = new Rect(x + (xWidth - x - formattedText.Width) / 2, y, formattedText.Width, formattedText.Height);
					drawingContext.DrawText(formattedText, markerGraphics.TextRect.Location);
				}

				// Made relative to renderRect.Y because the metrics method adds it back, so the
				// labels' bottoms rest on the band bottom.
				DrawIntervalMarkerTimeMetrics(drawingContext, offset + markerHeight / 2 - renderRect.Y, start, end, pageBegin, pageLength, renderRect, penBrushHolder, marker.FontFamily, marker.TextColor);
			}
			return markerGraphics;
		}

		/// <summary>
		/// draws zero-duration marker that has single-line reference
		/// </summary>
		/// <param name="drawingContext"></param>
		/// <param name="renderRect"></param>
		/// <param name="marker"></param>
		/// <param name="pageBegin"></param>
		/// <param name="pageLength"></param>
		/// <param name="offset"></param>
		/// <param name="markerHeight"></param>
		/// <param name="penBrushHolder"></param>
		private MarkerGraphic DrawSingleLineZeroDurationMarker(
			System.Windows.Media.DrawingContext drawingContext,
			System.Windows.Rect renderRect,
			Marker marker,
			DateTime pageBegin,
			TimeSpan pageLength,
			double offset,
			double markerHeight,
			PenBrushHolder penBrushHolder)
		{
			// Only the three rectangle types throw. The text is drawn before the line, so the line
			// paints over any text it crosses.
			switch (marker.GraphicType)
			{
				case EventMarkerGraphicType.Underline:
				case EventMarkerGraphicType.FillRectangle:
				case EventMarkerGraphicType.EmptyRectangle:
					throw new InvalidOperationException(String.Format("{0} all-line events can't use {1} graphic type", marker.DurationType, marker.GraphicType));
			}

			MarkerGraphic markerGraphics = new MarkerGraphic { Marker = marker };
			double x = NumberExtension.CoerceValue(PageSampleExtension.DateTimeToPosition(marker.Begin, pageBegin, pageLength, renderRect.Width), renderRect.Width) + renderRect.X;

			if (marker.VisualizationType == EventMarkerVisualizationType.Text || marker.VisualizationType == EventMarkerVisualizationType.TextAndGraphic)
			{
				// The test reads Description for FromDefinitionDescription and Text otherwise, so
				// a Memo marker with empty Text skips this block instead of reaching the throw
				// below.
				if (!string.IsNullOrEmpty(marker.TextType == EventMarkerTextType.FromDefinitionDescription ? marker.Description : marker.Text))
				{
					var typeface = new Typeface(new FontFamily(marker.FontFamily), marker.FontItalic ? FontStyles.Italic : FontStyles.Normal,
						marker.FontBold ? FontWeights.Bold : FontWeights.Normal, FontStretches.Medium);
					var text = string.Empty;
					switch (marker.TextType)
					{
						case EventMarkerTextType.Numeric:
						case EventMarkerTextType.Alphanumeric:
							text = marker.Text ?? string.Empty;
							break;
						case EventMarkerTextType.FromDefinitionDescription:
							text = marker.Description ?? string.Empty;
							break;
						case EventMarkerTextType.Memo: throw new InvalidOperationException("interval markers cannot have RTF text");
					}

					var formattedText = new FormattedText(text, CultureInfo.CurrentUICulture, System.Windows.FlowDirection.LeftToRight, typeface, marker.FontSize, penBrushHolder.GetBrush(marker.TextColor));

					// vertical alignment
					double y = 0;
					switch (marker.TextVerticalAlignment)
					{
						case VerticalAlignmentType.Top:
							y = offset - markerHeight / 2;
							break;
						case VerticalAlignmentType.Center:
							y = offset - formattedText.Height / 2;
							break;
						case VerticalAlignmentType.Bottom:
							// The text ends at the band bottom, unlike interval text, which starts
							// there.
							y = offset + markerHeight / 2 - formattedText.Height;
							break;
					}

					// Starting CapturePixels right of x keeps the text out of the line's capture
					// strip.
					markerGraphics.TextRect = new Rect(x + Constants.CapturePixels, y, formattedText.Width, formattedText.Height);
					drawingContext.DrawText(formattedText, markerGraphics.TextRect.Location);
				}
			}

			if (marker.VisualizationType == EventMarkerVisualizationType.Graphic || marker.VisualizationType == EventMarkerVisualizationType.TextAndGraphic)
			{
				var x1 = (int)(x + 0.5) + 0.5; // position 100 points on the grpahic means x-100.5
				var point1 = new Point(x1, (int)(offset - markerHeight / 2 + 0.5) + 0.5);
				// The line is markerHeight long from the snapped band top.
				var point2 = new Point(x1, point1.Y + markerHeight);
				drawingContext.DrawLine(penBrushHolder.GetPen(marker.GraphicColor), point1, point2);
				markerGraphics.GraphicRect = new Rect(x1 - Constants.CapturePixels, point1.Y, Constants.CapturePixels * 2, markerHeight);
			}

			return markerGraphics;
		}

		/// <summary>
		/// Builds the interval label from the marker's text and its absolute duration. It throws
		/// for Memo text, and returns only the duration when the combined label is wider than a
		/// positive-width graphic.
		/// </summary>
		private FormattedText GetIntervalMarkerFormattedText(Marker marker, PenBrushHolder penBrushHolder, Rect graphicRect)
		{
			var typeface = new Typeface(new FontFamily(marker.FontFamily), marker.FontItalic ? FontStyles.Italic : FontStyles.Normal,
				marker.FontBold ? FontWeights.Bold : FontWeights.Normal, FontStretches.Medium);

			var duration = marker.End >= marker.Begin ? marker.End - marker.Begin : marker.Begin - marker.End;
			var durationText = "";
			// Under one second: whole milliseconds, for example "250 msec"; under one minute: up
			// to two decimals, for example "2.5 sec".
			if (duration < TimeSpan.FromSeconds(1.0))
				durationText = String.Format("{0:0} msec", duration.TotalMilliseconds);
			else if (duration < TimeSpan.FromMinutes(1.0))
				durationText = String.Format("{0:0.##} sec", duration.TotalSeconds);
			else
				durationText = duration.ToString(@"mm\:ss");

			var text = string.Empty;
			switch (marker.TextType)
			{
				case EventMarkerTextType.Numeric:
				case EventMarkerTextType.Alphanumeric:
					text = marker.Text ?? string.Empty;
					break;
				case EventMarkerTextType.FromDefinitionDescription:
					text = marker.Description ?? string.Empty;
					break;
				case EventMarkerTextType.Memo: throw new InvalidOperationException("interval markers cannot be of type memo");
			}

			// Non-empty text gives "text (duration)", for example "A (2.5 sec)"; otherwise the
			// label is the duration alone.
			var formattedText = new FormattedText(
				string.IsNullOrEmpty(text) ? durationText : text + " (" + durationText + ")",
				CultureInfo.CurrentUICulture, System.Windows.FlowDirection.LeftToRight, typeface, marker.FontSize, penBrushHolder.GetBrush(marker.TextColor));

			// The shortened duration label is not measured again, so it may still exceed the
			// graphic.
			if (graphicRect.Width > 0 && formattedText.Width > graphicRect.Width)
				formattedText = new FormattedText(durationText, CultureInfo.CurrentUICulture, System.Windows.FlowDirection.LeftToRight, typeface, marker.FontSize, penBrushHolder.GetBrush(marker.TextColor));

			return formattedText;
		}

		/// <summary>
		/// Writes elapsed-time labels inside an interval at regular steps from its begin. The
		/// labels' bottoms sit at renderRect.Y + verticalPosition, in a fixed 10-point normal face
		/// using the marker's font family and text colour.
		/// </summary>
		private void DrawIntervalMarkerTimeMetrics(
			System.Windows.Media.DrawingContext drawingContext,
			double verticalPosition,
			DateTime begin,
			DateTime end,
			DateTime pageBegin,
			TimeSpan pageLength,
			Rect renderRect,
			PenBrushHolder penBrushHolder,
			string fontFamily,
			Color textColor)
		{
			var typeface = new Typeface(new FontFamily(fontFamily), FontStyles.Normal, FontWeights.Normal, FontStretches.Medium);

			// metrics are drawed at 4-second or multiply of 4 second intervals
			var metricsDuration = pageLength.TotalSeconds * 100 / renderRect.Width;
			// round to multiplication of 4 seconds
			metricsDuration = (Math.Ceiling(metricsDuration / 4)) * 4;
			// For example, width 1000 px and a 10 s page give 1 s per 100 px, so the step is
			// Ceiling(0.25) × 4 = 4 s, which is 1000 × 4 / 10 = 400 px.
			var numberOfPixelsInMetricsDuration = renderRect.Width * metricsDuration / pageLength.TotalSeconds;

			// marker begin x position
			double x = PageSampleExtension.DateTimeToPosition(begin, pageBegin, pageLength, renderRect.Width) + renderRect.X;

			// duratio of the marker
			var markerDuration = end - begin;
			// real marker end x position
			double xWidth = NumberExtension.CoerceValue(PageSampleExtension.DateTimeToPosition(end, pageBegin, pageLength, renderRect.Width), renderRect.Width) + renderRect.X;

			// One label per whole step; a 13 s marker with 4 s steps gets labels at 4, 8 and 12 s
			// after begin. Here x is not coerced, so for a marker starting before the page the
			// first positions can be negative and are skipped.
			for (var i = 0; i < (int)(markerDuration.TotalSeconds / metricsDuration); i++)
			{
				var metricPosition = x + (i + 1) * numberOfPixelsInMetricsDuration;
				if (metricPosition < 0)
					continue;

				// The label shows the cumulative step in seconds, for example "8 sec".
				var formattedText = new FormattedText(string.Format("{0} sec", (i + 1) * metricsDuration), CultureInfo.CurrentUICulture, System.Windows.FlowDirection.LeftToRight, typeface, 10, penBrushHolder.GetBrush(textColor));
				// Stops at the first label that would run past the coerced right edge, since later
				// labels lie further right.
				if (metricPosition + formattedText.Width > xWidth)
					break;

				// A position from 0 up to renderRect.Left ends the loop rather than being skipped.
				if (metricPosition < renderRect.Left)
					break;
				else
					drawingContext.DrawText(formattedText, new Point(metricPosition, renderRect.Y + verticalPosition - formattedText.Height));
			}
		}
	}
}
