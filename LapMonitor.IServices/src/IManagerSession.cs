/*
 * Declares a session data manager over SessionData: tags for given channel names, first and last
 * lap numbers, the session length in laps or as an optional time read from a time-of-day channel.
 */
using System;
using System.Collections.Generic;
using Atom.Mvp;
using LapMonitor.ObjectData;

namespace LapMonitor.IServices
{
	/// <summary>
	/// Data manager of a session (main or secondary).
	/// </summary>
	public interface IManagerSession : IDataManager<SessionData>
	{
		IEnumerable<KeyValuePair<int, string>> GetAllTags(IEnumerable<string> channelNames);
		int GetSessionLengthAsLaps();
		TimeSpan? GetSessionLengthAsTime(string timeOfTheDayChannelName);
		int GetFirstLapNumber();
		int GetLastLapNumber();
		TimeSpan? GetLapTimeOfTheDay(int lapNumber, string timeOfTheDayChannelName);
	}
}
