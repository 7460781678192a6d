/*
 * Exposes the print presets through IManagerPrintPresets, with every behaviour inherited from
 * DataManagerXml.
 */
using Atom.Mvp;
using LapMonitor.ObjectData;
using LapMonitor.IServices;

namespace LapMonitor.ModelMetier.DataManager
{
	public class ManagerPrintPresets : DataManagerXml<PrintPresets>, IManagerPrintPresets
	{
		public ManagerPrintPresets()
		{
		}

	}
}
