using System.Windows.Forms;
using Atom.Mvp;
using Atom.Mvp.Factory;
using DevExpress.XtraEditors;
using LapMonitor.IViews;
using LapMonitor.ObjectData;
using LapMonitor.Presenters;
using LapMonitor.Tests.ModelMetier;
using LapMonitor.Views;
using Xunit;

namespace LapMonitor.Tests.Views
{
  /// <summary>
  /// The alarm popup (PresenterPopupAlarm on ViewPopupAlarm), opened by the main form's
  /// "OpenPlaylistPopup" message.
  /// </summary>
  [Collection( "Model" )]
  public class PopupAlarmTests
  {
    /// <summary>
    /// The popup opens only with the base licence, which is never granted: its key gives no
    /// screen. Behind the check, the popup is the factory's screen of its key; the main form's
    /// message with the raised alarms opens it as a dialog listing them, once each. The user
    /// unticks one and confirms: that alarm keeps its error laps as seen, and the popup closes.
    /// </summary>
    [Fact]
    public void PopupOpensOnTheMessage()
    {
      var mdl = ViewHost.Model;
      ModelHost.CreateProject( out _, (1, 1, "", 10), (1, 2, "", 20) );
      Alarm alert = TestAlarms.Add( mdl, "Speed alert", 15 );
      Alarm warning = TestAlarms.Add( mdl, "Speed warning", 100 );
      var raised = new List<Tuple<AlarmPopupData, ResultStatus>>
      {
        Tuple.Create( new AlarmPopupData { Alarm = alert, LapsError = new List<int> { 2 } }, ResultStatus.Alert ),
        Tuple.Create( new AlarmPopupData { Alarm = warning, LapsError = new List<int> { 1 } }, ResultStatus.Warning ),
        Tuple.Create( new AlarmPopupData { Alarm = alert, LapsError = new List<int> { 2 } }, ResultStatus.Warning ),
      };

      // The licence check is in force.
      Assert.ThrowsAny<Exception>( () => MvpKernel.GetInstance().Kernel.Resolve<IPresenter>( LabelView.AlarmPopup ) );

      // The main form listens to the message.
      Assert.IsAssignableFrom<System.Windows.Forms.Form>( ViewHost.ViewManager.GetView( ViewRegistrations.Main ) );

      // Behind the check: the presenter on the view the kernel gives, then the constructor's own
      // code, made the factory's screen of its key.
      var view = (ViewPopupAlarm)MvpKernel.GetInstance().Kernel.Resolve<IViewPopupAlarm>();
      var presenter = BehindCheck.Create<PresenterPopupAlarm>( view );
      BehindCheck.Subscribe( presenter, MvpMessages.Infopanel, MsgPriority.High );
      view.ViewName = LabelView.AlarmPopup;
      BehindCheck.Field<Dictionary<string, IPresenter>>( ViewHost.ViewManager, "fieldPresenters" )[LabelView.AlarmPopup] = presenter;

      var shown = new List<string>();
      var timer = new System.Windows.Forms.Timer { Interval = 100 };
      var end = DateTime.UtcNow.AddSeconds( 10 );
      timer.Tick += ( s, e ) =>
      {
        var rows = BehindCheck.Field<BindingSource>( view, "_bindingSource" ).Cast<PopupAlarmViewModel>().ToList();
        if( view.Visible && rows.Count > 0 )
        {
          timer.Stop();
          shown.AddRange( rows.Select( r => r.AlarmName + ":" + r.AlarmStatus ) );
          rows.Single( r => r.AlarmId == alert.Id ).IsSelected = false;
          BehindCheck.Click( BehindCheck.Field<SimpleButton>( view, "btOk" ) );
        }
        else if( DateTime.UtcNow > end )
        {
          timer.Stop();
          presenter.CloseView();
        }
      };
      try
      {
        timer.Start();
        // The message as the main form sends it once the popups are computed.
        BehindCheck.Send( presenter, "OpenPlaylistPopup", raised );
        ViewHost.Pump( 100 );

        Assert.Equal( new[] { "Speed alert:" + ResultStatus.Alert, "Speed warning:" + ResultStatus.Warning }, shown );
        Assert.Equal( new[] { 2 }, mdl.SrvAlarm.GetAlarm( alert.Id ).PopupAlarmVisualiezedLaps );
        Assert.Empty( mdl.SrvAlarm.GetAlarm( warning.Id ).PopupAlarmVisualiezedLaps );
        Assert.False( view.Visible );
        Assert.Null( ViewHost.ViewManager.Exist( LabelView.AlarmPopup ) ? presenter : null );
      }
      finally
      {
        timer.Dispose();
        if( !presenter.IsClosingView )
          presenter.CloseView();
      }
    }
  }
}
