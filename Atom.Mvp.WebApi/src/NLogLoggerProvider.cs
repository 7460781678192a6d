/*
 * Plugs NLog into the Microsoft.Extensions.Logging pipeline. Each category gets an NLog logger of
 * the same name, levels are translated by their ordinal numbers, and scopes are not carried over.
 */
#region using directives

using Microsoft.Extensions.Logging;

#endregion

namespace Atom.Diagnostics
{
    /// <summary>
    /// Sends the ASP.NET Core logs of the web api host to NLog, so they land in the program's log.
    /// </summary>
    public sealed class NLogLoggerProvider : ILoggerProvider
    {
        #region Public methods

        public ILogger CreateLogger(string categoryName)
        {
            // The category name, usually a type's full name, becomes the NLog logger name, so NLog
            // rules can filter by it.
            return new NLogLogger(NLog.LogManager.GetLogger(categoryName));
        }

        /// <summary>
        /// The provider holds nothing that needs releasing.
        /// </summary>
        public void Dispose()
        {
        }

        #endregion

        #region Nested types

        private sealed class NLogLogger : ILogger
        {
            private readonly NLog.Logger logger;

            public NLogLogger(NLog.Logger logger)
            {
                this.logger = logger;
            }

            public System.IDisposable BeginScope<TState>(TState state) where TState : notnull
            {
                // Scopes are not supported, so null is returned for every state.
                return null;
            }

            public bool IsEnabled(LogLevel logLevel)
            {
                // The two enums line up by ordinal, Trace 0 up to Critical/Fatal 5; for example
                // Warning (3) becomes NLog Warn (3). None (6) is rejected before the mapping.
                return logLevel != LogLevel.None && logger.IsEnabled(NLog.LogLevel.FromOrdinal((int)logLevel));
            }

            public void Log<TState>(LogLevel logLevel, EventId eventId, TState state, System.Exception exception, System.Func<TState, System.Exception, string> formatter)
            {
                if (IsEnabled(logLevel))
                {
                    // The formatter turns the state and exception into the message text, and the
                    // exception is also passed on so NLog can render it.
                    logger.Log(NLog.LogLevel.FromOrdinal((int)logLevel), exception, formatter(state, exception));
                }
            }
        }

        #endregion
    }
}
