/*
 * Holds string keys naming lap report readers as constants on a subclass of MvpLabelComponent,
 * each value produced by nameof so it equals its identifier.
 */
using Atom.Mvp;

namespace LapMonitor.ObjectData
{
    public class LabelComponant : MvpLabelComponent
    {
        /// <summary>
        /// Renaming any constant here also changes the string it holds, since nameof yields the
        /// identifier itself.
        /// </summary>
        public const string LapReportReaderWtx = nameof(LapReportReaderWtx);

        public const string LapReportReaderAtlas = nameof(LapReportReaderAtlas);

        public const string LapReportReaderSessionResume = nameof(LapReportReaderSessionResume);

        public const string LapReportReaderPiToolbox = nameof(LapReportReaderPiToolbox);

        public const string LapReportReaderMotec = nameof(LapReportReaderMotec);
    }
}
