/*
 * Draws per-channel band percentages into a bitmap and handles hovering and threshold edits for
 * the control. OnRender sizes the shared WriteableBitmapExt to the render size and clears it. It
 * then calls DrawReactionAnalysisData, which walks expanded groups and their present, flagged
 * channels and draws one bar per band above or below each channel's baseline. OnMouseMove repeats
 * the same baseline and slot geometry to find the hovered channel, places the graph control and
 * indicator there and runs CommandGetGraphData once per newly entered channel; HideGraphControl
 * resets that state. BandThresholdChanged is wired to SpinEdits through the XAML style; it reports
 * the edited threshold, stores it in Settings and forces a redraw.
 */
using Common.Logging;
using DevExpress.Xpf.Editors;
using Zendeza.Controls.Core;
using Zendeza.Controls.Core.Helpers;
using Zendeza.Controls.Core.Objects;
using Zendeza.Framework.Utility;
using Zendeza.Services.Settings.Objects;
using System;
using System.Drawing;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Brush = System.Drawing.Brush;
using Brushes = System.Drawing.Brushes;
using Pen = System.Drawing.Pen;

namespace Zendeza.Controls.ReactionAnalyser.View
{
    /// <summary>
    /// Interaction logic for ReactionAnalyserView.xaml
    /// </summary>
    public partial class ReactionAnalyserView
    {
        /// <summary>
        /// Single bitmap reused across renders; OnRender resizes it to the current render size and
        /// assigns it as the image source before drawing.
        /// </summary>
        private readonly WriteableBitmapExt writeableBitmapExt = new WriteableBitmapExt();
        /// <summary>
        /// Index of the channel whose graph is currently shown, or -1 when none is shown.
        /// OnMouseMove compares against it so the graph command runs once per channel entered, not
        /// on every mouse move.
        /// </summary>
        private int oldLineIndex = -1;

        /// <summary>
        /// Horizontal width of one band slot in pixels; band n starts at x = 5 + n * 50, so bands
        /// 0, 1, 2 start at 5, 55 and 105.
        /// </summary>
        private const int slotWidth = 50;

        private const int minSlotHeight = 0;
        /// <summary>
        /// Upper bound given to CoerceValue for the drawn slot height, in pixels.
        /// </summary>
        private const int maxSlotHeight = 100;

        /// <summary>
        /// Errors from drawing and hit testing are caught and written to this named logger instead
        /// of propagating out of WPF callbacks.
        /// </summary>
        private static readonly ILog log = LogManager.GetLogger("filelogger");

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="ReactionAnalyserView"/> class.
        /// </summary>
        public ReactionAnalyserView()
        {
            this.InitializeComponent();
            // A transparent rather than null background makes the whole control area hit-testable,
            // so mouse moves over empty space still reach OnMouseMove and OnMouseLeave.
            this.IsHitTestVisible = true;
            this.Background = System.Windows.Media.Brushes.Transparent;
        }

        #endregion Constructors

        #region Properties

        /// <summary>
        /// Gets or sets the settings.
        /// </summary>
        /// <value>The settings.</value>
        [System.ComponentModel.Category("Custom")]
        public ReactionAnalyserSettings Settings
        {
            get { return (ReactionAnalyserSettings)this.GetValue(SettingsProperty); }
            set { this.SetValue(SettingsProperty, value); }
        }

        /// <summary>
        /// Registered without a change callback or AffectsRender, so assigning a new Settings
        /// object does not by itself trigger a redraw.
        /// </summary>
        public static readonly DependencyProperty SettingsProperty =
                DependencyProperty.Register("Settings", typeof(ReactionAnalyserSettings), typeof(ReactionAnalyserView), new PropertyMetadata(null));


        /// <summary>
        /// Gets or sets the sampling frequency.
        /// </summary>
        /// <value>The sampling frequency.</value>
        [System.ComponentModel.Category("Custom")]
        public int SamplingFrequency
        {
            get { return (int)this.GetValue(SamplingFrequencyProperty); }
            set { this.SetValue(SamplingFrequencyProperty, value); }
        }

