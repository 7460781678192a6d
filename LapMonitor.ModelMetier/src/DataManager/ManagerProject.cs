/*
 * Serves project settings from the loaded LapMonitorProject: two folder paths read under Lock, and
 * the list of date-time channel names.
 */
using System.Collections.Generic;
using Atom.Mvp;
using DevExpress.Data.Filtering;
using LapMonitor.IServices;
using LapMonitor.ObjectData;
using static Atom.Core.LMsg;
using static DevExpress.Data.Filtering.CriteriaOperator;

namespace LapMonitor.ModelMetier.DataManager
{
    public class ManagerProject : DataManagerXml<LapMonitorProject>, IProjectManager
    {
		public ManagerProject()
		{
		}


		public string LayoutFolder
		{
			get { lock(Lock) { return Value.LayoutFolder; } }
		}

		public string ZonesFolder
		{
			get { lock(Lock) { return Value.ZonesFolder; } }
		}


		/// <summary>
		/// Unlike the folder properties, this reads Value without taking Lock.
		/// </summary>
		public List<string> GetNameChannelDateTimeDef()
		{
			return Value.NameChannelDateTimeDef;
		}

	}
}
