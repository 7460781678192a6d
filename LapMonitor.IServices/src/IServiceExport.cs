using Atom.Core;
using LapMonitor.ObjectData;

namespace LapMonitor.IServices
{
	/// <summary>
	/// Export of the session data.
	/// </summary>
	public interface IServiceExport
	{
		Result ExportSessionData(SessionData data, string filePath);

		/// <summary>
		/// Exports the main session.
		/// </summary>
		Result ExportData(string filePath);
	}
}
