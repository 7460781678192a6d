namespace LapMonitor.IServices
{
	/// <summary>
	/// Watches that the lap report keeps being updated during a session. It works on the messages
	/// it receives, so callers only resolve it.
	/// </summary>
	public interface IServiceLapReportAnomalyDetection
	{
	}
}
