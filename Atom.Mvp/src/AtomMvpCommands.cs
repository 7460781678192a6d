/*
 * Names of application-wide MVP messages. Each constant's value equals its own name; for example,
 * ProjectClosed is the string "ProjectClosed".
 */
namespace Atom.Mvp
{
    /// <summary>
    /// Names of application-wide MVP messages.
    /// </summary>
    public static class AtomMvpCommands
    {
        public const string ProjectClosed = nameof(ProjectClosed);

        public const string AppConfigChanged = nameof(AppConfigChanged);

        public const string ShareRootOrProjectNameHasChanged = nameof(ShareRootOrProjectNameHasChanged);

        public const string ApplicationReadyForPluggins = nameof(ApplicationReadyForPluggins);
    }
}
