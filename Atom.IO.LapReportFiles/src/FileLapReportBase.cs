using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;

namespace Atom.IO.LapReportFiles
{
	/// <summary>
	/// Reading core shared by the lap report formats. A lap report is a text table written during a
	/// session: the column titles on the first line, an optional line of units under it, then one
	/// line per lap. The separator is the one of ';', tab and ',' found most often in the title
	/// line, and values may be quoted. The file may still be growing while it is read, so it is
	/// opened shared and a last line not yet ended by a line break is left for the next read.
	/// </summary>
	public abstract class FileLapReportBase : IFileLapReport
	{
		/// <summary>
		/// Base date of OLE Automation dates: a clock time alone is put on it, so that ToOADate
		/// gives the fraction of the day.
		/// </summary>
		private static readonly DateTime OaBaseDate = new DateTime(1899, 12, 30);

		private static readonly char[] SeparatorCandidates = { ';', '\t', ',' };

		private enum ColumnKind
		{
			Value,
			Lap,
			Run,
			LapInRun,
			LapTime,
			Marker
		}

		protected FileLapReportBase(string defaultExtension)
		{
			DefaultExtension = defaultExtension;
		}

		/// <summary>
		/// Extension of the files this format writes, dot included.
		/// </summary>
		public string DefaultExtension { get; }

		public string FilePath { get; set; }

		public bool SingleLap { get; set; }

		public IEnumerable<string> CustomFilterValues { get; set; }

		public List<string> TrackLapNames { get; } = new List<string> { "Lap", "Lap Number", "AbsoluteLap" };

		public List<string> TrackLapMarkers { get; } = new List<string> { "Comment", "Marker" };

		public List<string> TrackLapInRun { get; } = new List<string> { "LapInRun", "Lap In Run" };

		public List<string> TrackRunNames { get; } = new List<string> { "Run", "Run Number" };

		public List<string> TrackLapTimes { get; } = new List<string> { "LapTime", "Lap Time" };

		public List<string> SuffixList { get; } = new List<string>();

		public string LastReadErrorMsg { get; private set; } = string.Empty;

		public LapReportReadResult Read()
		{
			LastReadErrorMsg = string.Empty;
			SuffixList.Clear();

			string text;
			try
			{
				text = ReadAllText(FilePath);
			}
			catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException || ex is ArgumentException || ex is NotSupportedException)
			{
				LastReadErrorMsg = $"Cannot read the lap report '{FilePath}': {ex.Message}";
				return new LapReportReadResult(null);
			}

			var lines = text.Split('\n').Select(l => l.TrimEnd('\r')).ToList();
			// The last piece is either empty (the text ends with a line break) or a line still
			// being written.
			lines.RemoveAt(lines.Count - 1);
			lines.RemoveAll(string.IsNullOrWhiteSpace);

			var data = new List<object[]>();
			if (lines.Count == 0)
			{
				return new LapReportReadResult(data);
			}

			char separator = GetSeparator(lines[0]);
			var titles = SplitLine(lines[0], separator).Select(t => t.Trim()).ToList();
			int firstLapLine = 1;
			if (lines.Count > 1 && IsUnitLine(SplitLine(lines[1], separator), separator))
			{
				var units = SplitLine(lines[1], separator);
				for (int i = 0; i < titles.Count; i++)
				{
					var unit = i < units.Count ? units[i].Trim() : string.Empty;
					if (unit.Length > 0 && !SuffixList.Contains(unit))
					{
						SuffixList.Add(unit);
					}
					titles[i] = titles[i] + "_" + unit;
				}
				firstLapLine = 2;
			}

			var kinds = titles.Select(t => GetColumnKind(StripSuffix(t))).ToList();
			int runColumn = kinds.IndexOf(ColumnKind.Run);
			int lapInRunColumn = kinds.IndexOf(ColumnKind.LapInRun);
			int markerColumn = kinds.IndexOf(ColumnKind.Marker);
			string suffix = SuffixList.Count > 0 ? "_" : string.Empty;
			if (runColumn < 0 && TrackRunNames.Count > 0)
			{
				titles.Add(TrackRunNames[0] + suffix);
				runColumn = titles.Count - 1;
			}
			if (lapInRunColumn < 0 && TrackLapInRun.Count > 0)
			{
				titles.Add(TrackLapInRun[0] + suffix);
				lapInRunColumn = titles.Count - 1;
			}
			int columnCount = titles.Count;
			data.Add(titles.Cast<object>().ToArray());

