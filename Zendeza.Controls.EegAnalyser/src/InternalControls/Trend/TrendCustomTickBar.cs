/*
 * Draws the value labels of a vertical slider tick bar: each tick position is used as an index
 * into Globals.TrendVisualRangeValues, and the value found there is drawn with UnitOfMeasure, from
 * Maximum at the top down to Minimum.
 */
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using Zendeza.Infrastructure.EegCommon.Analyser;

namespace Zendeza.Controls.EegAnalyser.InternalControls.Trend
{
    internal class TrendCustomTickBar : TickBar
    {
		public static readonly DependencyProperty UnitOfMeasureProperty = DependencyProperty.Register("UnitOfMeasure", typeof(string), typeof(TrendCustomTickBar), new PropertyMetadata(string.Empty));

		public string UnitOfMeasure
		{
			get { return (string)GetValue(UnitOfMeasureProperty); }
			set { SetValue(UnitOfMeasureProperty, value); }
		}
		protected override void OnRender(DrawingContext dc)
		{
			double[] trendRangeValues = Globals.TrendVisualRangeValues.ToArray();

			double sliderLentgh = Maximum - Minimum;
			FormattedText formattedText = null;
			Typeface typeface = new Typeface("Segoe UI");

			// Five pixels are held back from the height; e.g. Minimum 0, Maximum 10, TickFrequency
			// 2 and ActualHeight 105 give 5 intervals of 20 px.
			double valueStep = (ActualHeight - 5) / (sliderLentgh / TickFrequency);
			double yPos = 0;

			for (double tick = Maximum; tick >= Minimum; tick -= TickFrequency)
			{
				double tickValue = trendRangeValues[(int)tick];
				formattedText = new FormattedText(string.Format("{0} {1}", tickValue, UnitOfMeasure), CultureInfo.CurrentCulture, FlowDirection.LeftToRight, typeface, 10, Brushes.Black);

				if (Maximum == tick)
				{
					yPos = 2;
				}
				else
				{
					yPos += valueStep;
				}
				// Each label is centred vertically on yPos, and the Maximum label starts 2 px from
				// the top.
				dc.DrawText(formattedText, new Point(0, yPos - formattedText.Height / 2));
			}
		}
	}
}
