/*
 * Renders pages of EEG samples onto a WriteableBitmapExt through its GDI+ Graphics. Both
 * DrawTraces overloads wrap all drawing in RenderOpen and RenderClose and pass each visible line
 * to DrawLine. They differ only in where baselines come from: the first reads line offsets and
 * groups from a PageData, while the second spaces montage lines evenly. DrawLine spreads the
 * samples across the full bitmap width and draws a polyline, numbers or both, depending on the
 * line type. It uses Y to turn each value into a vertical position, clipped when the line asks for
 * it.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows.Media;
using Zendeza.Controls.Core.Helpers;
using Zendeza.Controls.Core.Objects;
using Zendeza.Domain.Entities;
using Zendeza.Domain.Types;
using Zendeza.Services.Eeg.ComplexType;
using GDI = System.Drawing;

namespace Zendeza.Controls.Core.Drawing
{
    /// <summary>
    /// Draws the EEG traces of one page into a WriteableBitmapExt. Each line is drawn around its baseline with
    /// its gain (units per cm): a value v is drawn v * pixelPerCm / gain pixels away from the baseline, negative
    /// values upwards (EEG convention). Lines set to clip stay within half the distance between baselines. Lines
    /// drawn on one shared baseline (a collapsed group) get a lower opacity the more they are (0.25 down to 0.005).
    /// Selected lines are drawn thicker. Lines of type Numbers show their values as text along the baseline.
    /// </summary>
    public static class TracesDrawer
    {
        /// <summary>
        /// Opacity for a collapsed group is 1 / number of present lines, clamped to these bounds: 3
        /// lines give 0.333, clamped to 0.25; 10 lines give 0.1; 300 lines give 0.0033, raised to
        /// 0.005.
        /// </summary>
        private const double MaxOverlapOpacity = 0.25;
        private const double MinOverlapOpacity = 0.005;

        public static void DrawTraces(WriteableBitmapExt bitmap, double pixelPerCm, List<PlotterLine> plotterLines,
            PageData<LineData> traces, double fontSize, FontFamily fontFamily, List<int> selectedLinesIndexes, bool clear)
        {
            // RenderClose sits in finally, so the bitmap is closed on every path, including the
            // early return for an empty page and any exception while drawing.
            bitmap.RenderOpen(false);
            try
            {
                if (clear)
                    bitmap.Clear();
                if (traces?.DataObjects == null || traces.Groups == null || traces.Groups.Count == 0)
                    return;

                int height = bitmap.Height;
                // Clipping bound: the relative baseline distance times the height, at least one
                // pixel, then halved; with a single baseline a line may instead use half the whole
                // height.
                double halfDistance = Math.Max(1, traces.Groups.BaselineDistanceRelative() * height) / 2;
                if (traces.Groups.TotalNumberOfBaselines() == 1)
                    halfDistance = height / 2.0;

                foreach (LineGroup group in traces.Groups)
                {
                    // Non-collapsed groups count as one line, so their lines stay fully opaque.
                    int overlapping = group.IsCollapsed ? group.LineProperties.Count(l => l.IsPresent) : 1;
                    double opacity = overlapping > 1
                        ? Math.Max(MinOverlapOpacity, Math.Min(MaxOverlapOpacity, 1.0 / overlapping))
                        : 1.0;
                    foreach (LineProperty lineProperty in group.LineProperties)
                    {
                        // Absent lines and indexes beyond the page data are skipped; the same
                        // index also picks the plotter line and the selection entry.
                        if (!lineProperty.IsPresent || lineProperty.Index >= traces.DataObjects.Count)
                            continue;
                        LineData line = traces.DataObjects[lineProperty.Index];
                        if (line == null)
                            continue;
                        // A plotter line at the same index overrides the graphic type stored with
                        // the data.
                        GraphicLineType type = lineProperty.Index < plotterLines.Count ? plotterLines[lineProperty.Index].GraphicType : line.GraphicType;
                        bool selected = selectedLinesIndexes != null && selectedLinesIndexes.Contains(lineProperty.Index);
                        // Offset is multiplied by the height: 0.25 on a 400-pixel bitmap puts the
                        // baseline at y = 100.
                        DrawLine(bitmap, line.Data, lineProperty.Offset * height, pixelPerCm, (double)line.Gain, line.IsClipped,
                            halfDistance, line.Color, opacity, selected, type, fontSize, fontFamily);
                    }
                }
            }
            finally
            {
                bitmap.RenderClose();
            }
        }

        /// <summary>
        /// Draws every montage line on its own baseline, evenly spaced over the bitmap's height (print pages).
        /// </summary>
        public static void DrawTraces(WriteableBitmapExt bitmap, double pixelPerCm, List<PlotterLine> plotterLines,
            List<MontageLine> montageLines, List<double[]> traces, double fontSize, FontFamily fontFamily)
        {
            bitmap.RenderOpen(false);
            try
            {
                bitmap.Clear();
                if (montageLines == null || traces == null)
                    return;
                int count = Math.Min(montageLines.Count, traces.Count);
                // Baselines are height / (count + 1) apart, so none sits on an edge: 5 lines on
                // 600 pixels give distance 100 and baselines at 100 to 500; absent lines leave
                // their slot empty rather than closing up.
                double distance = bitmap.Height / (count + 1.0);
                for (int i = 0; i < count; i++)
                {
                    MontageLine montageLine = montageLines[i];
                    if (montageLine.IsNotPresent)
                        continue;
                    GraphicLineType type = i < plotterLines.Count ? plotterLines[i].GraphicType : montageLine.GraphicLineType;
                    // Only ClippingType.Auto clips, to half the spacing (50 pixels in the example
                    // above); these lines are never drawn as selected and are always fully opaque.
                    DrawLine(bitmap, traces[i], (i + 1) * distance, pixelPerCm, (double)montageLine.Gain,
                        montageLine.ClippingType == ClippingType.Auto, distance / 2, ToColor(montageLine.ArgbColor), 1.0, false,
                        type, fontSize, fontFamily);
                }
            }
            finally
            {
                bitmap.RenderClose();
            }
        }

        private static void DrawLine(WriteableBitmapExt bitmap, double[] data, double baseline, double pixelPerCm, double gain,
            bool isClipped, double halfDistance, Color color, double opacity, bool selected, GraphicLineType type,
            double fontSize, FontFamily fontFamily)
        {
            // Lines with no samples or a gain not above zero draw nothing, which also keeps the
            // division below away from zero.
            if (data == null || data.Length == 0 || gain <= 0)
                return;

            int width = bitmap.Width;
            // Pixels per data unit: 40 pixels per cm at a gain of 50 gives 0.8, so a value of 100
            // lies 80 pixels below the baseline.
            double scale = pixelPerCm / gain;
            // Opacity scales only the alpha channel, rounded: alpha 255 at opacity 0.25 gives 64.
            var gdiColor = GDI.Color.FromArgb((int)(color.A * opacity + 0.5), color.R, color.G, color.B);

            if (type != GraphicLineType.Numbers)
            {
                // Samples spread over columns 0 to width - 1, so the first and last samples land
                // on the two edges.
                double xStep = data.Length > 1 ? (double)(width - 1) / (data.Length - 1) : 0;
                var points = new List<GDI.PointF>(Math.Min(data.Length, 2 * width + 2));
                int column = int.MinValue;
                double min = 0, max = 0;
                // Runs one step past the data with x = int.MaxValue, so the last pending column is
                // flushed before the break.
                for (int i = 0; i <= data.Length; i++)
                {
                    int x = i < data.Length ? (int)(i * xStep) : int.MaxValue;
                    if (x != column && column != int.MinValue)
                    {
                        // Each column collapses to its minimum, then its maximum, or one point
                        // when they are equal, keeping about two points per column.
                        points.Add(new GDI.PointF(column, Y(min, baseline, scale, isClipped, halfDistance)));
                        if (max != min)
                            points.Add(new GDI.PointF(column, Y(max, baseline, scale, isClipped, halfDistance)));
                        column = int.MinValue;
                    }
                    if (i == data.Length)
                        break;
                    // When samples are at least a pixel apart, each one is drawn at its exact
                    // fractional x and no column is ever opened.
                    if (xStep >= 1)
                    {
                        points.Add(new GDI.PointF((float)(i * xStep), Y(data[i], baseline, scale, isClipped, halfDistance)));
                        continue;
                    }
                    // Denser data is folded into integer columns (x truncated): 1000 samples on
                    // 201 pixels give xStep ≈ 0.2002, so samples 0–4 share column 0 and sample 5
                    // (x ≈ 1.001) starts column 1.
                    if (column == int.MinValue) { column = x; min = max = data[i]; }
                    else { min = Math.Min(min, data[i]); max = Math.Max(max, data[i]); }
                }
                // DrawLines needs at least two points; selected lines use a two-pixel pen.
                if (points.Count > 1)
                    using (var pen = new GDI.Pen(gdiColor, selected ? 2f : 1f))
                        bitmap.GdiGraphics.DrawLines(pen, points.ToArray());
            }

            // Any type other than Lines gets numbers, so a type that is neither Lines nor Numbers
            // gets both the polyline and the numbers.
            if (type != GraphicLineType.Lines)
            {
                // Falls back to Arial when no font family is given; the pixel size is at least 1.
                using (var font = new GDI.Font(fontFamily?.Source ?? "Arial", (float)Math.Max(1, fontSize), GDI.GraphicsUnit.Pixel))
                using (var brush = new GDI.SolidBrush(gdiColor))
                {
                    float textWidth = bitmap.GdiGraphics.MeasureString("00000", font).Width;
                    // Labels are spaced by the width of a five-digit string: 30 pixels of text,
                    // 1001 samples and width 501 give 30 * 1000 / 500 = 60, so every 60th sample
                    // is labelled.
                    double samplesPerText = Math.Max(1, Math.Ceiling(textWidth * (data.Length - 1) / Math.Max(1, width - 1)));
                    for (int i = 0; i < data.Length; i += (int)samplesPerText)
                    {
                        // Same x mapping as the polyline, so each number sits at its sample's
                        // column.
                        float x = data.Length > 1 ? (float)(i * (width - 1.0) / (data.Length - 1)) : 0;
                        // At most one decimal, using the current culture's decimal separator.
                        string text = data[i].ToString("0.#", CultureInfo.CurrentCulture);
                        // Text is centred vertically on the baseline.
                        bitmap.GdiGraphics.DrawString(text, font, brush, x, (float)(baseline - font.GetHeight() / 2));
                    }
                }
            }
        }

        private static float Y(double value, double baseline, double scale, bool isClipped, double halfDistance)
        {
            double offset = value * scale;
            // Clamped offsets flatten at ±halfDistance instead of being dropped.
            if (isClipped)
                offset = Math.Max(-halfDistance, Math.Min(halfDistance, offset));
            return (float)(baseline + offset);
        }

        /// <summary>
        /// Unpacks a 32-bit ARGB value with alpha in the top byte: 0xFF00FF00 gives opaque green.
        /// </summary>
        private static Color ToColor(uint argb) =>
            Color.FromArgb((byte)(argb >> 24), (byte)(argb >> 16), (byte)(argb >> 8), (byte)argb);
    }
}
