using LapMonitor.ObjectData;

namespace LapMonitor.IServices
{
	/// <summary>
	/// The application configuration.
	/// </summary>
	public interface IServiceConfig
	{
		AppConfig Config { get; set; }
	}
}
