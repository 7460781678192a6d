using Atom.Mvp;
using LapMonitor.ObjectData;

namespace LapMonitor.IServices
{
	/// <summary>
	/// Data manager of the project file.
	/// </summary>
	public interface IProjectManager : IDataManager<LapMonitorProject>
	{
		bool IsReadOnly { get; }
		void SetValue(LapMonitorProject value, bool writeSynchrone = false);
		string LayoutFolder { get; }
		string ZonesFolder { get; }
	}
}
