using System.Collections.Generic;

namespace Atom.IO.LapReportFiles
{
	/// <summary>
	/// Reader of a lap report file: a text table written during a track session, with the column
	/// titles on its first line and one line per lap.
	/// </summary>
	public interface IFileLapReport
	{
		/// <summary>
		/// Path of the lap report file to read.
		/// </summary>
		string FilePath { get; set; }

		/// <summary>
		/// When true, Read returns the title row and the last lap only.
		/// </summary>
		bool SingleLap { get; set; }

		/// <summary>
		/// Comments that start a new run. They are used to number the runs and the laps in
		/// their run when the file has no run or lap-in-run column.
		/// </summary>
		IEnumerable<string> CustomFilterValues { get; set; }

		/// <summary>
		/// Column names of the absolute lap number, first found is used.
		/// </summary>
		List<string> TrackLapNames { get; }

		/// <summary>
		/// Column names of the lap comment (marker), first found is used.
		/// </summary>
		List<string> TrackLapMarkers { get; }

		/// <summary>
		/// Column names of the lap number in its run, first found is used.
		/// </summary>
		List<string> TrackLapInRun { get; }

		/// <summary>
		/// Column names of the run number, first found is used.
		/// </summary>
		List<string> TrackRunNames { get; }

		/// <summary>
		/// Column names of the lap time, first found is used.
		/// </summary>
		List<string> TrackLapTimes { get; }

		/// <summary>
		/// Units read from the line under the titles. When it is not empty, every column title of
		/// the last Read ends with '_' and its unit (possibly empty).
		/// </summary>
		List<string> SuffixList { get; }

		/// <summary>
		/// Why the last Read failed or skipped lines; empty when it went well.
		/// </summary>
		string LastReadErrorMsg { get; }

		/// <summary>
		/// Reads the file. Row 0 of the result holds the column titles, each other row one lap.
		/// </summary>
		LapReportReadResult Read();
	}
}
