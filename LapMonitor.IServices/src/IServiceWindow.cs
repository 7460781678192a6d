namespace LapMonitor.IServices
{
	/// <summary>
	/// The main window as the model sees it. The program registers it with its main window.
	/// </summary>
	public interface IServiceWindow
	{
		/// <summary>
		/// Shows a message to the user of the session; an empty text clears it.
		/// </summary>
		void SetPlayerInfoMessage(string message);
	}
}
