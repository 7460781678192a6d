using Atom.Core;

namespace LapMonitor.IServices
{
	/// <summary>
	/// Import of another project's channels, filters and tags.
	/// </summary>
	public interface IServiceImport
	{
		Result ImportProjectData(string projPath, bool importChannels, bool importFilters, bool importTags);
	}
}
