using Atom.Mvp;
using LapMonitor.ObjectData;

namespace LapMonitor.IServices
{
	/// <summary>
	/// Data manager of the project's lap filters file.
	/// </summary>
	public interface ILapFiltersManager : IDataManager<LapFilters>
	{
		void SetValue(LapFilters value, bool writeSynchrone = false);
	}
}
