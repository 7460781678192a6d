using System;
using Atom.Core.Validation;

namespace LapMonitor.ModelMetier.SpecificationPatern
{
	/// <summary>
	/// Satisfied while the last lap report notification is at most delay seconds old. On failure
	/// the notification gets an error giving the delay in minutes.
	/// </summary>
	public class HasInternetConnectionSpecification : CompositeSpecification<ShareInfosTrafficData>
	{
		private readonly int delay;
		private readonly INotification notification;

		public HasInternetConnectionSpecification(int delay, INotification notification = null)
		{
			this.delay = delay;
			this.notification = notification;
		}

		public override bool IsSatisfiedBy(ShareInfosTrafficData obj)
		{
			var isSatisfied = (DateTime.UtcNow - obj.LastNotificationAt).TotalSeconds <= delay;
			if (!isSatisfied && notification != null)
			{
				notification.AddError($"No lap report received for '{TimeSpan.FromSeconds(delay).TotalMinutes}' minutes.");
			}
			return isSatisfied;
		}
	}

	/// <summary>
	/// Satisfied while the lap report data last changed at most delay seconds ago. On failure the
	/// notification gets an error giving the delay in minutes.
	/// </summary>
	public class DataIntervalUpdateSpecification : CompositeSpecification<ShareInfosTrafficData>
	{
		private readonly int delay;
		private readonly INotification notification;

		public DataIntervalUpdateSpecification(int delay, INotification notification = null)
		{
			this.delay = delay;
			this.notification = notification;
		}

		public override bool IsSatisfiedBy(ShareInfosTrafficData obj)
		{
			var isSatisfied = (DateTime.UtcNow - obj.LastTrafficAt).TotalSeconds <= delay;
			if (!isSatisfied && notification != null)
			{
				notification.AddError($"The lap report data has not changed for '{TimeSpan.FromSeconds(delay).TotalMinutes}' minutes.");
			}
			return isSatisfied;
		}
	}
}
