/*
 * Constant texts for the session manager's messages: a channel-data consistency warning in two
 * parts, and a drawing-data error title.
 */
namespace LapMonitor.ModelMetier.DataManager
{
	/// <summary>
	/// Texts of the session manager's messages.
	/// </summary>
	internal static class ResManagerSession
	{
		/// <summary>
		/// This text ends with a quote mark and the next one starts with one, so joining them
		/// around a file name quotes that name.
		/// </summary>
		public const string String_CheckConsitency_Label = "The channel data of the session file '";
		public const string String_CheckConsitency_Label2 = "' is not consistent. The details are in the log.";
		public const string String_DrawingDataError_Titre = "Drawing data error";
	}
}
