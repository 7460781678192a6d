/*
 * Stores alarm results keyed by alarm Guid. Every access goes under Lock, and stored and returned
 * results pass through Clone(). Storing a result can send the LAP_AlarmTestFail message.
 */
using System;
using Atom.Core;
using Atom.Mvp;
using LapMonitor.ObjectData;
using static Atom.Core.LMsg;

namespace LapMonitor.ModelMetier.DataManager
{
	public class ManagerResult : DataManagerXml<SerializableDictionary<Guid, AlarmResult>>
	{
		public ManagerResult()
		{

		}


		/// <summary>
		/// An existing entry is replaced, and its status is remembered so that the check below
		/// compares against it.
		/// </summary>
		public void SetResultAlarm(Guid alarmId, AlarmResult res)
		{
			ResultStatus prevStatus = ResultStatus.No;

			AlarmResult clone = (AlarmResult)res.Clone();

			lock (Lock)
			{
				if (Value.ContainsKey(alarmId))
				{
					prevStatus = Value[alarmId].Status;
					Value.Remove(alarmId);
				}

				Value.Add(alarmId, clone);
			}

			// The check runs outside the lock on the local clone. The message fires only when the
			// status ranks above Correct and above the previous status, so storing the same
			// failing status again sends nothing.
			if (clone.Status > ResultStatus.Correct && clone.Status > prevStatus)
			{
				SendMvpMsg(LAP_AlarmTestFail);
			}
		}



		public AlarmResult GetResultAlarm(Guid alarmId)
		{
			AlarmResult ret = null;

			lock (Lock)
			{
				if (Value.ContainsKey(alarmId))
				{
					ret = (AlarmResult)Value[alarmId].Clone();
				}
			}

			return ret;
		}


		public void DeleteResultAlarm(Guid alarmId)
		{
			lock (Lock)
			{
				if (Value.ContainsKey(alarmId))
				{
					Value.Remove(alarmId);
				}
			}
		}

		public void CleanResult()
		{
			lock (Lock)
			{
				Value.Clear();
			}
		}


	}
}
