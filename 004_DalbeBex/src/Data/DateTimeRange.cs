using System;

namespace DalbeBex.Data
{
    /// <summary>
    /// A span of dates; a missing start or end leaves that side open.
    /// </summary>
    public class DateTimeRange
    {
        public DateTime? Start { get; set; }
        public DateTime? End { get; set; }

        public DateTimeRange()
        {
        }

        public DateTimeRange(DateTime? start, DateTime? end)
        {
            Start = start;
            End = end;
        }

        /// <summary>
        /// True when the two spans share at least one moment.
        /// </summary>
        public bool Intersections(DateTimeRange other)
        {
            DateTime start = Start ?? DateTime.MinValue;
            DateTime end = End ?? DateTime.MaxValue;
            DateTime otherStart = other.Start ?? DateTime.MinValue;
            DateTime otherEnd = other.End ?? DateTime.MaxValue;
            return start <= otherEnd && otherStart <= end;
        }
    }
}
