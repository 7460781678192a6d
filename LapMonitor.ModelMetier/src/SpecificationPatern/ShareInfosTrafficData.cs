using System;

namespace LapMonitor.ModelMetier.SpecificationPatern
{
	/// <summary>
	/// Traffic of the lap report, in UTC: when a lap report notification last arrived, and when
	/// the report data last changed.
	/// </summary>
	public sealed class ShareInfosTrafficData
	{
		public ShareInfosTrafficData(DateTime lastNotificationAt, DateTime lastTrafficAt)
		{
			LastNotificationAt = lastNotificationAt;
			LastTrafficAt = lastTrafficAt;
		}

		public DateTime LastNotificationAt { get; }

		public DateTime LastTrafficAt { get; }
	}
}
