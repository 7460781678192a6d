/*
 * Two specifications check whether a timestamp in a TimeRange is recent enough:
 * StartAgeSpecification reads UtcDateTime and EndAgeSpecification reads UtcRefultinglDateTime.
 * delay is a limit in seconds. When the age is over the limit and a notification was supplied, the
 * failure also adds an error that gives the limit in minutes.
 */
using System;
using Atom.Core.Validation;

internal class StartAgeSpecification : CompositeSpecification<TimeRange>
{
        int delay;
        private INotification notification;
        public StartAgeSpecification(int delay)
        {
                this.delay = delay;
        }

        public StartAgeSpecification(int delay, INotification notification)
        {
                this.delay = delay;
                this.notification = notification;
        }
        /// <summary>
        /// An age of exactly delay seconds still passes. A timestamp later than now gives a
        /// negative age and passes too. DateTime subtraction ignores Kind, so the stored value must
        /// already be UTC for the age to be correct.
        /// </summary>
        public override bool IsSatisfiedBy(TimeRange obj)
        {
                var returnData = (DateTime.UtcNow - obj.UtcDateTime).TotalSeconds <= delay;
                if (!returnData && notification != null)
                {
                        // Limit converted to minutes for the message: 300 gives 5 and 90 gives
                        // 1.5.
                        var delay = TimeSpan.FromSeconds(this.delay).TotalMinutes;
                        notification.AddError($"No more communication with PLM with champion for '{delay}' minutes.");
                }
                return returnData;
        }
}
internal class EndAgeSpecification : CompositeSpecification<TimeRange>
{
        int delay;
        private INotification notification;
        public EndAgeSpecification(int delay)
        {
                this.delay = delay;
        }

        public EndAgeSpecification(int delay, INotification notification)
        {
                this.delay = delay;
                this.notification = notification;
        }
        public override bool IsSatisfiedBy(TimeRange obj)
        {
                // Same rule as StartAgeSpecification, applied to the second timestamp.
                var returnData = (DateTime.UtcNow - obj.UtcRefultinglDateTime).TotalSeconds <= delay;
                if (!returnData && notification != null)
                {
                        var delay = TimeSpan.FromSeconds(this.delay).TotalMinutes;
                        notification.AddError($"No more communication with PLM with champion for '{delay}' minutes.");
                }
                return returnData;
        }
}
