namespace Atom.IO.LapReportFiles
{
	/// <summary>
	/// Lap report of the Wollier format (.csv files). Read by the shared core of FileLapReportBase.
	/// </summary>
	public class FileWollierReport : FileLapReportBase
	{
		public FileWollierReport()
			: base(".csv")
		{
		}
	}
}
