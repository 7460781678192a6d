namespace Atom.IO.LapReportFiles
{
	/// <summary>
	/// Lap report of the Dmg format (.dmg files). Read by the shared core of FileLapReportBase.
	/// </summary>
	public class FileDmgReport : FileLapReportBase
	{
		public FileDmgReport()
			: base(".dmg")
		{
		}
	}
}
