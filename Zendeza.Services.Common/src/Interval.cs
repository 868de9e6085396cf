/*
 * Represents a stretch of time by its start and end instants and derives the duration from them;
 * setting the duration moves the end and keeps the start.
 */
using System;

namespace Zendeza.Services.Common
{
    public class Interval
    {
        DateTime _start;
        DateTime _end;

        public DateTime Start
        {
            get
            {
                return _start;
            }
            set
            {
                _start = value;
            }
        }

        public DateTime End
        {
            get
            {
                return _end;
            }
            set
            {
                _end = value;
            }
        }

        public TimeSpan Duration
        {
            get
            {
                return _end - _start;
            }
            set
            {
                // Start stays fixed, so for example a start of 10:00 and a value of 30 minutes
                // gives an end of 10:30.
                _end = _start + value;
            }
        }

        public Interval (DateTime start, DateTime end)
        {
            // Equal start and end pass this check and give a zero duration; only this constructor
            // checks the order.
            if (start > end) {
                throw new InvalidOperationException("end must occur before start.");
            }

            _start = start;
            _end = end;
        }

        public Interval (DateTime start, TimeSpan duration)
        {
            _start = start;
            _end = start + duration;
        }
    }
}
