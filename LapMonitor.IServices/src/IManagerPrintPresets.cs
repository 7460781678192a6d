using Atom.Mvp;
using LapMonitor.ObjectData;

namespace LapMonitor.IServices
{
	/// <summary>
	/// Data manager of the project's print presets file.
	/// </summary>
	public interface IManagerPrintPresets : IDataManager<PrintPresets>
	{
		void SetValue(PrintPresets value, bool writeSynchrone = false);
	}
}