			var errors = new List<string>();
			var runStarts = new HashSet<string>((CustomFilterValues ?? Enumerable.Empty<string>()).Select(v => v.Trim()), StringComparer.InvariantCultureIgnoreCase);
			bool deriveRun = runColumn >= kinds.Count;
			bool deriveLapInRun = lapInRunColumn >= kinds.Count;
			int run = 0;
			int lapInRun = 0;
			object previousRun = null;
			for (int lineIndex = firstLapLine; lineIndex < lines.Count; lineIndex++)
			{
				var cells = SplitLine(lines[lineIndex], separator);
				if (cells.Count > kinds.Count)
				{
					errors.Add($"line {lineIndex + 1} has {cells.Count} values for {kinds.Count} columns");
				}
				var row = new object[columnCount];
				for (int i = 0; i < kinds.Count && i < cells.Count; i++)
				{
					row[i] = ConvertCell(cells[i], kinds[i], separator);
				}

				if (deriveRun)
				{
					// A run starts on the first lap and on each lap whose comment is one of the
					// custom filter values (e.g. "Out Lap").
					var comment = markerColumn >= 0 ? row[markerColumn] as string : null;
					if (run == 0 || (comment != null && runStarts.Contains(comment)))
					{
						run++;
						lapInRun = 0;
					}
					row[runColumn] = (double)run;
				}
				else if (runColumn >= 0 && !Equals(row[runColumn], previousRun))
				{
					lapInRun = 0;
				}
				previousRun = runColumn >= 0 ? row[runColumn] : null;
				lapInRun++;
				if (deriveLapInRun)
				{
					row[lapInRunColumn] = (double)lapInRun;
				}
				data.Add(row);
			}

			if (errors.Count > 0)
			{
				LastReadErrorMsg = $"Lap report '{FilePath}': " + string.Join("; ", errors);
			}

			if (SingleLap && data.Count > 2)
			{
				data.RemoveRange(1, data.Count - 2);
			}
			return new LapReportReadResult(data);
		}

		/// <summary>
		/// Chooses the separator found most often in the title line; ',' when none is found.
		/// </summary>
		protected virtual char GetSeparator(string titleLine)
		{
			char best = ',';
			int bestCount = 0;
			foreach (var candidate in SeparatorCandidates)
			{
				int count = SplitLine(titleLine, candidate).Count - 1;
				if (count > bestCount)
				{
					best = candidate;
					bestCount = count;
				}
			}
			return best;
		}

		/// <summary>
		/// Reads the whole file, shared with the program still writing it. Text that is not valid
		/// UTF-8 is read as Latin-1.
		/// </summary>
		private static string ReadAllText(string filePath)
		{
			byte[] bytes;
			using (var stream = new FileStream(filePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite | FileShare.Delete))
			using (var memory = new MemoryStream())
			{
				stream.CopyTo(memory);
				bytes = memory.ToArray();
			}
			string text;
			try
			{
				text = new UTF8Encoding(false, true).GetString(bytes);
			}
			catch (DecoderFallbackException)
			{
				text = Encoding.GetEncoding(28591).GetString(bytes);
			}
			return text.TrimStart('\uFEFF');
		}

		/// <summary>
		/// Splits a line on the separator. A value may be quoted, with "" for a quote inside.
		/// </summary>
		private static List<string> SplitLine(string line, char separator)
		{
			var cells = new List<string>();
			var cell = new StringBuilder();
			bool quoted = false;
			for (int i = 0; i < line.Length; i++)
			{
				char c = line[i];
				if (quoted)
				{
					if (c == '"' && i + 1 < line.Length && line[i + 1] == '"')
					{
						cell.Append('"');
						i++;
					}
					else if (c == '"')
					{
						quoted = false;
					}
					else
					{
						cell.Append(c);
					}
				}
				else if (c == '"')
				{
					quoted = true;
				}
				else if (c == separator)
				{
					cells.Add(cell.ToString());
					cell.Clear();
				}
				else
				{
					cell.Append(c);
				}
			}
			cells.Add(cell.ToString());
			return cells;
		}

		/// <summary>
		/// The line under the titles holds units when it has some text and no number or time: a
		/// lap line always has at least its lap number.
		/// </summary>
		private static bool IsUnitLine(List<string> cells, char separator)
		{
			bool hasText = false;
			foreach (var cell in cells.Select(c => c.Trim()))
			{
				if (cell.Length == 0)
				{
					continue;
				}
				if (TryParseNumber(cell, separator, out _) || TryParseDuration(cell, separator, out _))
				{
					return false;
				}
				hasText = true;
			}
			return hasText;
		}

