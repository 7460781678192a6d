/*
 * Presents a surveillance panel that tracks a set of alarm ids and shows each alarm's name, status
 * and linked layout in the view. The view raises add, remove, load-layout and link-change events,
 * and the presenter handles them; adding or removing an alarm also saves the active layout unless
 * a layout switch is under way. Messages about alarms or alarm layouts trigger Refresh, which
 * applies any pending options and re-reads every tracked alarm from SrvAlarm. A layout-list
 * message replaces the view's layout names, and Dispose detaches the four view handlers that the
 * constructor attaches.
 */
using Atom.Mvp;
using System.Collections.Generic;
using Atom.Core.EventArguments;
using Atom.Core.Persistence;
using LapMonitor.IViews;
using LapMonitor.ObjectData;
using LapMonitor.ObjectData.Helpers;
using LapMonitor.StaticData;

namespace LapMonitor.Presenters
{
  public sealed class PresenterSurveillance : PresenterApp<IViewSurveillance>, IPresenterSurveillance
  {
    /// <summary>
    /// Alarm ids currently shown, kept free of duplicates by AddAlarm; Refresh walks this list to
    /// update each entry.
    /// </summary>
    private readonly List<System.Guid> _listAlarms;

    public PresenterSurveillance(IViewSurveillance view) : base(view)
    {
      // The license check runs before any view wiring, so a refused permission throws before any
      // event or message is subscribed.
      if (!LicenseInformation.Instance.GetPermission(LapMonitorPermissions.Monitoring))
        throw new System.Exception("Vous n'avez pas les droit pour accéder à la surveillance.");

      View.ListLayoutDisplayName = ViewManager.LayoutManager.ListLayoutDisplayName;
      _listAlarms = new List<System.Guid>();
      View.AddAlarm += AddAlarm;
      View.RemoveAlarm += RemoveAlarm;
      View.LoadLayoutAsked += OnLoadLayoutAsked;
      View.AlarmLayoutLinkChanged += OnAlarmLayoutLinkChanged;
      SubscribeMvpMsg(MessageList.UPDATE_LIST_ALARM, MsgPriority.Normal);
      SubscribeMvpMsg(MessageList.UPDATE_LIST_ALARM_MNGT, MsgPriority.Normal);
      SubscribeMvpMsg(MessageList.UPDATE_LIST_LAYOUT, MsgPriority.Normal);
      SubscribeMvpMsg(MessageList.UPDATE_LIST_ALARM_LAYOUT, MsgPriority.Normal);
    }

    public override void Refresh()
    {
      // Pending options are applied only once: Param is cleared so that a later Refresh, triggered
      // by a message, does not load them again.
      if (Param is AtomPersistenceData opt)
      {
        Param = null;
        View.LoadOptions(opt);
      }

      View.SetReadOnly(SrvProject.ProjectMng.IsReadOnly);
      foreach (var alarmId in _listAlarms)
      {
        AddAlarm(alarmId, out string name, out SurveillanceStatus status, out var linkId);
        View.UpdateSurveillance(alarmId, status, name, linkId);
      }
    }

    public void SaveCurrentLayout()
    {
      if (!ViewManager.IsSwithingLayout)
        ViewManager.LayoutManager.SaveActiveLayout();
    }

    public override void OnMvpMsgreceived(string message, object args)
    {
      try
      {
        if (message == MessageList.UPDATE_LIST_ALARM ||
            message == MessageList.UPDATE_LIST_ALARM_LAYOUT ||
            message == MessageList.UPDATE_LIST_ALARM_MNGT)
        {
          Refresh();
        }
        else if (message == MessageList.UPDATE_LIST_LAYOUT)
        {
          if (args is Dictionary<System.Guid, string> dicLayout)
          {
            View.ListLayoutDisplayName = dicLayout;
          }
        }
      }
      catch (System.Exception e)
      {
        // Failures are logged as warnings and not rethrown, so an exception raised while handling
        // a message stays inside this handler.
        Logger.Warn("[PresenterSurveillance.OnMvpMsgreceived] Exception : " + e.Message);
      }
    }

    protected override void Dispose(bool disposing)
    {
      // Message unsubscription runs before the View check, so it still happens when View is null.
      UnsubscribeForAllMvpMsg();
      if (View != null)
      {
        View.AddAlarm -= AddAlarm;
        View.RemoveAlarm -= RemoveAlarm;
        View.LoadLayoutAsked -= OnLoadLayoutAsked;
        View.AlarmLayoutLinkChanged -= OnAlarmLayoutLinkChanged;
      }

      base.Dispose(disposing);
    }

    /// <summary>
    /// Maps ResultStatus to SurveillanceStatus one to one, with Abn becoming Abnormal; any other
    /// value falls back to Unknown.
    /// </summary>
    private static SurveillanceStatus Convert(ResultStatus source)
    {
      var result = SurveillanceStatus.Unknown;
      switch (source)
      {
        case ResultStatus.Unknown:
          result = SurveillanceStatus.Unknown;
          break;
        case ResultStatus.Good:
          result = SurveillanceStatus.Good;
          break;
        case ResultStatus.Abn:
          result = SurveillanceStatus.Abnormal;
          break;
        case ResultStatus.Bad:
          result = SurveillanceStatus.Bad;
          break;
      }

      return result;
    }

    /// <summary>
    /// An id that is already tracked is ignored, so the view does not draw it twice and the layout
    /// is not saved again.
    /// </summary>
    private void AddAlarm(System.Guid idAlarm)
    {
      if (!_listAlarms.Contains(idAlarm))
      {
        AddAlarm(idAlarm, out string name, out SurveillanceStatus status, out var linkId);
        View.DrawSurveillance(name, status, idAlarm, linkId);
        _listAlarms.Add(idAlarm);
        SaveCurrentLayout();
      }
    }

    private void RemoveAlarm(System.Guid idAlarm)
    {
      if (_listAlarms.Contains(idAlarm))
      {
        _listAlarms.Remove(idAlarm);
      }

      // Removing the entry from the view and saving the layout happen even when the id was not
      // tracked.
      View.RemoveSurveillance(idAlarm);
      SaveCurrentLayout();
    }

    /// <summary>
    /// An unknown alarm leaves an empty name, Unknown status and Guid.Empty link. A known alarm
    /// with no result keeps Unknown status but still gets its name and link.
    /// </summary>
    private void AddAlarm(System.Guid idAlarm, out string name, out SurveillanceStatus status, out System.Guid idLink)
    {
      status = SurveillanceStatus.Unknown;
      name = string.Empty;
      idLink = System.Guid.Empty;
      var alm = SrvAlarm.GetAlarm(idAlarm);
      if (alm != null)
      {
        AlarmResult result = SrvAlarm.GetResultAlarm(idAlarm);
        if (result != null)
        {
          status = Convert(result.Status);
        }

        name = alm.Name;
        idLink = new System.Guid(alm.LinkedLayoutId.ToByteArray());
      }
    }

    private void OnLoadLayoutAsked(object sender, EventArgsOneParameter<System.Guid> args)
    {
      var idLay = args.Arg;
      // An empty id means the alarm has no linked layout, so nothing is loaded.
      if (idLay != System.Guid.Empty)
        ViewManager.LayoutManager.LoadLayout(idLay);
    }

    private void OnAlarmLayoutLinkChanged(object sender, EventArgsTwoParameters<System.Guid, System.Guid> args)
    {
      SrvAlarm.ChangeAlarmLayoutLink(args.FirstArg, args.SecondArg);
    }
  }
}
