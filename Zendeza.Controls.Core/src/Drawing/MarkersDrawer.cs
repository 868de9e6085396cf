/*
 * Draws time-based event markers onto a WPF DrawingContext for one displayed page. Each marker
 * time becomes an x position through DateTimeToPosition over pageBegin, pageLength and the render
 * width. Both Draw overloads split markers by reference type (all lines or a single line) and
 * duration type (interval or zero duration), then pass them to four private drawers. The overload
 * that takes PageData also collects MarkerGraphic hit areas and draws the marker being edited
 * last. Lists of rectangles created in each Draw call are shared across all-line drawers, so later
 * labels, underlines and memo icons stack beside earlier ones instead of overlapping.
 */
using Common.Logging;
using Zendeza.Infrastructure.EegCommon.General;
using Zendeza.Framework.Utility;
using Zendeza.Controls.Core.Helpers;
using Zendeza.Controls.Core.Objects;
using Zendeza.Controls.Core.StaticData;
using Zendeza.Domain.Types;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Linq;
using Zendeza.Infrastructure.EegCommon.Events;

namespace Zendeza.Controls.Core.Drawing
{
	/// <summary>
	/// represents a component for drawing annotations
	/// </summary>
	public sealed class MarkersDrawer
	{
		/// <summary>
		/// Shared logger, used here only to report a failure to load the memo image.
		/// </summary>
		private static readonly ILog log = LogManager.GetLogger("filelogger");

		/// <summary>
		/// Parsed once per instance. An all-line interval marker whose EventDefinitionGuid equals
		/// this value takes the separate branch in DrawAllLineIntervalMarker, which always shows a
		/// duration label inside its graphic.
		/// </summary>
		private readonly Guid setToReadEventMarkerDefinitionGuid = Guid.Parse(EventMarkerDefinitionGuids.Read);
		/// <summary>
		/// Icon for collapsed memo markers. It stays null if loading failed, and
		/// DrawAllLineZeroDurationMarker then draws no graphic for a collapsed memo.
		/// </summary>
		private BitmapImage imageMemo;

		/// <summary>
		/// initializes a new instance of the MarkersDrawer class
		/// </summary>
		public MarkersDrawer()
		{
			// Any exception while loading the embedded resource is logged and swallowed, so
			// construction never fails; only imageMemo is left null.
			try
			{
				//WPF does not support using loose Images in assemblies 
				imageMemo = new BitmapImage(new Uri("pack://application:,,,/Zendeza.Controls.Core;component/Images/annotation_32px.png"));
			}
			catch (Exception ex)
			{
				log.ErrorFormat("MarkersDrawer CTOR failed: {0}", ex.ToString());
			}
		}

		/// <summary>
		/// Draws markers without returning hit areas. leftMargin is added to every x position, and
		/// line positions come from BaselineHelper using numberOfLines. A null list draws nothing.
		/// </summary>
		public void Draw(DrawingContext drawingContext, Size renderSize, double leftMargin, List<Marker> markers, int numberOfLines, DateTime pageBegin, TimeSpan pageLength, bool isMemoExpanded)
		{
			if (markers == null) return;
			var penBrushHolder = new PenBrushHolder();

			// Holds every all-line marker of either duration type; the next line narrows it to
			// intervals.
			var intervalMarkers = markers.Where(m => m.ReferenceType == EventMarkerReferenceType.AllLines);
			var allLineMarkers = intervalMarkers.Where(m => m.DurationType == EventMarkerDurationType.Interval);
			// Shared by all all-line interval markers in this call, so each Underline graphic can
			// move above the underlines already drawn.
			List<Rect> intervalMarkersUnderlineRects = new List<Rect>();
			foreach (var marker in allLineMarkers)
			{
				DrawAllLineIntervalMarker(drawingContext, renderSize, leftMargin, marker, pageBegin, pageLength, intervalMarkersUnderlineRects, penBrushHolder);
			}

			var allLineZeroDurationMarkers = intervalMarkers.Where(m => m.DurationType == EventMarkerDurationType.ZeroDuration);
			// The top and bottom lists let zero-duration all-line markers stack their memo icons
			// and texts against earlier ones at the same alignment.
			List<Rect> zeroDurationMarkersTopTextRects = new List<Rect>();
			List<Rect> zeroDurationMarkersBottomTextRects = new List<Rect>();
			foreach (var marker in allLineZeroDurationMarkers)
			{
				DrawAllLineZeroDurationMarker(drawingContext, renderSize, leftMargin, marker, pageBegin, pageLength, zeroDurationMarkersTopTextRects, zeroDurationMarkersBottomTextRects, penBrushHolder, isMemoExpanded);
			}

			var lineBasedMarkers = markers.Where(m => m.ReferenceType == EventMarkerReferenceType.SingleLine);
			var singleLineMarkers = lineBasedMarkers.Where(m => m.DurationType == EventMarkerDurationType.Interval);
			// Guards against division by zero: with numberOfLines 0 the full height is used as one
			// line.
			double totalNumberOfLines = Math.Max(numberOfLines, 1);
			// Per-line height minus 4, clamped to the marker height limits and truncated; for
			// example, a 400 px height with 10 lines gives 36 before clamping.
			var markerHeight = (int)NumberExtension.CoerceValue((renderSize.Height / totalNumberOfLines) - 4, Constants.MinMarkerHeight, Constants.MaxMarkerHeight);

			foreach (var marker in singleLineMarkers)
			{
				// The relative offset from BaselineHelper is scaled by the render height to give
				// the marker's vertical centre in pixels.
				DrawSingleLineIntervalMarker(drawingContext, renderSize, leftMargin, marker, pageBegin, pageLength, BaselineHelper.CalculateOffsetRelative(marker.LineIndex, numberOfLines, true) * renderSize.Height, markerHeight, penBrushHolder);
			}

			foreach (var marker in lineBasedMarkers.Where(m => m.DurationType == EventMarkerDurationType.ZeroDuration))
			{
				DrawSingleLineZeroDurationMarker(drawingContext, renderSize, leftMargin, marker, pageBegin, pageLength, BaselineHelper.CalculateOffsetRelative(marker.LineIndex, numberOfLines, true) * renderSize.Height, markerHeight, penBrushHolder);
			}
		}

