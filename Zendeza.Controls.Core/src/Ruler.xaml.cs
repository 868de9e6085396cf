/*
 * Draws a one-pixel black line along the top and left edges with ten evenly spaced tick marks on
 * each, recomputed from the current size on every render.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Zendeza.Controls.Core
{
	// simple ruler control
	public partial class Ruler
	{
		const double ticklength = 3;          // length of tick marks in device-independent pixels
		readonly Pen pen = new Pen(Brushes.Black, 1);
		public Ruler()
		{
			InitializeComponent();
			pen.Freeze();
		}
		protected override void OnRender(DrawingContext drawingContext)
		{
			drawingContext.DrawLine(pen, new Point(0, 0.5), new Point(RenderSize.Width, 0.5));
			drawingContext.DrawLine(pen, new Point(0.5, 0), new Point(0.5, RenderSize.Height));
			double x = RenderSize.Width / 10.0;
			double y = RenderSize.Height / 10.0;
			for (int i = 1; i <= 10; ++i)
			{
				// Rounds to a whole pixel and adds 0.5 to keep the line crisp; for example, width
				// 95 gives 95.5 at the tenth tick, which is clamped to 94.5 so it stays inside.
				var xx = (int)(i * x + 0.5) + 0.5;
				if (xx >= RenderSize.Width)
					xx = (int)RenderSize.Width - 0.5;
				drawingContext.DrawLine(pen, new Point(xx, 0), new Point(xx, ticklength));
				var yy = (int)(i * y + 0.5) + 0.5;
				if (yy >= RenderSize.Height)
					yy = (int)RenderSize.Height - 0.5;
				drawingContext.DrawLine(pen, new Point(0, yy), new Point(ticklength, yy));
			}
		}
	}
}
