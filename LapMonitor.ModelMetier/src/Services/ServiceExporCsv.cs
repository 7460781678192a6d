/*
 * Exports session data to a file, reporting the outcome as a success or failure result instead of
 * throwing; the single-argument overload exports the model's main session.
 */
using Atom.Core;
using Atom.Mvp;
using Atom.Mvp.Services;
using LapMonitor.IServices;
using LapMonitor.StaticData;
using LapMonitor.ObjectData;

namespace LapMonitor.ModelMetier.Services;

public sealed class ServiceExporCsv : Service<AppModel>, IServiceExport {

	public ServiceExporCsv() {
	}

	public Result ExportData(string filePath) => ExportSessionData(Mdl.SrvSession.MainSessionData, filePath);

	public Result ExportSessionData(SessionData data, string filePath) {
		try {
			// Checked first so an unwritable path returns a failure result without creating the
			// exporter.
			if (!PathTools.CheckIfFileCanBeWrite(filePath)) {
				string error = Error.MSG_FAIL_TODO_WRITE;
				Logger.Warn(error, filePath);
				return Result.Fail(error);
			}

			FileExportCsv export = new FileExportCsv(filePath, data);
			export.Write();
			return Result.Ok();
		} catch (Exception ex) {
			// Any exception from the path check, construction or writing ends up here, so callers
			// only ever see a failed result carrying the exception message.
			string error = Error.MSG_EXCEPTION_IN + ex.Message;
			Logger.Warn(error);
			return Result.Fail(error);
		}
	}

}