        public static readonly DependencyProperty SamplingFrequencyProperty =
                DependencyProperty.Register("SamplingFrequency", typeof(int), typeof(ReactionAnalyserView), new PropertyMetadata(0));


        /// <summary>
        /// Gets or sets the reactionanalysis.
        /// </summary>
        /// <value>
        /// The reactionanalysis.
        /// </value>
        [System.ComponentModel.Category("Custom")]
        public PageData<Tuple<string, bool, double[]>> ReactionAnalysisData
        {
            get { return (PageData<Tuple<string, bool, double[]>>)this.GetValue(ReactionAnalysisDataProperty); }
            set { this.SetValue(ReactionAnalysisDataProperty, value); }
        }

        /// <summary>
        /// AffectsRender makes WPF call OnRender again whenever a new PageData instance is
        /// assigned; changing the contents of the same instance does not.
        /// </summary>
        public static readonly DependencyProperty ReactionAnalysisDataProperty =
                DependencyProperty.Register("ReactionAnalysisData", typeof(PageData<Tuple<string, bool, double[]>>), typeof(ReactionAnalyserView), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsRender));

        /// <summary>
        /// Gets or sets the trend.
        /// </summary>
        /// <value>The trend.</value>
        [System.ComponentModel.Category("Custom")]
        public Tuple<double[], double[]> GraphData
        {
            get { return (Tuple<double[], double[]>)this.GetValue(GraphDataProperty); }
            set { this.SetValue(GraphDataProperty, value); }
        }

        /// <summary>
        /// Only a null value has an effect here: clearing the graph data hides the graph control
        /// and indicator and resets the hovered channel.
        /// </summary>
        public static readonly DependencyProperty GraphDataProperty =
                DependencyProperty.Register("GraphData", typeof(Tuple<double[], double[]>), typeof(ReactionAnalyserView), new PropertyMetadata(null, (d, e) =>
                {
                    if (e.NewValue == null)
                    {
                        (d as ReactionAnalyserView).HideGraphControl();
                    }
                }));

        [System.ComponentModel.Category("Custom")]
        public ICommand CommandGetGraphData
        {
            get { return (ICommand)this.GetValue(CommandGetGraphDataProperty); }
            set { this.SetValue(CommandGetGraphDataProperty, value); }
        }

        public static readonly DependencyProperty CommandGetGraphDataProperty =
                DependencyProperty.Register("CommandGetGraphData", typeof(ICommand), typeof(ReactionAnalyserView), new PropertyMetadata(null));

        [System.ComponentModel.Category("Custom")]
        public ICommand CommandChangeBandThreshold
        {
            get { return (ICommand)this.GetValue(CommandChangeBandThresholdProperty); }
            set { this.SetValue(CommandChangeBandThresholdProperty, value); }
        }

        public static readonly DependencyProperty CommandChangeBandThresholdProperty =
                DependencyProperty.Register("CommandChangeBandThreshold", typeof(ICommand), typeof(ReactionAnalyserView), new PropertyMetadata(null));

        [System.ComponentModel.Category("Custom")]
        public string Derivation
        {
            get { return (string)GetValue(DerivationProperty); }
            set { SetValue(DerivationProperty, value); }
        }

        // Using a DependencyProperty as the backing store for Derivation.
        public static readonly System.Windows.DependencyProperty DerivationProperty = System.Windows.DependencyProperty.Register("Derivation", typeof(string), typeof(ReactionAnalyserView), new PropertyMetadata(string.Empty));


        #endregion Properties

        #region Events exposed

        protected override void OnMouseLeave(MouseEventArgs e)
        {
            base.OnMouseLeave(e);
            // Leaving the control always hides the detail graph, so re-entering the same channel
            // later runs the graph command again.
            HideGraphControl();
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);

            // Same guard as the drawing code: without data, groups or settings nothing is drawn,
            // so there is nothing to hit test.
            if (ReactionAnalysisData == null || ReactionAnalysisData.DataObjects.Count == 0 || ReactionAnalysisData.Groups == null || ReactionAnalysisData.Groups.Count == 0 || Settings == null)
            {
                return;
            }

            var position = e.GetPosition(this);

