using System;
using System.Collections.Generic;
using Atom.Core.Persistence;

namespace LapMonitor.Views
{
	/// <summary>
	/// Layout data of a monitoring (surveillance) window, as it goes through a layout or the
	/// clipboard: the alarms of its tiles, in their order.
	/// </summary>
	[Serializable]
	public class SurveillanceFormPersistenceData : AtomPersistenceData
	{
		public List<Guid> AlarmIds { get; set; } = new List<Guid>();
	}
}
