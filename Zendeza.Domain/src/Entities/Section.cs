/*
 * Models a recording section by absolute start and end times, plus a start time relative to the
 * recording. Duration and the relative end are computed, not stored. Sections sort by start time,
 * and comparing two overlapping sections throws.
 */
using Zendeza.Domain.Core.Entities;
using System;

namespace Zendeza.Domain.Entities
{
    public sealed class Section : Entity<long>, IComparable<Section>
    {
        public DateTime StartTime { get; set; }
        public DateTime EndTime { get; set; }
        public TimeSpan StartTimeRelative { get; private set; }
        public TimeSpan EndTimeRelative { get { return StartTimeRelative + Duration; } }
        public TimeSpan Duration { get { return EndTime - StartTime; } }

        public Section(DateTime startTimeAbsolute, DateTime endTimeAbsolute, TimeSpan startTimeRelative)
        {
            // Equal start and end times are accepted and give an empty section (see IsEmpty),
            // despite the message.
            if (startTimeAbsolute > endTimeAbsolute) {
                throw new ArgumentException("starting time must be less than ending time");
            }

            StartTime = startTimeAbsolute;
            EndTime = endTimeAbsolute;
            StartTimeRelative = startTimeRelative;
        }

        /// <summary>
        /// Copies the three times from the given section; the ID is not taken from it.
        /// </summary>
        public Section(Section previousSection) : this(previousSection.StartTime, previousSection.EndTime, previousSection.StartTimeRelative) {}

        public int CompareTo(Section other)
        {
            if (ReferenceEquals(this, other)) {
                return 0;
            }
            // Strict comparisons mean sections that only touch do not overlap: 10:00–10:05 and
            // 10:05–10:10 compare as -1 rather than throwing. Any real overlap throws, so sorting
            // a list that holds overlapping sections fails.
            if (this.StartTime < other.EndTime && other.StartTime < this.EndTime) {
                throw new InvalidOperationException("section overlapping");
            }
            return StartTime.CompareTo(other.StartTime);
        }

        public bool IsEmpty()
        {
            return StartTime == EndTime;
        }

        public void Enlarge(TimeSpan value)
        {
            // Only EndTime moves. StartTimeRelative stays the same, so Duration and
            // EndTimeRelative both grow by the value.
            EndTime += value;
        }

        public void OffsetRelative(TimeSpan value)
        {
            // Shifts only the relative start. The absolute times do not change, and
            // EndTimeRelative moves by the same amount.
            StartTimeRelative += value;
        }

        public override string ToString()
        {
            return "Section start=" + this.StartTime.ToString("dd/MM/yyyy HH:mm:ss.fffffff") +
                ", end=" + EndTime.ToString("dd/MM/yyyy HH:mm:ss.fffffff") +
                ", duration=" + Duration.ToString(@"d\:hh\:mm\:ss\.fffffff") +
                ", startR=" + StartTimeRelative.ToString(@"d\:hh\:mm\:ss\.fffffff") +
                ", endR=" + EndTimeRelative.ToString(@"d\:hh\:mm\:ss\.fffffff");
        }
    }
}
