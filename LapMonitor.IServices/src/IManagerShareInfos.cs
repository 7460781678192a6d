using Atom.Mvp;
using LapMonitor.ObjectData;

namespace LapMonitor.IServices
{
	/// <summary>
	/// Data manager of the project's share file, which tells who has the project open.
	/// </summary>
	public interface IManagerShareInfos : IDataManager<ShareInfos>
	{
	}
}
