namespace LapMonitor.IServices
{
	/// <summary>
	/// The secondary sessions of the project, by index.
	/// </summary>
	public interface IManagerSecondarySessions
	{
		IManagerSession GetManagerSecondarySession(int index);
	}
}
