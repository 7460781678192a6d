using Atom.Core.Attributes;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json;

namespace LapMonitor.WebApi.Model
{
	/// <summary>
	/// Serialized by member name in JSON, so renaming a member changes the accepted and produced
	/// text.
	/// </summary>
	[JsonConverter(typeof(StringEnumConverter))]
	public enum TelemetryFileFormat
	{
		/// <summary>
		/// Each member maps to the shared data layer format named in its attribute.
		/// </summary>
		[ConvertToEnumAttribute(StaticData.TelemetryFileFormat.Wintax)]
		Wintax = 0,
		[ConvertToEnumAttribute(StaticData.TelemetryFileFormat.Atlas)]
		Atlas = 1,
		[ConvertToEnumAttribute(StaticData.TelemetryFileFormat.SummarySession)]
		SummarySession = 2,
	}
}
