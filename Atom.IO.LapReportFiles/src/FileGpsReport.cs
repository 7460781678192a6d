namespace Atom.IO.LapReportFiles
{
	/// <summary>
	/// Lap report of the Gps format (.csv files). Read by the shared core of FileLapReportBase.
	/// </summary>
	public class FileGpsReport : FileLapReportBase
	{
		public FileGpsReport()
			: base(".csv")
		{
		}
	}
}