		/// <summary>
		/// draws the markers onto the given drawing-context
		/// </summary>
		/// <param name="drawingContext">the drawing-context</param>
		/// <param name="renderSize">the size of the drawing-context's control</param>
		/// <param name="markers">the markers that must be drawn</param>
		/// <param name="pageBegin">the beginning of displayed page</param>
		/// <param name="pageLength">the length of the displayed page</param>
		/// <param name="isMemoExpanded">true if memo markers with memo text are expanded</param>
		/// <param name="editingMarker">the marker that is currently being edited</param>
		public List<MarkerGraphic> Draw(DrawingContext drawingContext, Size renderSize, PageData<Marker> markers, DateTime pageBegin, TimeSpan pageLength, bool isMemoExpanded, Marker editingMarker = null)
		{
			// A null page returns null rather than an empty list, so callers must check for it.
			if (markers == null) return null;

			var graphics = new List<MarkerGraphic>();

			var penBrushHolder = new PenBrushHolder();

			// The edited marker's ID is filtered out of every regular pass below, so that marker
			// is drawn only once, at the end.
			var editingId = editingMarker != null ? editingMarker.ID : Guid.Empty;
			var intervalMarkers = markers.DataObjects.Where(m => m.ReferenceType == EventMarkerReferenceType.AllLines && m.ID != editingId);
			// Sorted by GraphicType in descending order of the enum's numeric values, which
			// decides drawing order and therefore which underlines claim the lower stacking
			// positions.
			var allLineMarkers = intervalMarkers.Where(m => m.DurationType == EventMarkerDurationType.Interval).OrderByDescending(m => m.GraphicType);
			List<Rect> intervalMarkersUnderlineRects = new List<Rect>();
			foreach (var marker in allLineMarkers)
			{
				var graphic = DrawAllLineIntervalMarker(drawingContext, renderSize, 0, marker, pageBegin, pageLength, intervalMarkersUnderlineRects, penBrushHolder);
				if (graphic != null) graphics.Add(graphic);
			}

			var allLineZeroDurationMarkers = intervalMarkers.Where(m => m.DurationType == EventMarkerDurationType.ZeroDuration && m.ID != editingId);
			List<Rect> zeroDurationMarkersTopTextRects = new List<Rect>();
			List<Rect> zeroDurationMarkersBottomTextRects = new List<Rect>();
			foreach (var marker in allLineZeroDurationMarkers)
			{
				var graphic = DrawAllLineZeroDurationMarker(drawingContext, renderSize, 0, marker, pageBegin, pageLength, zeroDurationMarkersTopTextRects, zeroDurationMarkersBottomTextRects, penBrushHolder, isMemoExpanded);
				if (graphic != null) graphics.Add(graphic);
			}

			var lineBasedMarkers = markers.DataObjects.Where(m => m.ReferenceType == EventMarkerReferenceType.SingleLine && m.ID != editingId);
			var singleLineMarkers = lineBasedMarkers.Where(m => m.DurationType == EventMarkerDurationType.Interval);
			// At least 1, so an empty group layout does not divide by zero.
			var numberOfBaselines = Math.Max(markers.Groups.TotalNumberOfBaselines(), 1);
			// Example: a 600 px height with 10 baselines gives 60; after clamping and truncation,
			// subtracting 2 gives 58, provided 60 lies within the limits.
			var markerHeight = (int)NumberExtension.CoerceValue((renderSize.Height / numberOfBaselines), Constants.MinMarkerHeight, Constants.MaxMarkerHeight) - 2; // single line markers drawn below the baseline => maxheight = distance between baselines - 2

			foreach (var marker in singleLineMarkers)
			{
				// The line's Offset is a fraction of the render height, multiplied below to get
				// the pixel centre for that line.
				var property = markers.Groups.LinePropertyFromLineIndex(marker.LineIndex);
				var graphic = DrawSingleLineIntervalMarker(drawingContext, renderSize, 0, marker, pageBegin, pageLength, property.Offset * renderSize.Height, markerHeight, penBrushHolder);
				if (graphic != null) graphics.Add(graphic);
			}

			foreach (var marker in lineBasedMarkers.Where(m => m.DurationType == EventMarkerDurationType.ZeroDuration))
			{
				var property = markers.Groups.LinePropertyFromLineIndex(marker.LineIndex);
				var graphic = DrawSingleLineZeroDurationMarker(drawingContext, renderSize, 0, marker, pageBegin, pageLength, property.Offset * renderSize.Height, markerHeight, penBrushHolder);
				if (graphic != null) graphics.Add(graphic);
			}

			// always one at the end
			if (editingMarker != null)
			{
				// The edited marker is drawn after everything else so it sits on top. It still
				// uses the shared stacking lists, but its MarkerGraphic is not added to the
				// returned list.
				if (editingMarker.ReferenceType == EventMarkerReferenceType.AllLines)
				{
					// all line markers
					if (editingMarker.DurationType == EventMarkerDurationType.Interval)
						DrawAllLineIntervalMarker(drawingContext, renderSize, 0, editingMarker, pageBegin, pageLength, intervalMarkersUnderlineRects, penBrushHolder);
					else
						DrawAllLineZeroDurationMarker(drawingContext, renderSize, 0, editingMarker, pageBegin, pageLength, zeroDurationMarkersTopTextRects, zeroDurationMarkersBottomTextRects, penBrushHolder, isMemoExpanded);
				}
				else
				{
					// single line markers
					var property = markers.Groups.LinePropertyFromLineIndex(editingMarker.LineIndex);

					if (editingMarker.DurationType == EventMarkerDurationType.Interval)
						DrawSingleLineIntervalMarker(drawingContext, renderSize, 0, editingMarker, pageBegin, pageLength, property.Offset * renderSize.Height, markerHeight, penBrushHolder);
					else
						DrawSingleLineZeroDurationMarker(drawingContext, renderSize, 0, editingMarker, pageBegin, pageLength, property.Offset * renderSize.Height, markerHeight, penBrushHolder);
				}
			}

			// Reversing puts the most recently drawn graphic first, so a front-to-back search of
			// the list meets the topmost graphic first.
			graphics.Reverse();
			return graphics;
		}

