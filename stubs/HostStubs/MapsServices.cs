// Stand-in for the host's service registry (Maps.Common.Services) and its logging services: a
// real registry keyed by service type, and loggers that write to System.Diagnostics.Trace.
using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace Maps.Common.Services
{
	public static class MapsServices
	{
		private static readonly Dictionary<Type, object> services = new Dictionary<Type, object>();

		/// <summary>Registers a service under T; a later registration replaces an earlier one.</summary>
		public static void RegisterService<T>(T service)
		{
			lock (services)
			{
				services[typeof(T)] = service;
			}
		}

		/// <summary>Returns the service registered under T, or null.</summary>
		public static T GetService<T>()
		{
			lock (services)
			{
				return services.TryGetValue(typeof(T), out var service) ? (T)service : default(T);
			}
		}
	}
}

namespace Maps.Common.Services.Logging
{
	public enum Originator
	{
		View
	}

	public enum LogTarget
	{
		UI
	}

	public interface ILoggingService
	{
		void LogInfo(string message, Originator originator);
		void LogWarning(string message, Originator originator, Exception exception);
		void LogError(string message, Originator originator, Exception exception);
		void LogTrace(string message, Originator originator, Exception exception);
	}

	public interface IAdapterLoggingService
	{
		void LogInfo(string message, string originator, LogTarget target);
		void LogError(string message, string originator, Exception exception, LogTarget target);
	}

	/// <summary>Writes every entry to System.Diagnostics.Trace.</summary>
	public class TraceLoggingService : ILoggingService, IAdapterLoggingService
	{
		public void LogInfo(string message, Originator originator) => Write("Info", message, originator.ToString(), null);
		public void LogWarning(string message, Originator originator, Exception exception) => Write("Warning", message, originator.ToString(), exception);
		public void LogError(string message, Originator originator, Exception exception) => Write("Error", message, originator.ToString(), exception);
		public void LogTrace(string message, Originator originator, Exception exception) => Write("Trace", message, originator.ToString(), exception);
		public void LogInfo(string message, string originator, LogTarget target) => Write("Info", message, originator, null);
		public void LogError(string message, string originator, Exception exception, LogTarget target) => Write("Error", message, originator, exception);

		private static void Write(string level, string message, string originator, Exception exception)
		{
			Trace.WriteLine($"{level} [{originator}] {message}{(exception == null ? "" : Environment.NewLine + exception)}");
		}
	}
}

namespace Maps.LoggingService
{
	/// <summary>The host's static log, writing to System.Diagnostics.Trace.</summary>
	public static class Log
	{
		public static void Warning(object sender, string message)
		{
			Trace.TraceWarning($"[{sender?.GetType().Name}] {message}");
		}

		public static void Error(Type type, string message, Exception exception, string method)
		{
			Trace.TraceError($"[{type?.Name}.{method}] {message}{(exception == null ? "" : Environment.NewLine + exception)}");
		}
	}
}
