namespace Atom.IO.LapReportFiles
{
	/// <summary>
	/// Lap report of the WithDotFacilities format (.csv files). Read by the shared core of FileLapReportBase.
	/// </summary>
	public class FileWithDotFacilitiesReport : FileLapReportBase
	{
		public FileWithDotFacilitiesReport()
			: base(".csv")
		{
		}
	}
}
