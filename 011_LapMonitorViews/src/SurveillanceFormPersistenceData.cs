using System;
using Atom.Core.Persistence;

namespace LapMonitor.Views
{
	/// <summary>
	/// Layout data of a monitoring (surveillance) window, as it goes through a layout or the
	/// clipboard; the window stores its options in the base data.
	/// </summary>
	[Serializable]
	public class SurveillanceFormPersistenceData : AtomPersistenceData
	{
	}
}
