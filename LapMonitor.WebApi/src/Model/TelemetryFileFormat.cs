/*
 * Enumerates telemetry file formats, giving each a fixed number, linking it to a
 * StaticData.TelemetryFileFormat entry via ConvertToEnumAttribute, and serializing it to JSON by
 * name.
 */
using Atom.Core.Attributes;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json;

namespace LapMonitor.WebApi.Model
{
	/// <summary>
	/// Newtonsoft writes and reads these by member name, so Atlas appears in JSON as "Atlas" rather
	/// than 1; renaming a member changes the JSON text.
	/// </summary>
	[JsonConverter(typeof(StringEnumConverter))]
	public enum TelemetryFileFormat
	{
		/// <summary>
		/// Explicit numbers keep each value stable even if members are reordered.
		/// </summary>
		[ConvertToEnumAttribute(StaticData.TelemetryFileFormat.Wintax)]
		Wintax = 0,
		[ConvertToEnumAttribute(StaticData.TelemetryFileFormat.Atlas)]
		Atlas = 1,
		[ConvertToEnumAttribute(StaticData.TelemetryFileFormat.SummarySession)]
		SummarySession = 2,
		[ConvertToEnumAttribute(StaticData.TelemetryFileFormat.Motec)]
		Motec = 3,
		[ConvertToEnumAttribute(StaticData.TelemetryFileFormat.PiToolbox)]
		PiToolbox = 4,
		[ConvertToEnumAttribute(StaticData.TelemetryFileFormat.Csv)]
		Csv = 5,
		[ConvertToEnumAttribute(StaticData.TelemetryFileFormat.Dmg)]
		Dmg = 6,
		[ConvertToEnumAttribute(StaticData.TelemetryFileFormat.Gps)]
		Gps = 7,
		[ConvertToEnumAttribute(StaticData.TelemetryFileFormat.Icci)]
		Icci = 8,
		[ConvertToEnumAttribute(StaticData.TelemetryFileFormat.WithDotFacilities)]
		WithDotFacilities = 9,
		[ConvertToEnumAttribute(StaticData.TelemetryFileFormat.Wollier)]
		Wollier = 10,
		[ConvertToEnumAttribute(StaticData.TelemetryFileFormat.SpaceCowboy)]
		SpaceCowboy = 11,
	}
}
