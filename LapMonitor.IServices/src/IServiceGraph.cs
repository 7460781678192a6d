/*
 * Declares the graph service: GetDrawData builds one alarm's graph data from axis, trendline and
 * scale options, optionally from previous draw data, and a second method returns an int-to-int
 * dictionary for all sessions.
 */
using System;
using System.Collections.Generic;
using LapMonitor.ObjectData;
using LapMonitor.StaticData;

namespace LapMonitor.IServices
{
	/// <summary>
	/// Data of the alarm graphs.
	/// </summary>
	public interface IServiceGraph
	{
		GraphDrawData GetDrawData(Guid alarmId, string timeOfTheDayChannelName, AxisType axisType, bool showNotProcessedPoints,
			RegressionType trendline, int polynomialOrder, GraphDrawData prevDrawData = null, bool enableGlobalHScale = false,
			double? globalHScaleMin = null, double? globalHScaleMax = null);

		Dictionary<int, int> GetNbLapMaxExpectedByRunForAllSession();
	}
}
