/*
 * Delegate for a request to disable alarms inside a rectangle of graph coordinates.
 */
namespace LapMonitor.IViews;

public delegate void DisableAlarmInWindowAskedEventHandler(object sender, double minX, double minY, double maxX, double maxY);
