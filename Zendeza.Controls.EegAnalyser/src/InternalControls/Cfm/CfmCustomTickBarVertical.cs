/*
 * Draws the value labels of a vertical slider scale, one label per tick from Maximum at the top
 * down to Minimum. Each tick value is truncated to an integer and used as an index into the shared
 * Globals.CfmVisualRangeValues table, and the value found there is printed in µV. The labels are
 * spaced evenly down the control's height. Every tick value must therefore be a valid index into
 * that table.
 */
using System.Globalization;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using Zendeza.Framework.Utility;
using System.Linq;
using Zendeza.Infrastructure.EegCommon.Analyser;
using Zendeza.Domain.Core;

namespace Zendeza.Controls.EegAnalyser.InternalControls.Cfm
{
    /// <summary>
    /// Rappresenta una barra verticale con dei tickmerk, utilizzata all;interno di slider personalizzati
    /// </summary>
    class CfmCustomTickBarVertical : TickBar
    {
        protected override void OnRender(DrawingContext dc)
        {
            var difference = Maximum - Minimum;

            var m_formattedText = (FormattedText)null;
            var m_mtypeface = new Typeface("Segoe UI");

            // Gives the vertical distance between two labels. For example, with ActualHeight 105,
            // Maximum 10, Minimum 0 and TickFrequency 2, there are 10 / 2 = 5 intervals, so the
            // spacing is (105 - 5) / 5 = 20.
            var double_height = (this.ActualHeight - 5.0) / (difference / this.TickFrequency);

            var poi = 0.0;

            var array = Globals.CfmVisualRangeValues.ToArray();

            // The loop walks downward from Maximum so the first label drawn is the top one. In the
            // example above, labels land at y = 2, 22, 42, 62, 82 and 102.
            for (var i = Maximum; i >= Minimum; i -= TickFrequency)
            {
                // The (int) cast truncates a fractional tick value, so a value of 3.7 reads entry
                // 3.
                var d = array[(int)i];
                m_formattedText = new FormattedText(string.Format("{0:0.#} µV", d), CultureInfo.CurrentCulture, FlowDirection.LeftToRight, m_mtypeface, 10, Brushes.Black);

                if (Maximum == i)
                {
                    // The first label is pinned 2 px below the top. Each later label adds one
                    // spacing to the previous position.
                    poi = 2.0;
                }
                else
                {
                    poi += double_height;
                }
                // Subtracting half the text height centres the label vertically on its tick
                // position.
                dc.DrawText(m_formattedText, new Point(0, poi - m_formattedText.Height / 2.0));

            }

        }
    }
}
