using System.Collections.Generic;

namespace Atom.IO.LapReportFiles
{
	/// <summary>
	/// Rows read from a lap report. Row 0 holds the column titles (strings); each following row
	/// holds one lap, one typed cell per column: double for lap, run and lap-in-run numbers (the
	/// session keeps its channel values as doubles), double seconds for lap times, string for comments and text, double for numbers, DateTime for
	/// clock times (a time alone is put on the OLE Automation base date, so ToOADate gives the
	/// fraction of the day), null for empty cells.
	/// </summary>
	public sealed class LapReportReadResult
	{
		public LapReportReadResult(List<object[]> data)
		{
			Data = data;
		}

		/// <summary>
		/// Null when the file could not be read.
		/// </summary>
		public List<object[]> Data { get; }
	}
}
