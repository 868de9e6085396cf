/*
 * Draws a page of trace lines into a bitmap each time WPF renders the control. OnRender first
 * matches the reused plotterLines list to Traces.DataObjects, then sizes the reused bitmap to
 * RenderSize, lets TracesDrawer paint into it and copies the result into the drawing context.
 * Every public property is registered with AffectsRender, so setting one schedules a new pass.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Documents;
using System.Windows.Media;
using Zendeza.Controls.Core;
using Zendeza.Controls.Core.Drawing;
using Zendeza.Controls.Core.Objects;
using Common.Logging;
using System.Windows.Controls;
using System.Windows;
using Zendeza.Services.Eeg.ComplexType;

namespace Zendeza.Controls.Eeg
{
    public partial class Plotter : UserControl
    {
        private const double startingOpacityForOverlappedTraces = 0.25;
        private const double minimumOpacityForOverlappedTraces = 0.005;

        /// <summary>
        /// The default is 96 device-independent pixels per inch divided by 2.54 cm per inch, about
        /// 37.8 pixels per centimetre.
        /// </summary>
        public static readonly DependencyProperty PixelPerCmProperty =
            DependencyProperty.Register("PixelPerCm", typeof(double), typeof(Plotter),
                new FrameworkPropertyMetadata(
                    (double)(96.0 / 2.54),
                    FrameworkPropertyMetadataOptions.AffectsRender));

        [System.ComponentModel.Category("Custom")]
        public double PixelPerCm
        {
            get { return (double)GetValue(PixelPerCmProperty); }
            set { SetValue(PixelPerCmProperty, value); }
        }

        /// <summary>
        /// Defaults to null; while Traces or its DataObjects is null, OnRender draws nothing.
        /// </summary>
        public static readonly DependencyProperty TracesProperty =
          DependencyProperty.Register("Traces", typeof(PageData<LineData>), typeof(Plotter),
              new FrameworkPropertyMetadata(
                  null,
                  FrameworkPropertyMetadataOptions.AffectsRender));

        [System.ComponentModel.Category("Custom")]
        public PageData<LineData> Traces
        {
            get { return (PageData<LineData>)GetValue(TracesProperty); }
            set { SetValue(TracesProperty, value); }
        }

        /// <summary>
        /// The registered name is CurrentBaselineIndex, not the field's name, and the wrapper below
        /// uses the same name; the default is -1.
        /// </summary>
        public static readonly DependencyProperty CurrentLineIndexProperty =
          DependencyProperty.Register("CurrentBaselineIndex", typeof(int), typeof(Plotter),
              new FrameworkPropertyMetadata(
                  -1,
                  FrameworkPropertyMetadataOptions.AffectsRender));

        [System.ComponentModel.Category("Custom")]
        public int CurrentBaselineIndex
        {
            get { return (int)GetValue(CurrentLineIndexProperty); ; }
            set { SetValue(CurrentLineIndexProperty, value); }
        }

        /// <summary>
        /// Only assigning a new list raises a property change and a redraw; adding to or removing
        /// from the current list in place does not.
        /// </summary>
        public static readonly DependencyProperty SelectedLinesIndexesProperty =
            DependencyProperty.Register("SelectedLinesIndexes", typeof(List<int>), typeof(Plotter),
                new FrameworkPropertyMetadata(
                    null,
                    FrameworkPropertyMetadataOptions.AffectsRender));

        [Category("Custom")]
        public List<int> SelectedLinesIndexes
        {
            get { return (List<int>)GetValue(SelectedLinesIndexesProperty); }
            set { SetValue(SelectedLinesIndexesProperty, value); }
        }

        private static readonly ILog log = LogManager.GetLogger("filelogger");

        /// <summary>
        /// Reused across renders; InitializeLines keeps one entry for each line of Traces.
        /// </summary>
        private readonly List<PlotterLine> plotterLines = new List<PlotterLine>();

        private readonly WriteableBitmapExt wpfBitmap = new WriteableBitmapExt();

        public Plotter()
        {
            InitializeComponent();
            // Mouse input passes through to the elements underneath, and drawing is cut off at the
            // control's bounds.
            IsHitTestVisible = false;
            ClipToBounds = true;
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            try
            {
                if (Traces != null && Traces.DataObjects != null)
                {
                    InitializeLines(Traces.DataObjects);

                    // When CreateOrResize yields null for the current RenderSize, the pass returns
                    // before drawing anything.
                    if (wpfBitmap.CreateOrResize(RenderSize) == null)
                    {
                        return;
                    }
                    TracesDrawer.DrawTraces(wpfBitmap, PixelPerCm, plotterLines, Traces, FontSize, FontFamily, SelectedLinesIndexes, true);

                    wpfBitmap.PersistToDrawingContext(drawingContext);

                }
                
            }
            catch (Exception ex)
            {
                // Errors are logged with their full text and not rethrown, so a failing draw does
                // not escape OnRender.
                log.ErrorFormat("failed drawing traces: {0}", ex.ToString());
            }
        }

        /// <summary>
        /// Grows or trims plotterLines to lines.Count while reusing the existing entries, then
        /// copies each GraphicType by index. With 3 entries and 5 lines, two are added. With 7
        /// entries and 5 lines, RemoveRange(5, 2) drops the last two. An empty list clears
        /// everything.
        /// </summary>
        private void InitializeLines(List<LineData> lines)
        {
            if(plotterLines.Count < lines.Count)
            {
                var elementsMissing = lines.Count - plotterLines.Count;
                for (var i = 0; i < elementsMissing; i++)
                {
                    plotterLines.Add(new PlotterLine());
                }
            }
            else if (plotterLines.Count > lines.Count)
            {
                plotterLines.RemoveRange(lines.Count, plotterLines.Count - lines.Count);
            }

            for (var i = 0; i < lines.Count; i++)
            {
                plotterLines[i].GraphicType = lines[i].GraphicType;
            }
        }
    }
}
