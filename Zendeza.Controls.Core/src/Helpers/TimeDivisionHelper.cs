/*
 * Produces round-valued timestamps lying between begin and begin + interval, with a step size
 * chosen from the interval length. The start is snapped down to a whole minute, hour or day and
 * stepped forward, and only points at or after begin are kept. The result therefore holds aligned
 * tick times, and begin itself appears only when it is already aligned.
 */
using System.Collections.Generic;

namespace Zendeza.Controls.Core.Helpers
{
    /// <summary>
    /// This class provides a static method that helps divide a certain TimeSpan interval
    /// into different sections (i.e. Pages).
    /// </summary>
    public static class TimeDivisionHelper
    {
        /// <summary>
        /// Create a list of Pages from an interval of days(s).
        /// </summary>
        /// <param name="begin"></param>
        /// <param name="interval"></param>
        /// <returns></returns>
        public static List<System.DateTime> GetTimeDivisions(System.DateTime begin, System.TimeSpan interval)
        {
            List<System.DateTime> result = new List<System.DateTime>();
            // A zero or negative interval returns an empty list before any step is chosen.
            if (interval <= System.TimeSpan.Zero) { return result; }
            System.TimeSpan incTime;
            System.DateTime current;
            if (interval <= System.TimeSpan.FromSeconds(10))
            {
                incTime = System.TimeSpan.FromSeconds(1);
                current = new System.DateTime(begin.Year, begin.Month, begin.Day, begin.Hour, begin.Minute, 0);
            }
            else if (interval <= System.TimeSpan.FromMinutes(1))
            {
                incTime = System.TimeSpan.FromSeconds(5);
                current = new System.DateTime(begin.Year, begin.Month, begin.Day, begin.Hour, begin.Minute, 0);
            }
            else if (interval <= System.TimeSpan.FromMinutes(10))
            {
                incTime = System.TimeSpan.FromMinutes(1);
                current = new System.DateTime(begin.Year, begin.Month, begin.Day, begin.Hour, 0, 0);
            }
            else if (interval <= System.TimeSpan.FromMinutes(20))
            {
                incTime = System.TimeSpan.FromMinutes(2);
                current = new System.DateTime(begin.Year, begin.Month, begin.Day, begin.Hour, 0, 0);
            }
            else if (interval <= System.TimeSpan.FromHours(1))
            {
                incTime = System.TimeSpan.FromMinutes(5);
                current = new System.DateTime(begin.Year, begin.Month, begin.Day, begin.Hour, 0, 0);
            }
            else
            {
                // Beyond one hour the step is five minutes per started hour: 3.5 hours rounds up
                // to 4, giving 20-minute steps counted from midnight of begin's day.
                incTime = System.TimeSpan.FromMinutes((int)System.Math.Ceiling(interval.TotalHours) * 5);
                current = new System.DateTime(begin.Year, begin.Month, begin.Day);
            }

            // The end bound is inclusive. Example: begin 10:07:30 with 45 minutes steps by five
            // minutes from 10:00 and returns 10:10 through 10:50, because 10:55 passes 10:52:30.
            while (current <= begin + interval)
            {
                if (current >= begin)
                {
                    result.Add(current);
                }
                current += incTime;
            }

            return result;
        }
    }
}