		/// <summary>
		/// draws all-line interval annotations
		/// </summary>
		/// <param name="drawingContext">the drawing-context</param>
		/// <param name="renderSize">the size of the drawing-context's control</param>
		/// <param name="leftMargin">left-margin</param>
		/// <param name="marker">the marker that must be drawn</param>
		/// <param name="pageBegin">the beginning of displayed page</param>
		/// <param name="pageLength">the length of the displayed page</param>
		/// <param name="previousMarkersUnderlineRects">the collection of rectangles from markers that are already drawn</param>
		/// <exception cref="InvalidOperationException"></exception>
		private MarkerGraphic DrawAllLineIntervalMarker(DrawingContext drawingContext, Size renderSize, double leftMargin, Marker marker, DateTime pageBegin, TimeSpan pageLength, List<Rect> previousMarkersUnderlineRects, PenBrushHolder penBrushHolder)
		{
			// Only intervals with a real graphic type are accepted. A zero-length interval returns
			// null, which both Draw overloads skip.
			if (marker.DurationType != EventMarkerDurationType.Interval)
				throw new InvalidOperationException(string.Format("invalid duration type ({0})", marker.DurationType));
			if (marker.GraphicType == EventMarkerGraphicType.None)
				throw new InvalidOperationException(string.Format("{0} all-line events can't use {1} graphic type", marker.DurationType, marker.GraphicType));
			if (marker.Begin == marker.End) return null;

			// Normalizes markers whose End precedes Begin, so the rectangle width is never
			// negative.
			var rectMarkerBegin = marker.Begin < marker.End ? marker.Begin : marker.End;
			var rectMarkerEnd = marker.Begin < marker.End ? marker.End : marker.Begin;

			var graphic = new MarkerGraphic() { Marker = marker };

			// Positions are clamped by CoerceValue against the render width before leftMargin is
			// added, so the margin shifts the clamped range.
			var beginOffset = NumberExtension.CoerceValue(rectMarkerBegin.DateTimeToPosition(pageBegin, pageLength, renderSize.Width), renderSize.Width) + leftMargin;
			var endOffset = NumberExtension.CoerceValue(rectMarkerEnd.DateTimeToPosition(pageBegin, pageLength, renderSize.Width), renderSize.Width) + leftMargin;

			if (marker.EventDefinitionGuid == setToReadEventMarkerDefinitionGuid)
			{
				// A width of 0 turns off the short-label fallback, so this branch always shows the
				// full text with the duration.
				var formattedText = GetIntervalMarkerFormattedText(marker, penBrushHolder, 0);

				// Rounds to the nearest pixel, then adds 0.5 so a 1 px pen falls on one device
				// pixel; for example, 12.3 becomes 12.5.
				var x = ((int)(beginOffset + 0.5)) + 0.5;
				var width = (int)(endOffset - beginOffset + 0.5);

				// Default geometry spans the full height, starting half a pixel above the top;
				// Underline narrows it below.
				var graphicRect = new Rect(x, -0.5, width, ((int)renderSize.Height) + 0.5);

				switch (marker.GraphicType)
				{
					case EventMarkerGraphicType.Underline:
						// The band is at least as tall as the label, so the duration text fits
						// inside the underline.
						var height = formattedText is object ? Math.Max(formattedText.Height, Constants.SetToReadUnderlineMarkerHeight) : Constants.SetToReadUnderlineMarkerHeight;
						graphicRect.Y = ((int)(renderSize.Height - height + 0.5)) + 0.5;
						graphicRect.Height = height;
						// List.Find returns a default Rect with zero width when nothing
						// intersects, so Width > 0 means a collision. Each collision moves the
						// band up one step until it is free or reaches the top margin, where
						// overlap is allowed.
						while (graphicRect.Top > Constants.VerticalMargin)
						{
							var intersectingRect = previousMarkersUnderlineRects.Find(r => graphicRect.IntersectsWith(r));
							if (intersectingRect.Width > 0)
								graphicRect.Y -= Constants.AllLineUnderlineMarkerHeight + 1; // position above previous rect
							else break;
						}
						drawingContext.DrawRectangle(penBrushHolder.GetBrush(marker.GraphicColor), penBrushHolder.GetPen(marker.GraphicColor, 1), graphicRect);
						// Recorded so later underlines in the same Draw call stack above this one.
						previousMarkersUnderlineRects.Add(graphicRect);
						break;
					case EventMarkerGraphicType.FillRectangle:
						var brush = penBrushHolder.GetBrush(marker.GraphicColor);
						drawingContext.DrawRectangle(brush, penBrushHolder.GetPen(marker.GraphicColor, 1), graphicRect);
						break;
					case EventMarkerGraphicType.EmptyRectangle:
						drawingContext.DrawRectangle(null, penBrushHolder.GetPen(marker.GraphicColor, 1), graphicRect);
						break;
				}

				graphic.GraphicRect = graphicRect;
				// Empty capture rects give these markers no edge grips.
				graphic.LeftCaptureRect = new Rect();
				graphic.RightCaptureRect = new Rect();

				if (formattedText is object)
				{
					// Centred horizontally over the interval; the next line replaces the
					// provisional Y to centre the text inside the graphic.
					var textRect = new Rect(beginOffset + ((endOffset - beginOffset - formattedText.Width) / 2), Constants.VerticalMargin, formattedText.Width, formattedText.Height);
					textRect.Y = graphic.GraphicRect.Top + ((graphic.GraphicRect.Height - formattedText.Height) / 2);

					drawingContext.DrawText(formattedText, textRect.Location);
					graphic.TextRect = textRect;
				}
			}
			else
			{
				// When the visualization has no graphic, GraphicRect stays an empty default. Its
				// zero width then disables the short-label fallback in the text part below.
				if (marker.VisualizationType == EventMarkerVisualizationType.Graphic || marker.VisualizationType == EventMarkerVisualizationType.TextAndGraphic)
				{
					var x = ((int)(beginOffset + 0.5)) + 0.5;
					var width = (int)(endOffset - beginOffset + 0.5);

					var graphicRect = new Rect(x, -0.5, width, ((int)renderSize.Height) + 0.5);

					switch (marker.GraphicType)
					{
						case EventMarkerGraphicType.Underline:
							// Same stacking as above, but the band has the fixed all-line
							// underline height instead of growing with the text.
							graphicRect.Y = ((int)(renderSize.Height - Constants.AllLineUnderlineMarkerHeight + 0.5)) + 0.5;
							graphicRect.Height = Constants.AllLineUnderlineMarkerHeight;
							while (graphicRect.Top > Constants.VerticalMargin)
							{
								var intersectingRect = previousMarkersUnderlineRects.Find(r => graphicRect.IntersectsWith(r));
								if (intersectingRect.Width > 0)
									graphicRect.Y -= (Constants.AllLineUnderlineMarkerHeight + 1); // position above previous rect
								else break;
							}
							drawingContext.DrawRectangle(penBrushHolder.GetBrush(marker.GraphicColor), penBrushHolder.GetPen(marker.GraphicColor, 1), graphicRect);
							previousMarkersUnderlineRects.Add(graphicRect);
							break;
						case EventMarkerGraphicType.FillRectangle:
							var brush = penBrushHolder.GetBrush(marker.GraphicColor);
							drawingContext.DrawRectangle(brush, penBrushHolder.GetPen(marker.GraphicColor, 1), graphicRect);
							break;
						case EventMarkerGraphicType.EmptyRectangle:
							drawingContext.DrawRectangle(null, penBrushHolder.GetPen(marker.GraphicColor, 1), graphicRect);
							break;
					}

					graphic.GraphicRect = graphicRect;
					// Each capture rect is 2 × CapturePixels wide and centred on one vertical edge
					// of the graphic, giving a grab area for that edge.
					graphic.LeftCaptureRect = new Rect(graphicRect.Left - Constants.CapturePixels, graphicRect.Top, Constants.CapturePixels * 2, graphicRect.Height);
					graphic.RightCaptureRect = new Rect(graphicRect.Right - Constants.CapturePixels, graphicRect.Top, Constants.CapturePixels * 2, graphicRect.Height);
				}

				if (marker.VisualizationType == EventMarkerVisualizationType.Text || marker.VisualizationType == EventMarkerVisualizationType.TextAndGraphic)
				{
					// Passing the graphic width makes the label fall back to the duration alone
					// when the full text is wider than the drawn interval.
					var formattedText = GetIntervalMarkerFormattedText(marker, penBrushHolder, graphic.GraphicRect.Width);
					if (formattedText is object)
					{
						var textRect = new Rect(beginOffset + ((endOffset - beginOffset - formattedText.Width) / 2), Constants.VerticalMargin, formattedText.Width, formattedText.Height);

						// Top alignment keeps the VerticalMargin Y set above; other values also
						// leave it unchanged.
						switch (marker.TextVerticalAlignment)
						{
							case VerticalAlignmentType.Center:
								textRect.Y = (renderSize.Height - formattedText.Height) / 2;
								break;
							case VerticalAlignmentType.Bottom:
								textRect.Y = renderSize.Height - formattedText.Height - Constants.VerticalMargin;
								break;
						}
						drawingContext.DrawText(formattedText, textRect.Location);
						graphic.TextRect = textRect;
					}
					// DrawIntervalMarkerTimeMetrics computes x without any margin, so the
					// translation shifts its output by leftMargin; Pop restores the transform
					// stack. Passing renderSize.Height puts the second labels along the bottom
					// edge.
					drawingContext.PushTransform(new TranslateTransform(leftMargin, 0));
					DrawIntervalMarkerTimeMetrics(drawingContext, renderSize.Height, rectMarkerBegin, rectMarkerEnd, pageBegin, pageLength, renderSize, penBrushHolder, marker.FontFamily, marker.TextColor);
					drawingContext.Pop();
				}
			}

			return graphic;
		}

