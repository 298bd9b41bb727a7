/*
 * Extension methods that reach a named public property on an element's DataContext by reflection,
 * either reading it as an ICommand or writing a value, and that log failures instead of throwing.
 */
using Maps.LoggingService;
using System;
using System.Windows;
using System.Windows.Input;

namespace Maps.Plugins.Views
{
	public static class MvvmHelper
	{
		public static ICommand TryGetCommandOfDataContext(this FrameworkElement element, string commandName)
		{
			try
			{
				// A null DataContext, an unknown property name or a value that is not an ICommand
				// all throw here and end in the catch, which logs and returns null.
				return (ICommand)element.DataContext.GetType().GetProperty(commandName).GetValue(element.DataContext, null);
			}
			catch (Exception exc)
			{
				Log.Error(typeof(MvvmHelper), String.Format("A command with the name '{0}' was not found on object '{1}'", commandName, element.DataContext?.GetType()), exc, "TryGetCommandOfDataContext");
				return null;
			}
		}

		public static void TrySetPropertyOfDataContext(this FrameworkElement element, string propertyName, object value)
		{
			try
			{
				// Failures are logged and swallowed, so the caller gets no sign that the write did
				// not happen.
				element.DataContext.GetType().GetProperty(propertyName).SetValue(element.DataContext, value, null);
			}
			catch (Exception exc)
			{
				Log.Error(typeof(MvvmHelper), String.Format("A property with the name '{0}' was not found on object '{1}'", propertyName, element.DataContext?.GetType()), exc, "TrySetPropertyOfDataContext");
			}
		}
	}
}
