/*
 * Static logging helpers for the view layer: each call resolves the logging service again and
 * forwards the message tagged with Originator.View.
 */
namespace Maps.Plugins.Views.Properties
{
    using System;

    using Maps.Common.Services;
    using Maps.Common.Services.Logging;

    internal static class Log
    {
        /// <summary>
        /// Resolved on every access rather than cached, so each log call needs the logging service
        /// to be registered with MapsServices at that moment.
        /// </summary>
        private static ILoggingService loggingService
        {
            get
            {
                return MapsServices.GetService<ILoggingService>();
            }
        }

        public static void Info(string logMessage)
        {
            loggingService.LogInfo(logMessage, Originator.View);
        }

        public static void Warning(string logMessage)
        {
            loggingService.LogWarning(logMessage, Originator.View, null);
        }

        /// <summary>
        /// The exception is optional; Warning and Trace always pass null for it.
        /// </summary>
        public static void Error(string logMessage, Exception exception = null)
        {
            loggingService.LogError(logMessage, Originator.View, exception);
        }

        internal static void Trace(string logMessage)
        {
            loggingService.LogTrace(logMessage, Originator.View, null);
        }
    }
}