		/// <summary>
		/// draws all-line zero-duration annotations
		/// </summary>
		/// <param name="leftMargin">left-margin</param>
		/// <exception cref="InvalidOperationException"></exception>
		private MarkerGraphic DrawAllLineZeroDurationMarker(DrawingContext drawingContext, Size renderSize, double leftMargin, Marker marker, DateTime pageBegin, TimeSpan pageLength, List<Rect> previousMarkersTopTextRects, List<Rect> previousMarkersBottomTextRects, PenBrushHolder penBrushHolder, bool isMemoExpanded)
		{
			// A zero-duration marker is a single point in time, so area graphic types are
			// rejected.
			switch (marker.GraphicType)
			{
				case EventMarkerGraphicType.Underline:
				case EventMarkerGraphicType.FillRectangle:
				case EventMarkerGraphicType.EmptyRectangle:
					throw new InvalidOperationException(string.Format("{0} all-line events can't use {1} graphic type", marker.DurationType, marker.GraphicType));
			}

			var graphic = new MarkerGraphic() { Marker = marker };
			// Only Begin matters for a zero-duration marker.
			var markerOffset = NumberExtension.CoerceValue(marker.Begin.DateTimeToPosition(pageBegin, pageLength, renderSize.Width), renderSize.Width) + leftMargin;

			if (marker.VisualizationType == EventMarkerVisualizationType.Graphic || marker.VisualizationType == EventMarkerVisualizationType.TextAndGraphic)
			{
				// A collapsed memo shows an icon. An expanded memo draws no graphic here, and the
				// text section below draws the memo box instead.
				if (marker.TextType == EventMarkerTextType.Memo)
				{
					if (!isMemoExpanded && imageMemo is object)
					{
						// memo text is not expanded => display image
						var x = (int)(markerOffset + 0.5);
						var graphicRect = new Rect(x, Constants.VerticalMargin, imageMemo.PixelWidth, imageMemo.PixelHeight);
						switch (marker.TextVerticalAlignment)
						{
							case VerticalAlignmentType.Top:
								// check if there is an upper memo rect on this position
								while (graphicRect.Bottom < renderSize.Height - Constants.VerticalMargin)
								{
									var intersectingTopMemoRect = previousMarkersTopTextRects.Find(r => graphicRect.IntersectsWith(r));
									if (intersectingTopMemoRect.Width > 0)
										graphicRect.Y = (int)(intersectingTopMemoRect.Bottom + 1); // position below previous rect
									else
										break;
								}
								// Icons and top-aligned texts share this list, so they avoid each
								// other.
								previousMarkersTopTextRects.Add(graphicRect);
								break;
							case VerticalAlignmentType.Center:
								// Centred icons are not recorded in any list, so they can overlap
								// other items.
								graphicRect.Y = (int)((renderSize.Height - imageMemo.PixelHeight) / 2);
								break;
							case VerticalAlignmentType.Bottom:
								// Starts at the bottom margin. Each collision then moves the icon
								// up by its own height plus 1, until it is free or its top reaches
								// the upper margin.
								graphicRect.Y = renderSize.Height - imageMemo.PixelHeight - Constants.VerticalMargin;
								// check if there is a lower memo rect on this position
								while (graphicRect.Top > Constants.VerticalMargin)
								{
									var intersectingBottomMemoRect = previousMarkersBottomTextRects.Find(r => graphicRect.IntersectsWith(r));
									if (intersectingBottomMemoRect.Width > 0)
										graphicRect.Y -= (imageMemo.PixelHeight + 1); // position above previous rect
									else
										break;
								}
								previousMarkersBottomTextRects.Add(graphicRect);
								break;
						}

						graphic.GraphicRect = graphicRect;
						// The rect has the image's pixel size, so the icon is drawn unscaled.
						drawingContext.DrawImage(imageMemo, graphicRect);
					}
				}
				else
				{
					// A full-height vertical line; its hit area is a band of 2 × CapturePixels
					// centred on it.
					var x = ((int)(markerOffset + 0.5)) + 0.5;
					drawingContext.DrawLine(penBrushHolder.GetPen(marker.GraphicColor, 1), new Point(x, 0), new Point(x, renderSize.Height));
					graphic.GraphicRect = new Rect(x - Constants.CapturePixels, 0, Constants.CapturePixels * 2, renderSize.Height);
				}
			}

			if (marker.VisualizationType == EventMarkerVisualizationType.Text || marker.VisualizationType == EventMarkerVisualizationType.TextAndGraphic)
			{
				var textRect = new Rect();
				var typeface = new Typeface(new FontFamily(marker.FontFamily), marker.FontItalic ? FontStyles.Italic : FontStyles.Normal, marker.FontBold ? FontWeights.Bold : FontWeights.Normal, FontStretches.Medium);
				var text = string.Empty;

				// Any other TextType leaves the text empty, and nothing is drawn. A memo shows its
				// text only when expanded.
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
						text = isMemoExpanded ? marker.Text : string.Empty;
						break;
				}

				if (!string.IsNullOrEmpty(text))
				{
					// Non-memo text starts a margin to the right of the line. A memo box starts at
					// the line itself.
					if (marker.TextType != EventMarkerTextType.Memo)
						markerOffset += Constants.HorizontalMargin;

					var formattedText = new FormattedText(text, System.Globalization.CultureInfo.CurrentUICulture, FlowDirection.LeftToRight, typeface, marker.FontSize, penBrushHolder.GetBrush(marker.TextColor));
					textRect = new Rect(markerOffset, Constants.VerticalMargin, formattedText.Width, formattedText.Height);
					// A memo gets a padded box: the text size plus a margin on every side.
					if (marker.TextType == EventMarkerTextType.Memo)
					{
						textRect.Width += 2 * Constants.HorizontalMargin;
						textRect.Height += 2 * Constants.VerticalMargin;
					}

					switch (marker.TextVerticalAlignment)
					{
						case VerticalAlignmentType.Top:
							// check if there is an upper text rect on this position
							while (textRect.Bottom < renderSize.Height - Constants.VerticalMargin)
							{
								var intersectingTopTextRect = previousMarkersTopTextRects.Find(r => textRect.IntersectsWith(r));
								if (intersectingTopTextRect.Width > 0)
									textRect.Y = intersectingTopTextRect.Bottom + 1; // position below previous rect
								else
									break;
							}
							// Recorded so later top-aligned texts and memo icons avoid this one.
							previousMarkersTopTextRects.Add(textRect);
							break;
						case VerticalAlignmentType.Center:
							textRect.Y = (renderSize.Height - formattedText.Height) / 2;
							break;
						case VerticalAlignmentType.Bottom:
							// Starts at the bottom margin; each collision places the text just
							// above the rectangle it hits, using the text height.
							textRect.Y = renderSize.Height - formattedText.Height - Constants.VerticalMargin;
							// check if there is a lower text rect on this position
							while (textRect.Top > Constants.VerticalMargin)
							{
								var intersectingBottomTextRect = previousMarkersBottomTextRects.Find(r => textRect.IntersectsWith(r));
								if (intersectingBottomTextRect.Width > 0)
									textRect.Y = intersectingBottomTextRect.Top - formattedText.Height - 1; // position above previous rect
								else
									break;
							}
							previousMarkersBottomTextRects.Add(textRect);
							break;
					}

					// background color
					if (marker.TextType == EventMarkerTextType.Memo)
					{
						// The memo box is filled with GraphicColor, and the text is inset by the
						// margins to sit inside the padding.
						drawingContext.DrawRectangle(penBrushHolder.GetBrush(marker.GraphicColor), null, textRect);
						drawingContext.DrawText(formattedText, new Point(textRect.X + Constants.HorizontalMargin, textRect.Y + Constants.VerticalMargin));
					}
					else
					{
						drawingContext.DrawText(formattedText, textRect.Location);
					}
				}

				// When there is no text, TextRect is an empty default Rect.
				graphic.TextRect = textRect;
			}

