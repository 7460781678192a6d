/*
 * Holds the application configuration on top of the DataManagerXml base and exposes one setting
 * under the shared Lock. When read with auto-creation, it fills any empty list of default channel
 * names with preset message constants, then saves once, asynchronously, if anything was added.
 */
using Atom.Mvp;
using LapMonitor.ObjectData;
using static Atom.Core.LMsg;

namespace LapMonitor.ModelMetier.DataManager
{
	public class ManagerAppConfig : DataManagerXml<AppConfig>
	{
		public ManagerAppConfig()
		{

		}

		public bool AutoLoadLapReport
		{
			get { lock (Lock) { return Value.AutoLoadLapReport; } }
		}


		/// <summary>
		/// The base Read runs first so that Value is loaded before its lists are checked.
		/// </summary>
		public override void Read(bool autoCreate)
		{
			base.Read(autoCreate);

			lock (Lock)
			{
				if (autoCreate)
				{
					bool write = false;

					// Each list is seeded only while it is empty, so lists the user has already
					// filled stay as they are.
					if (Value.NameChannelAbsoluteLapDef.Count == 0)
					{
						Value.NameChannelAbsoluteLapDef.Add(LAP_LabinNumberLap);
						Value.NameChannelAbsoluteLapDef.Add(LAP_LabaxNumberLap);
						Value.NameChannelAbsoluteLapDef.Add(LAP_LabaxAbsNumberLap);
						write = true;
					}

					if (Value.NameChannelRunDef.Count == 0)
					{
						Value.NameChannelRunDef.Add(LAP_LabinNumberRun);
						Value.NameChannelRunDef.Add(LAP_LabaxNumberRun);
						Value.NameChannelRunDef.Add(LAP_LabaxCircuitRunLap);
						write = true;
					}

					if (Value.NameChannelLapInRunDef.Count == 0)
					{
						Value.NameChannelLapInRunDef.Add(LAP_LabaxNumberLapInRunLap);
						write = true;
					}


					if (Value.NameChannelCommentDef.Count == 0)
					{
						Value.NameChannelCommentDef.Add(LAP_LabinText);
						Value.NameChannelCommentDef.Add(LAP_LabaxCommentaireLap);
						Value.NameChannelCommentDef.Add(LAP_LabaxComment);
						write = true;
					}

					if (Value.NameChannelTimeDef.Count == 0)
					{
						Value.NameChannelTimeDef.Add(LAP_LabaxTimeLap);
						Value.NameChannelTimeDef.Add(LAP_LabinTime2);
						write = true;
					}

					// A single save covers all seeded lists, and it happens only if at least one
					// list was filled.
					if (write)
						WriteAsynchrone();
				}
			}
		}




		public override void SetValue(AppConfig value, bool writeSynchrone = false)
		{
			base.SetValue(value, writeSynchrone);
		}

	}
}
