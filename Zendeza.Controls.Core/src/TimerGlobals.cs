/*
 * Holds one process-wide stopwatch that any code can start, stop or read.
 */
using System.Diagnostics;

namespace Zendeza.Controls.Core
{
	public static class TimerGlobals
	{
		public static Stopwatch PageSpeedWatch = new Stopwatch();
	}
}