			return graphic;
		}

		/// <summary>
		/// draws one-line interval markers
		/// </summary>
		/// <param name="leftMargin">left-margin</param>
		/// <exception cref="InvalidOperationException"></exception>
		private MarkerGraphic DrawSingleLineIntervalMarker(DrawingContext drawingContext, Size renderSize, double leftMargin, Marker marker, DateTime pageBegin, TimeSpan pageLength, double offset, double markerHeight, PenBrushHolder penBrushHolder)
		{
			// Same validation and normalization as the all-line interval drawer. Here the graphic
			// spans only markerHeight around the line's offset.
			if (marker.DurationType != EventMarkerDurationType.Interval)
				throw new InvalidOperationException(string.Format("invalid duration type ({0})", marker.DurationType));
			if (marker.GraphicType == EventMarkerGraphicType.None)
				throw new InvalidOperationException(string.Format("{0} single-line events can't use {1} graphic type", marker.DurationType, marker.GraphicType));
			if (marker.Begin == marker.End) return null;

			var rectMarkerBegin = marker.Begin < marker.End ? marker.Begin : marker.End;
			var rectMarkerEnd = marker.Begin < marker.End ? marker.End : marker.Begin;

			var graphic = new MarkerGraphic() { Marker = marker };

			var beginOffset = NumberExtension.CoerceValue(rectMarkerBegin.DateTimeToPosition(pageBegin, pageLength, renderSize.Width), renderSize.Width) + leftMargin;
			var endOffset = NumberExtension.CoerceValue(rectMarkerEnd.DateTimeToPosition(pageBegin, pageLength, renderSize.Width), renderSize.Width) + leftMargin;

			if (marker.VisualizationType == EventMarkerVisualizationType.Graphic || marker.VisualizationType == EventMarkerVisualizationType.TextAndGraphic)
			{
				var x = ((int)(beginOffset + 0.5)) + 0.5;
				var width = (int)(endOffset - beginOffset + 0.5);

				// Centred vertically on offset; for example, offset 100 with height 36 gives 82.5
				// as the top.
				var graphicRect = new Rect(x, ((int)(offset - (markerHeight / 2) + 0.5)) + 0.5, width, markerHeight);

				switch (marker.GraphicType)
				{
					case EventMarkerGraphicType.Underline:
						// Underline becomes a 3 px band at the bottom of that box.
						graphicRect.Y = ((int)(graphicRect.Bottom - 3 + 0.5)) + 0.5;
						graphicRect.Height = 3;
						drawingContext.DrawRectangle(penBrushHolder.GetBrush(marker.GraphicColor), penBrushHolder.GetPen(marker.GraphicColor, 1), graphicRect);
						break;
					case EventMarkerGraphicType.FillRectangle:
						var brush = penBrushHolder.GetBrush(marker.GraphicColor);
						drawingContext.DrawRectangle(brush, penBrushHolder.GetPen(marker.GraphicColor, 1), graphicRect);
						break;
					case EventMarkerGraphicType.EmptyRectangle:
						drawingContext.DrawRectangle(null, penBrushHolder.GetPen(marker.GraphicColor, 1), graphicRect);
						break;
				}
				graphic.GraphicRect = graphicRect;
				// Capture rects are 2 × CapturePixels wide, centred on the left and right edges,
				// and as tall as the graphic.
				graphic.LeftCaptureRect = new Rect(graphicRect.Left - Constants.CapturePixels, graphicRect.Top, Constants.CapturePixels * 2, graphicRect.Height);
				graphic.RightCaptureRect = new Rect(graphicRect.Right - Constants.CapturePixels, graphicRect.Top, Constants.CapturePixels * 2, graphicRect.Height);
			}

			if (marker.VisualizationType == EventMarkerVisualizationType.Text || marker.VisualizationType == EventMarkerVisualizationType.TextAndGraphic)
			{
				var formattedText = GetIntervalMarkerFormattedText(marker, penBrushHolder, graphic.GraphicRect.Width);
				if (formattedText is object)
				{
					// Top places the text above the box, Center centres it on the line, and Bottom
					// places it below the box. Any other value leaves 0.
					double textOffset = 0;
					switch (marker.TextVerticalAlignment)
					{
						case VerticalAlignmentType.Top:
							textOffset = offset - (markerHeight / 2) - formattedText.Height;
							break;
						case VerticalAlignmentType.Center:
							textOffset = offset - (formattedText.Height / 2);
							break;
						case VerticalAlignmentType.Bottom:
							textOffset = offset + (markerHeight / 2);
							break;
					}
					// Centred horizontally over the interval, as in the all-line drawer.
					graphic.TextRect = new Rect(beginOffset + ((endOffset - beginOffset - formattedText.Width) / 2), textOffset, formattedText.Width, formattedText.Height);
					drawingContext.DrawText(formattedText, graphic.TextRect.Location);
				}

				drawingContext.PushTransform(new TranslateTransform(leftMargin, 0));
				// The second labels sit on the bottom edge of the marker box and are shifted by
				// leftMargin.
				DrawIntervalMarkerTimeMetrics(drawingContext, offset + (markerHeight / 2), rectMarkerBegin, rectMarkerEnd, pageBegin, pageLength, renderSize, penBrushHolder, marker.FontFamily, marker.TextColor);
				drawingContext.Pop();
			}

			return graphic;
		}

