namespace Atom.Mvp.Services
{
    /// <summary>
    /// Log-message prefixes of the services.
    /// </summary>
    public static class Error
    {
        public const string MSG_EXCEPTION_IN = "Exception in ";

        public const string MSG_FAIL_TODO_WRITE = "Failed to write ";
    }
}