            // A pointer beyond the right edge returns without hiding, so an already shown graph
            // stays visible.
            if (position.X > RenderSize.Width)
            {
                return;
            }

            try
            {
                // Uses the same fallback as DrawReactionAnalysisData: a zero distance becomes 1,
                // making the hit band half the control height on each side.
                var distanceRelative = ReactionAnalysisData.Groups.BaselineDistanceRelative();
                if (distanceRelative == 0)
                {
                    distanceRelative = 1;
                }

                // The hit band is the undrawn slot half-height without the 2-pixel reduction used
                // for drawing; for distance 0.1 and height 600 it is 30, so a channel at y 200
                // reacts between 170 and 230.
                var slotHeightHalf = (int)(distanceRelative * RenderSize.Height * 0.50 + 0.5); //siano 100 -> slotHeight 50

                foreach (var lineGroup in ReactionAnalysisData.Groups)
                {
                    if (!lineGroup.IsCollapsed)
                    {
                        foreach (var lineProperty in lineGroup.LineProperties)
                        {
                            // Only channels whose tuple flag is true are hit-testable, matching
                            // exactly the channels that are drawn.
                            if (lineProperty.IsPresent && ReactionAnalysisData.DataObjects[lineProperty.Index].Item2 == true)
                            {
                                var yPosition = (int)(lineProperty.Offset * RenderSize.Height + 0.5);
                                if (position.Y >= yPosition - slotHeightHalf && position.Y <= yPosition + slotHeightHalf)
                                {
                                    // Moving within the same channel keeps the graph as is; only a
                                    // change of channel repositions it and requests new data.
                                    if (lineProperty.Index != oldLineIndex)
                                    {
                                        oldLineIndex = lineProperty.Index;
                                        // Centres the graph on the baseline and passes the result
                                        // through CoerceValue with the render height minus the
                                        // graph height as the bound. For height 600 and a
                                        // 200-pixel graph, a channel at 560 gives 460 against a
                                        // bound of 400.
                                        var top = (yPosition - graphControl.Height / 2).CoerceValue((double)(int)(RenderSize.Height - graphControl.Height));
                                        Canvas.SetTop(graphControl, top);
                                        graphControl.Visibility = Visibility.Visible;
                                        Canvas.SetTop(indicator, yPosition);
                                        indicator.Visibility = Visibility.Visible;

                                        // The graph and indicator are shown even when no command
                                        // is bound; Derivation is updated only together with the
                                        // command call.
                                        if (CommandGetGraphData != null)
                                        {
                                            CommandGetGraphData.Execute(lineProperty.Index);
                                            // Derivation takes the tuple's string for the hovered
                                            // channel.
                                            Derivation = ReactionAnalysisData.DataObjects[lineProperty.Index].Item1;
                                        }
                                    }

                                    // The first matching channel wins; returning here skips the
                                    // hide below, which runs only when no visible channel covers
                                    // the pointer.
                                    return;
                                }
                            }
                        }
                    }
                }

                HideGraphControl();
            }
            catch (Exception ex)
            {
                log.ErrorFormat("ReactionAnalyserView->OnMouseMove failed: {0}", ex.ToString());
            }
        }

        private void HideGraphControl()
        {
            this.graphControl.Visibility = Visibility.Hidden;
            this.indicator.Visibility = Visibility.Hidden;
            // Resetting to -1 ensures the next hovered channel, even the same one, is treated as
            // newly entered.
            this.oldLineIndex = -1;
        }

        #endregion Events exposed

        #region Methods

        protected override void OnRender(DrawingContext drawingContext)
        {
            base.OnRender(drawingContext);

            // A size that truncates to zero in either dimension skips bitmap creation and drawing
            // entirely.
            if ((int)RenderSize.Width == 0 || (int)RenderSize.Height == 0)
            {
                return;
            }

            imageAnalyser.Source = writeableBitmapExt.CreateOrResize(RenderSize);
            // All drawing must happen between RenderOpen and RenderClose; clearing first keeps
            // bars from a previous render from showing through.
            writeableBitmapExt.RenderOpen(false);
            this.writeableBitmapExt.Clear();

            DrawReactionAnalysisData(this.writeableBitmapExt);

            writeableBitmapExt.RenderClose();
        }

        private void DrawReactionAnalysisData(WriteableBitmapExt writeableBitmapExt)
        {
            // BandStart is also required, because its length sets how many band slots get x
            // positions and background stripes.
            if (ReactionAnalysisData == null || ReactionAnalysisData.DataObjects.Count == 0 || ReactionAnalysisData.Groups == null || ReactionAnalysisData.Groups.Count == 0 || Settings == null || Settings.BandStart == null)
            {
                return;
            }

            Pen penRect = null;
            Font fontValue = null;

            try
            {
                penRect = new Pen(Brushes.Gray, 1);
                // The font size is scaled by the bitmap DPI: at 96 DPI, 768 / 96 gives 8 points.
                fontValue = new Font("Arial", (float)(768d / writeableBitmapExt.GdiGraphics.DpiX));

                var distanceRelative = ReactionAnalysisData.Groups.BaselineDistanceRelative();
                if (distanceRelative == 0)
                {
                    distanceRelative = 1;
                }

                // Half the baseline spacing in pixels minus 2, then bounded by maxSlotHeight. For
                // distance 0.1 and height 600: 0.1 * 600 * 0.5 + 0.5 = 30.5, truncated to 30,
                // minus 2 gives 28.
                var slotHeight = ((int)(distanceRelative * RenderSize.Height * 0.50 + 0.5) - 2).CoerceValue(maxSlotHeight);  //siano 100 -> slotHeight 50

                int[] slotPositionX = new int[Settings.BandStart.Length];
                using (var backgroundBrush = new SolidBrush(System.Drawing.Color.FromArgb(128, System.Drawing.Color.BlanchedAlmond)))
                {
                    for (int bandIndex = 0; bandIndex < Settings.BandStart.Length; bandIndex++)
                    {
                        // Odd-numbered bands get a translucent stripe across the full bitmap
                        // height, so adjacent columns alternate.
                        slotPositionX[bandIndex] = 5 + bandIndex * slotWidth;

                        //Disegna background riquadri su diverse righe
                        if (bandIndex % 2 != 0)
                        {
                            var rectangleBack = new Rectangle(slotPositionX[bandIndex], 0, slotWidth, writeableBitmapExt.Height);
                            writeableBitmapExt.GdiGraphics.FillRectangle(backgroundBrush, rectangleBack);
                        }
                    }
                }

                foreach (var lineGroup in ReactionAnalysisData.Groups)
                {
                    //disegna solo gruppi espansi
                    if (!lineGroup.IsCollapsed)
                    {
                        foreach (var lineProperty in lineGroup.LineProperties)
                        {
                            if (lineProperty.IsPresent && ReactionAnalysisData.DataObjects[lineProperty.Index].Item2 == true)
                            {
                                var yPosition = (int)(lineProperty.Offset * RenderSize.Height + 0.5);
                                // The baseline from x 5 to 255 spans five slot widths.
                                writeableBitmapExt.GdiGraphics.DrawLine(Pens.LightGray, 5, yPosition, 255, yPosition);

                                var reactionAnalysis = ReactionAnalysisData.DataObjects[lineProperty.Index].Item3; // valori -3 +3, da elaborare per ottenere %
                                for (int bandIndex = 0; bandIndex < reactionAnalysis.Length; bandIndex++)
                                {
                                    // Scales the band value to a percentage; 0.35 becomes 35 and
                                    // -0.5 becomes -50.
                                    var rectanglePosY = reactionAnalysis[bandIndex] * 100;
                                    
                                    // The bar height is the absolute value, passed through
                                    // CoerceValue with 1 as bound, times slotHeight; with
                                    // slotHeight 28 a value of 0.5 gives 14 pixels.
                                    int graphicHeight = (int)(Math.Abs(reactionAnalysis[bandIndex]).CoerceValue(1d) * slotHeight);
                                    if (graphicHeight < 0)
                                    {
                                        graphicHeight = 0;
                                    }
                                    // Non-negative values rise from the baseline and negative ones
                                    // hang below it, so the rectangle's top is either yPosition -
                                    // height or yPosition.
                                    Rectangle recordRect =
                                        rectanglePosY >= 0 ?
                                        new Rectangle(slotPositionX[bandIndex], yPosition - graphicHeight, slotWidth, graphicHeight)
                                        :
                                        new Rectangle(slotPositionX[bandIndex], yPosition, slotWidth, graphicHeight);

                                    Brush brushRect = null;
                                    Brush brushText = null;

                                    var strValue = string.Format("{0}%", (int)rectanglePosY);
                                    // Colour bands, with threshold 20 as an example. Below -20
                                    // (e.g. -35) is blue with a label. Between -20 and 20
                                    // inclusive is red with no label. Above 20 and up to 100 is
                                    // light green, up to 1000 green, and beyond that dark green.
                                    if (rectanglePosY < -Settings.BandThreshold[bandIndex])
                                    {
                                        brushRect = Brushes.DeepSkyBlue;
                                        brushText = Brushes.Black;
                                    }
                                    else if (rectanglePosY >= -Settings.BandThreshold[bandIndex] && rectanglePosY <= Settings.BandThreshold[bandIndex])
                                    {
                                        brushRect = Brushes.Red;
                                        // Values inside the threshold band get no text; zero
                                        // always falls here when the threshold is non-negative.
                                        strValue = string.Empty;
                                    }
                                    else if (rectanglePosY <= 100)
                                    {
                                        brushRect = Brushes.LightGreen;
                                        brushText = Brushes.Black;
                                    }
                                    else if (rectanglePosY <= 1000)
                                    {
                                        brushRect = Brushes.Green;
                                        brushText = Brushes.Yellow;
                                    }
                                    else
                                    {
                                        brushRect = Brushes.DarkGreen;
                                        brushText = Brushes.Yellow;
                                    }

                                    writeableBitmapExt.GdiGraphics.FillRectangle(brushRect, recordRect);
                                    writeableBitmapExt.GdiGraphics.DrawRectangle(penRect, recordRect);

                                    if (strValue != string.Empty)
                                    {
                                        SizeF stringSize = writeableBitmapExt.GdiGraphics.MeasureString(strValue, fontValue);
                                        // Positive labels sit just above the baseline, all others
                                        // start at the baseline, mirroring the bar direction.
                                        var strPosY = rectanglePosY > 0 ? yPosition - (int)stringSize.Height : yPosition;
                                        // Centres the label horizontally in its 50-pixel slot.
                                        var strPosX = slotPositionX[bandIndex] + (int)((slotWidth - stringSize.Width) / 2f);
                                        writeableBitmapExt.GdiGraphics.DrawString(strValue, fontValue, brushText, strPosX, strPosY);
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                log.ErrorFormat("ReactionAnalyserView->DrawReactionAnalysisdata failed: {0}", ex.ToString());
            }
            finally
            {
                // The pen and font are created per draw and released here even when drawing threw
                // midway.
                if (penRect != null)
                {
                    penRect.Dispose();
                }

                if (fontValue != null)
                {
                    fontValue.Dispose();
                }
            }
        }

        // V1.01.00.07 - Method Rimosso e accodato a disegna reaction analysisfata per senplificare le operazioni  
        private void DrawSpectrumFromMousePosition()
        {
        }

        #endregion Methods

        private void BandThresholdChanged(object sender, EditValueChangedEventArgs e)
        {
            if (sender is SpinEdit sp)
            {
                // The SpinEdit's Tag must hold the band index as text; edits whose Tag does not
                // parse as an integer are ignored.
                if (int.TryParse((string)sp.Tag, out var index))
                {
                    // The editor value arrives boxed as decimal and is truncated to int, so 12.7
                    // becomes 12.
                    var newValue = (int)(decimal)e.NewValue;
                    // The change is reported as (band index, new threshold) before the local
                    // settings are updated; InvalidateVisual then redraws the bars with the new
                    // colouring.
                    CommandChangeBandThreshold?.Execute(new Tuple<int, int>(index, newValue));
                    Settings.BandThreshold[index] = newValue;
                    InvalidateVisual();
                }
            }
        }
    }
}