		/// <summary>
		/// draws one-line zero-duration markers
		/// </summary>
		/// <param name="leftMargin">left-margin</param>
		/// <exception cref="InvalidOperationException"></exception>
		private MarkerGraphic DrawSingleLineZeroDurationMarker(DrawingContext drawingContext, Size renderSize, double leftMargin, Marker marker, DateTime pageBegin, TimeSpan pageLength, double offset, double markerHeight, PenBrushHolder penBrushHolder)
		{
			// Area graphic types are rejected because the marker is a single point on one line.
			switch (marker.GraphicType)
			{
				case EventMarkerGraphicType.Underline:
				case EventMarkerGraphicType.FillRectangle:
				case EventMarkerGraphicType.EmptyRectangle:
					throw new InvalidOperationException(string.Format("{0} all-line events can't use {1} graphic type", marker.DurationType, marker.GraphicType));
			}

			var graphic = new MarkerGraphic() { Marker = marker };

			var markerOffset = NumberExtension.CoerceValue(marker.Begin.DateTimeToPosition(pageBegin, pageLength, renderSize.Width), renderSize.Width) + leftMargin;

			if (marker.VisualizationType == EventMarkerVisualizationType.Text || marker.VisualizationType == EventMarkerVisualizationType.TextAndGraphic)
			{
				// Checks Description or Text, whichever the TextType will use, so an empty label
				// is skipped before any text is formatted.
				if (!string.IsNullOrEmpty(marker.TextType == EventMarkerTextType.FromDefinitionDescription ? marker.Description : marker.Text))
				{
					var typeface = new Typeface(new FontFamily(marker.FontFamily), marker.FontItalic ? FontStyles.Italic : FontStyles.Normal, marker.FontBold ? FontWeights.Bold : FontWeights.Normal, FontStretches.Medium);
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
							// Memo text is not supported on single-line markers and throws.
							throw new InvalidOperationException("interval markers cannot have RTF text");
					}

					var formattedText = new FormattedText(text, System.Globalization.CultureInfo.CurrentUICulture, FlowDirection.LeftToRight, typeface, marker.FontSize, penBrushHolder.GetBrush(marker.TextColor));
					double textOffset = 0;
					// Alignment is relative to the marker box: Top aligns with its top edge,
					// Bottom with its bottom edge.
					switch (marker.TextVerticalAlignment)
					{
						case VerticalAlignmentType.Top:
							textOffset = offset - (markerHeight / 2);
							break;
						case VerticalAlignmentType.Center:
							textOffset = offset - (formattedText.Height / 2);
							break;
						case VerticalAlignmentType.Bottom:
							textOffset = offset + (markerHeight / 2) - formattedText.Height;
							break;
					}
					// Text starts CapturePixels to the right of the line, just outside the line's
					// grab band.
					graphic.TextRect = new Rect(markerOffset + Constants.CapturePixels, textOffset, formattedText.Width, formattedText.Height);
					drawingContext.DrawText(formattedText, graphic.TextRect.Location);
				}
			}

