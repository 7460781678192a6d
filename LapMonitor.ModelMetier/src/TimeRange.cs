/*
 * Immutable pair of timestamps, both set by the only constructor, that the age specifications
 * compare against DateTime.UtcNow.
 */
using System;

internal sealed partial record TimeRange
{
        private readonly DateTime dateTime = new DateTime();
        private readonly DateTime refulingDateTime = new DateTime();

        public TimeRange(DateTime dateTime, DateTime refulingDateTime)
        {
                this.dateTime = dateTime;
                this.refulingDateTime = refulingDateTime;
        }

        public DateTime UtcDateTime => dateTime;

        public DateTime UtcRefultinglDateTime => refulingDateTime;
}
