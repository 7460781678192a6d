/*
 * Exposes the application configuration held by the model's config manager, and lets callers
 * replace, save and reload it. Assigning a new config pushes its changed fields to listeners and
 * then clears them. A received config-changed message restarts the web API server when its
 * settings changed.
 */
using Atom.Mvp;
using Atom.Mvp.Services;
using LapMonitor.IServices;
using LapMonitor.StaticData;
using LapMonitor.ObjectData;

namespace LapMonitor.ModelMetier.Services;

public class ServiceConfig : Service<AppModel>, IServiceConfig {

	public ServiceConfig() {
		// Needed so that OnMvpMsgreceived receives config-changed messages.
		SubscribeMvpMsg(Msg.MSG_CONFIG_CHANGED);
	}

	public AppConfig Config {
		get => Mdl.MngConfig.GetValue();
		set {
			Mdl.MngConfig.SetValue(value);
			// On pousse un warning a ceux qui ecoute
			SendMvpMsg(Msg.MSG_CONFIG_HAS_CHANGED, value.ChangedFields);
			// Cleared only after the message is sent, so the next assignment reports just its own
			// changes.
			value.ClearChangedFields();
		}
	}

	public override void OnMvpMsgreceived(string message, object? args) {
		try {
			if (message == Msg.MSG_CONFIG_CHANGED) {
				if (args is LapMonitorConfigChangedArgs data) {
					if (data.WebApiHasChanged) {
						// On arrete le serveur web, et on le relance
						Mdl.StopWebApiServer();
						// Stopped first, then started again, so the server runs with the new
						// settings.
						Mdl.StartWebApiServer();
					}
				}
				return;
			}
		} catch (Exception ex) {
			// Failures are logged as warnings and not rethrown, here and in SaveConfig and
			// LoadConfig.
			Logger.Warn(Error.MSG_EXCEPTION_IN + ex.Message);
		}
	}

	//#######################################################################
	#region methodes publiques

	//#######################################################################
	public void SaveConfig() {
		try {
			Mdl.MngConfig.Write();
		} catch (Exception ex) {
			Logger.Warn(Error.MSG_EXCEPTION_IN + ex.Message);
		}
	}

	//#######################################################################
	public void LoadConfig() {
		try {
			Mdl.MngConfig.Read();
		} catch (Exception ex) {
			Logger.Warn(Error.MSG_EXCEPTION_IN + ex.Message);
		}
	}
	#endregion

}