			// The line is drawn after the text, so it appears over any overlapping label.
			if (marker.VisualizationType == EventMarkerVisualizationType.Graphic || marker.VisualizationType == EventMarkerVisualizationType.TextAndGraphic)
			{
				var x = ((int)(markerOffset + 0.5)) + 0.5;

				var start = new Point(x, ((int)(offset - (markerHeight / 2) + 0.5)) + 0.5);
				var end = new Point(x, start.Y + markerHeight);

				drawingContext.DrawLine(penBrushHolder.GetPen(marker.GraphicColor, 1), start, end);

				// Hit band of 2 × CapturePixels centred on the line, as tall as the marker.
				graphic.GraphicRect = new Rect(x - Constants.CapturePixels, start.Y, Constants.CapturePixels * 2, markerHeight);
			}

			return graphic;
		}

		/// <summary>
		/// returns the formatted text of the given interval marker
		/// </summary>
		/// <exception cref="InvalidOperationException"></exception>
		private FormattedText GetIntervalMarkerFormattedText(Marker marker, PenBrushHolder penBrushHolder, double width = 0)
		{
			// Uses the marker's font family, italic and bold settings, with medium stretch.
			var typeface = new Typeface(new FontFamily(marker.FontFamily), marker.FontItalic ? FontStyles.Italic : FontStyles.Normal, marker.FontBold ? FontWeights.Bold : FontWeights.Normal, FontStretches.Medium);

			// duration
			var difference = marker.End >= marker.Begin ? marker.End - marker.Begin : marker.Begin - marker.End;
			var displayDifference = "";

			// Format examples: 250 ms gives "250 msec"; 12.345 s gives "12.35 sec". At a minute or
			// more, the value after FloorToSecond uses the TimeSpan "g" pattern, so 90 s gives
			// "0:01:30".
			if (difference < TimeSpan.FromSeconds(1))
			{
				displayDifference = $"{difference.TotalMilliseconds:0} msec";
			}
			else if (difference < TimeSpan.FromMinutes(1))
			{
				displayDifference = $"{difference.TotalSeconds:0.##} sec";
			}
			else
			{
				displayDifference = difference.FloorToSecond().ToString("g");
			}

			// text
			var text = string.Empty;
			// TextTypes not listed here leave the text empty, and the label is then the duration
			// alone.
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
					throw new InvalidOperationException("interval markers cannot be of type memo");
			}

			// With text the label reads, for example, "Spike (250 msec)"; without text it is just
			// the duration.
			var formattedText = new FormattedText($"{(string.IsNullOrEmpty(text) ? $"{displayDifference}" : $"{text} ({displayDifference})")}", System.Globalization.CultureInfo.CurrentUICulture, FlowDirection.LeftToRight, typeface, marker.FontSize, penBrushHolder.GetBrush(marker.TextColor));
			// With a positive width, a label wider than the graphic is replaced by the duration
			// alone. That shorter label may still be wider.
			if (width > 0 && formattedText.Width > width)
			{
				formattedText = new FormattedText($"{displayDifference}", System.Globalization.CultureInfo.CurrentUICulture, FlowDirection.LeftToRight, typeface, marker.FontSize, penBrushHolder.GetBrush(marker.TextColor));
			}

			return formattedText;
		}

		private void DrawIntervalMarkerTimeMetrics(DrawingContext drawingContext, double verticalPosition, DateTime begin, DateTime end, DateTime pageBegin, TimeSpan pageLength, Size renderSize, PenBrushHolder penBrushHolder, string fontFamily, Color textColor)
		{
			var typeface = new Typeface(new FontFamily(fontFamily), FontStyles.Normal, FontWeights.Normal, FontStretches.Medium);

			// Picks the seconds covered by about 100 px, then rounds up to a multiple of 4.
			// Example: a 10 s page at 1000 px gives 1 s, rounded up to 4 s.
			var timeMarkingIntervalSeconds = pageLength.TotalSeconds * 100.0 / renderSize.Width; // round to 100px width
			timeMarkingIntervalSeconds = Math.Ceiling(timeMarkingIntervalSeconds / 4.0) * 4; // ceil time marking to multiples of 4s

			// Pixel width of one step; in the example above, 1000 × 4 / 10 gives 400 px.
			var displayTimeMarkingWidth = (renderSize.Width * timeMarkingIntervalSeconds) / pageLength.TotalSeconds;

			// Not clamped, so it can be negative when the interval starts before the page.
			var tripletBegin = begin.DateTimeToPosition(pageBegin, pageLength, renderSize.Width);

			var diff = end - begin;

			// The clamped x of the interval end, used as the right limit for labels.
			var displayMarkerWidth = NumberExtension.CoerceValue(end.DateTimeToPosition(pageBegin, pageLength, renderSize.Width), renderSize.Width);

			// The number of whole steps in the interval; a 10 s interval with 4 s steps gives two
			// labels, "4 sec" and "8 sec".
			for (int i = 0; i < (int)(diff.TotalSeconds / timeMarkingIntervalSeconds); i++)
			{
				var separatorPosition = tripletBegin + ((i + 1) * displayTimeMarkingWidth);

				// Skips labels left of the visible area.
				if (separatorPosition < 0) continue;

				var text = new FormattedText(string.Format("{0} sec", (i + 1) * timeMarkingIntervalSeconds), System.Globalization.CultureInfo.CurrentUICulture, FlowDirection.LeftToRight, typeface, 10, penBrushHolder.GetBrush(textColor));
				// Labels are placed left to right, so once one would run past the interval end,
				// all later ones would too.
				if (separatorPosition + text.Width > displayMarkerWidth) break;

				// Drawn with its bottom edge on verticalPosition.
				drawingContext.DrawText(text, new Point(separatorPosition, verticalPosition - text.Height));
			}
		}
	}
}
