/*
 * Draws gain labels down a vertical tick bar in the same top-to-bottom layout as the frequency
 * bar. The tick values are base-10 exponents, so each label shows 10 raised to the tick value, in
 * µV²/Hz.
 */
using System;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Media;

namespace Zendeza.Controls.EegAnalyser.InternalControls.Dsa
{
    internal class DsaCustomTickBarGain : TickBar
    {
        /// <summary>
        /// Draws TickBar elements
        /// </summary>
        /// <param name="dc">The drawing instructions for a specific element</param>
        protected override void OnRender(DrawingContext dc)
        {
            double difference = Maximum - Minimum;
            FormattedText formattedText = null;
            var typeface = new Typeface("Segoe UI");
            // Gap between labels: the height less 5 divided by the number of steps.
            double currentPosition = (this.ActualHeight - 5) / (difference / TickFrequency);
            double vpos = 0;

            for (double i = Maximum; i >= Minimum; i -= TickFrequency)
            {
                // For example, i = 2 shows "100" and i = -1 shows "0.1"; the "0.#" format shows
                // values below 0.05, such as i = -2, as "0".
                double gain = Math.Pow(10, i);
                formattedText = new FormattedText($"{gain:0.#} µV²/Hz", System.Globalization.CultureInfo.CurrentCulture,
                    FlowDirection.LeftToRight, typeface, 10, Brushes.Black);

                if (Maximum == i)
                {
                    //Label on top 
                    vpos = 2;
                }
                else
                {
                    vpos += currentPosition;
                }
                dc.DrawText(formattedText, new Point(0, vpos - formattedText.Height / 2));
            }
        }
    }
}
