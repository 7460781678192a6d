namespace Atom.IO.LapReportFiles
{
	/// <summary>
	/// Lap report of the Icci format (.csv files). Read by the shared core of FileLapReportBase.
	/// </summary>
	public class FileIcciReport : FileLapReportBase
	{
		public FileIcciReport()
			: base(".csv")
		{
		}
	}
}
