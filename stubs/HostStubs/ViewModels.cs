// Stand-ins for the host's view model library (Maps.Plugins.ViewModels): the view model base, its
// commands, the EDS element selection view models that the EDS views show, and the bug report
// service class.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Threading.Tasks;
using System.Windows.Input;
using System.Windows.Media;
using Maps.Plugins.Interfaces;
using Maps.Plugins.Interfaces.Services.BugreportService;

namespace Maps.Plugins.ViewModels
{
	public abstract class ViewModelBase : IViewModel, INotifyPropertyChanged, IDisposable
	{
		public event PropertyChangedEventHandler PropertyChanged;

		protected void OnPropertyChanged(string propertyName)
		{
			PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
		}

		void IDisposable.Dispose()
		{
			OnDispose(true);
			GC.SuppressFinalize(this);
		}

		protected virtual void OnDispose(bool disposing)
		{
		}
	}

	/// <summary>A command that runs its action on the calling thread.</summary>
	public class MapsCommand : ICommand
	{
		private readonly Action<object> execute;
		private readonly string name;
		private readonly bool logExecution;

		public MapsCommand(Action<object> execute, string name, bool logExecution)
		{
			this.execute = execute;
			this.name = name;
			this.logExecution = logExecution;
		}

		public event EventHandler CanExecuteChanged
		{
			add { CommandManager.RequerySuggested += value; }
			remove { CommandManager.RequerySuggested -= value; }
		}

		public virtual bool CanExecute(object parameter) => true;

		public virtual void Execute(object parameter)
		{
			if (logExecution)
				Trace.WriteLine("Executing command " + name);
			execute(parameter);
		}
	}

	/// <summary>A command that runs its action on a worker thread, and cannot run again until it ends.</summary>
	public class MapsAsyncCommand : MapsCommand, IMapsAsyncCommand
	{
		private bool isRunning;

		public MapsAsyncCommand(Action<object> execute, string name, bool logExecution) : base(execute, name, logExecution)
		{
		}

		public override bool CanExecute(object parameter) => !isRunning;

		public override void Execute(object parameter)
		{
			isRunning = true;
			Task.Run(() => base.Execute(parameter)).ContinueWith(_ =>
			{
				isRunning = false;
				CommandManager.InvalidateRequerySuggested();
			}, TaskScheduler.FromCurrentSynchronizationContext());
		}
	}
}

namespace Maps.Plugins.ViewModels.MapViewModels
{
	/// <summary>Holds the namespace, which the library imports and uses nothing of.</summary>
	internal static class NamespaceMarker
	{
	}
}

namespace Maps.Plugins.ViewModels.EdsAcquisitionsParameters
{
	using Maps.Plugins.ViewModels;

	/// <summary>The chemical elements chosen for an EDS acquisition.</summary>
	public class EdsElementsSelectionViewModel : ViewModelBase
	{
		public EdsElementsSelectionViewModel()
		{
			ToggleElementCommand = new MapsCommand(symbol => Toggle(SelectedElements, (string)symbol), nameof(ToggleElementCommand), false);
		}

		public List<string> SelectedElements { get; set; } = new List<string>();

		/// <summary>Adds the symbol to SelectedElements, or removes it when it is there.</summary>
		public ICommand ToggleElementCommand { get; }

		internal static void Toggle(List<string> elements, string symbol)
		{
			if (!elements.Remove(symbol))
				elements.Add(symbol);
		}
	}

	/// <summary>The chemical elements chosen for an EDS acquisition, each with an optional colour.</summary>
	public class EdsElementColorSelectionViewModel : ViewModelBase
	{
		public EdsElementColorSelectionViewModel()
		{
			ToggleElementCommand = new MapsCommand(symbol => EdsElementsSelectionViewModel.Toggle(SelectedElements, (string)symbol), nameof(ToggleElementCommand), false);
			ChangeColorCommand = new MapsCommand(pair =>
			{
				var elementColor = (KeyValuePair<string, Color>)pair;
				ElementColors[elementColor.Key] = elementColor.Value;
			}, nameof(ChangeColorCommand), false);
			ResetColorCommand = new MapsCommand(symbol => ElementColors.Remove((string)symbol), nameof(ResetColorCommand), false);
		}

		public List<string> SelectedElements { get; set; } = new List<string>();

		public Dictionary<string, Color> ElementColors { get; set; } = new Dictionary<string, Color>();

		/// <summary>Elements that cannot be chosen.</summary>
		public List<string> DisabledElements { get; set; } = new List<string>();

		/// <summary>Adds the symbol to SelectedElements, or removes it when it is there.</summary>
		public ICommand ToggleElementCommand { get; }

		/// <summary>Takes a KeyValuePair of symbol and colour.</summary>
		public ICommand ChangeColorCommand { get; }

		/// <summary>Takes a symbol and clears its colour.</summary>
		public ICommand ResetColorCommand { get; }
	}
}

namespace Maps.Plugins.Services
{
	public interface IMessageBoxService
	{
	}
}

namespace Maps.Plugins.Services.BugReportService
{
	/// <summary>
	/// Writes bug reports as text files into a folder under the temporary folder. Sending reports
	/// online is off: no report server can be reached from here.
	/// </summary>
	public class BugReportService : IBugReportService
	{
		public string UserBugReportsPath { get; } = Path.Combine(Path.GetTempPath(), "BugReports");

		public bool IsOnlineBugReportEnabled => false;

		public void SendReport(string bugReportPath)
		{
			throw new NotSupportedException("Online bug reports are off.");
		}

		public string GenerateBugReport(string comment, bool includeProject)
		{
			Directory.CreateDirectory(UserBugReportsPath);
			var path = Path.Combine(UserBugReportsPath, $"BugReport_{DateTime.Now:yyyyMMdd_HHmmss_fff}.txt");
			File.WriteAllText(path, $"{DateTime.Now:O}{Environment.NewLine}{comment}{Environment.NewLine}{Environment.StackTrace}");
			return path;
		}
	}
}
