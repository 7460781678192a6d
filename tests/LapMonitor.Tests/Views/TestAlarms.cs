using System.Reflection;
using LapMonitor.ModelMetier;
using LapMonitor.ObjectData;

namespace LapMonitor.Tests.Views
{
  /// <summary>
  /// Alarms on the Speed channel of the open project, with their results. Alarm computation is
  /// licence-gated, so the range computation behind the check is called and its result stored
  /// as the model stores it.
  /// </summary>
  public static class TestAlarms
  {
    /// <summary>
    /// A range alarm on Speed, under the parent (the root when null): alert above alertMax.
    /// </summary>
    public static Alarm Add( AppModel mdl, string name, double alertMax, Guid? parentId = null )
    {
      Alarm alarm = mdl.MngAlarms.AddAlarm( parentId ?? mdl.MngAlarms.AlarmsTree.Id, true );
      alarm.Name = name;
      alarm.ChannelName = "Speed";
      alarm.RangeAlarmEnabled = true;
      alarm.RangeWarningMin = -1000; alarm.RangeWarningMax = 1000; alarm.RangeWarningNbLap = 1;
      alarm.RangeAlertMin = -1000; alarm.RangeAlertMax = alertMax; alarm.RangeAlertNbLap = 1;
      mdl.SrvAlarm.SetAlarmValue( alarm, true );
      return mdl.SrvAlarm.GetAlarm( alarm.Id );
    }

    /// <summary>
    /// Computes the alarm's range result on the session's values and stores it.
    /// </summary>
    public static AlarmResult Compute( AppModel mdl, Alarm alarm )
    {
      var values = mdl.SrvSession.GetDataFiltered( "Speed", alarm.IntegrateValue );
      var arguments = new object[] { alarm, values, new AlarmResult() };
      mdl.SrvAlarm.GetType().GetMethod( "CalculateRangeAlarm", BindingFlags.Instance | BindingFlags.NonPublic ).Invoke( mdl.SrvAlarm, arguments );
      var result = (AlarmResult)arguments[2];
      mdl.MngResult.SetResultAlarm( alarm.Id, result );
      return result;
    }
  }
}