		/// <summary>
		/// Removes the unit suffix added to a title, so it can be compared with the track names.
		/// </summary>
		private string StripSuffix(string title)
		{
			if (SuffixList.Count == 0)
			{
				return title;
			}
			int index = title.LastIndexOf('_');
			return index > -1 ? title.Remove(index) : title;
		}

		private ColumnKind GetColumnKind(string title)
		{
			if (Contains(TrackLapNames, title))
			{
				return ColumnKind.Lap;
			}
			if (Contains(TrackRunNames, title))
			{
				return ColumnKind.Run;
			}
			if (Contains(TrackLapInRun, title))
			{
				return ColumnKind.LapInRun;
			}
			if (Contains(TrackLapTimes, title))
			{
				return ColumnKind.LapTime;
			}
			if (Contains(TrackLapMarkers, title))
			{
				return ColumnKind.Marker;
			}
			return ColumnKind.Value;
		}

		private static bool Contains(List<string> names, string title)
		{
			return names.Any(n => string.Equals(n?.Trim(), title, StringComparison.InvariantCultureIgnoreCase));
		}

		private static object ConvertCell(string rawCell, ColumnKind kind, char separator)
		{
			var cell = rawCell.Trim();
			if (cell.Length == 0)
			{
				return null;
			}
			double number;
			TimeSpan duration;
			switch (kind)
			{
				case ColumnKind.Marker:
					return cell;
				case ColumnKind.Lap:
				case ColumnKind.Run:
				case ColumnKind.LapInRun:
					if (TryParseNumber(cell, separator, out number))
					{
						return number;
					}
					return cell;
				case ColumnKind.LapTime:
					if (TryParseNumber(cell, separator, out number))
					{
						return number;
					}
					if (TryParseDuration(cell, separator, out duration))
					{
						return duration.TotalSeconds;
					}
					return cell;
				default:
					if (TryParseNumber(cell, separator, out number))
					{
						return number;
					}
					// "m:ss.fff" is a duration, "h:mm:ss" a clock time.
					if (cell.Count(c => c == ':') == 1 && TryParseDuration(cell, separator, out duration))
					{
						return duration.TotalSeconds;
					}
					if (TryParseDuration(cell, separator, out duration))
					{
						return OaBaseDate + duration;
					}
					DateTime dateTime;
					if (cell.Any(char.IsDigit) && DateTime.TryParse(cell, CultureInfo.InvariantCulture, DateTimeStyles.AllowWhiteSpaces, out dateTime))
					{
						return dateTime;
					}
					return cell;
			}
		}

		/// <summary>
		/// Parses a number written with a '.' decimal point, or with a ',' one when ',' is not the
		/// separator.
		/// </summary>
		private static bool TryParseNumber(string cell, char separator, out double number)
		{
			if (double.TryParse(cell, NumberStyles.Float, CultureInfo.InvariantCulture, out number))
			{
				return true;
			}
			return separator != ',' && cell.IndexOf(',') >= 0 && cell.IndexOf('.') < 0
				&& double.TryParse(cell.Replace(',', '.'), NumberStyles.Float, CultureInfo.InvariantCulture, out number);
		}

		/// <summary>
		/// Parses "m:ss.fff" or "h:mm:ss.fff".
		/// </summary>
		private static bool TryParseDuration(string cell, char separator, out TimeSpan duration)
		{
			duration = TimeSpan.Zero;
			var parts = cell.Split(':');
			if (parts.Length < 2 || parts.Length > 3)
			{
				return false;
			}
			double seconds;
			if (!TryParseNumber(parts[parts.Length - 1], separator, out seconds) || seconds < 0 || seconds >= 60)
			{
				return false;
			}
			int minutes;
			if (!int.TryParse(parts[parts.Length - 2], NumberStyles.None, CultureInfo.InvariantCulture, out minutes))
			{
				return false;
			}
			int hours = 0;
			if (parts.Length == 3 && (!int.TryParse(parts[0], NumberStyles.None, CultureInfo.InvariantCulture, out hours) || minutes >= 60))
			{
				return false;
			}
			duration = TimeSpan.FromTicks((long)Math.Round((hours * 3600d + minutes * 60d + seconds) * TimeSpan.TicksPerSecond));
			return true;
		}
	}
}
