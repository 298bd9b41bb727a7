using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Data;
using Rendario.Applications.Perseus.Interfaces;
using Maps.Common.Services;
using Maps.Plugins.Interfaces.Services;
using Maps.Plugins.Interfaces.Services.DialogFactoryService.Dialogs;
using Maps.Plugins.Interfaces.Services.DialogFactoryService.Dialogs.MessageDialog;
using Maps.Plugins.Interfaces.Services.DialogFactoryService.Dialogs.MessageDialog.Contents;
using Maps.Plugins.Interfaces.Services.ViewLookupService;
using Maps.Plugins.Views.Properties;
using Maps.Plugins.Views.Utilities;

namespace Maps.Plugins.Views.Services.DialogService
{
	/// <summary>
	/// Creates, registers and shows dialog windows on the UI thread. It maps each view model to a
	/// weak reference of its window, so a closed window is not kept alive by the map.
	/// </summary>
	internal class DialogServiceCore
	{
		private IViewLookupService viewLookupService => MapsServices.GetService<IViewLookupService>();
		private IViewerSuspendService viewerSuspendService => MapsServices.GetService<IViewerSuspendService>();
		private IProjectAutoSaveService projectAutoSaveService => MapsServices.GetService<IProjectAutoSaveService>();

		private Dictionary<IWindowViewModelBase, WeakReference> shownWindows = new Dictionary<IWindowViewModelBase, WeakReference>();

		public void RegisterWindow(IWindowViewModelBase viewModel, Window window)
		{
			lock (shownWindows)
			{
				// Add throws if the view model is already registered. DoShowDialog only registers
				// when no live window was found.
				window.Closed += Window_Closed;
				shownWindows.Add(viewModel, new WeakReference(window));
			}
		}

		public void UnregisterWindow(Window window)
		{
			// This lookup runs before the lock is taken, so the found entry may already be gone
			// when Remove runs.
			var keyValuePair = shownWindows.FirstOrDefault(kvp => kvp.Value.Target == window);
			lock (shownWindows)
			{
				window.Closed -= Window_Closed;
				// always remove anyway if it's there
				if (keyValuePair.Key == null || !shownWindows.Remove(keyValuePair.Key))
				{
					// log only if it was not there
					Log.Warning($"Tyring to unregister window that is not registered: {window.Title}");
				}
			}
		}

		public Window GetShownWindow(IWindowViewModelBase viewModel)
		{
			lock (shownWindows)
			{
				if (shownWindows.TryGetValue(viewModel, out var shownWindow))
				{
					return shownWindow.Target as Window;
				}

				// A missing entry returns null and logs a warning. A collected window also yields
				// null, through Target.
				Log.Warning("Not able to retrieve window for viewModel: " + viewModel.Title);
				return null;
			}
		}

		public void DoShowDialog(IWindowViewModelBase windowViewModel)
		{
			// prevent showing already closing dialog
			if (windowViewModel.IsClosing || windowViewModel.IsClosed)
			{
				Log.Trace($"Dialog \"{windowViewModel.Title}\" showing cancelled as it is already requesting to be closed.");
				return;
			}

			WeakReference wr;
			lock (shownWindows)
			{
				shownWindows.TryGetValue(windowViewModel, out wr);
			}

			Window window = wr?.Target as Window;
			// This view might not have already been opened or it is dead
			if (window == null)
			{
				// Create the view to re-use WeakReference and enable the syncing - do not save reference so it will disappear with the window
				window = viewLookupService.GetDialogView(windowViewModel);

				// Only simple message dialogs get a per-icon automation id. An icon value missing
				// from the switch throws.
				if (windowViewModel is IMessageBoxDialogViewModel<ISimpleMessageContentViewModel> simpleMessageWindow &&
				    simpleMessageWindow.Content != null)
				{
					switch (simpleMessageWindow.Content.DialogIcon)
					{
						case DialogIcon.InfoCustomImage:
							window.SetValue(AutomationProperties.AutomationIdProperty,
								"MapsUIMapsUIIdentifiersCustomSimpleDialogWindow");
							break;
						case DialogIcon.Error:
							window.SetValue(AutomationProperties.AutomationIdProperty,
								"MapsUIMapsUIIdentifiersErrorSimpleDialogWindow");
							break;
						case DialogIcon.None:
							window.SetValue(AutomationProperties.AutomationIdProperty,
								"MapsUIMapsUIIdentifiersNoneSimpleDialogWindow");
							break;
						case DialogIcon.Warning:
							window.SetValue(AutomationProperties.AutomationIdProperty,
								"MapsUIMapsUIIdentifiersWarningSimpleDialogWindow");
							break;
						case DialogIcon.Question:
							window.SetValue(AutomationProperties.AutomationIdProperty,
								"MapsUIMapsUIIdentifiersQuestionSimpleDialogWindow");
							break;
						case DialogIcon.Info:
							window.SetValue(AutomationProperties.AutomationIdProperty,
								"MapsUIMapsUIIdentifiersInfoSimpleDialogWindow");
							break;
						default:
							throw new ArgumentOutOfRangeException();
					}
				}

				// set dataContext
				window.DataContext = windowViewModel;

				// Fires only for bindings marked NotifyOnSourceUpdated. It is used for UI input
				// logging.
				window.SourceUpdated += Window_SourceUpdated;
				// Set long term reference if the window should stay
				SetOwnerWithHack(window);

				// Registering last means a failure in the steps above leaves nothing in the map.
				RegisterWindow(windowViewModel, window);
			}

			if (windowViewModel.IsModal)
			{
				// suspend rendering while modal dialog is shown
				using (viewerSuspendService?.SuspendDrawing(windowViewModel.Title))
				// suspend project auto save while modal dialog is shown
				using (projectAutoSaveService?.SuspendProjectAutoSave("showing modal dialog: " + windowViewModel.Title))
				{
					try
					{
						// When a modal window is now closed by a registered viewmodel call the dialog might be disposed.
						// This results in a InvalidOperationException trying to set the window to a closed state. -> do nothing instead.
						// Afterwards the BeginInvoke does show the still alive dialog modally.
						if (!windowViewModel.IsClosing && !windowViewModel.IsClosed)
						{
							// Blocks in a nested message loop until the window closes.
							window.ShowDialog();
						}
					}
					catch (InvalidOperationException)
					{
						// do nothing, dialog is closed
					}
					catch (TargetInvocationException ex)
					{
						// ShowDialog might result in a Win32Exception wrapped in TargetInvocationException
						if (ex.InnerException is Win32Exception) { }
						else throw;
					}
				}
			}
			else
			{
				try
				{
					// When a modal window is now closed by a registered viewmodel call the dialog might be disposed.
					// This results in a InvalidOperationException trying to set the window to a closed state. -> do nothing instead.
					// Afterwards the BeginInvoke does show the still alive dialog modally.
					if (!windowViewModel.IsClosing && !windowViewModel.IsClosed)
					{
						window.Show();
						// Activate brings an existing modeless window forward when the same view
						// model is shown again.
						window.Activate();
					}
				}
				catch (InvalidOperationException)
				{
					// do nothing, dialog is closed
				}
				catch (TargetInvocationException ex)
				{
					// Show might result in a Win32Exception wrapped in TargetInvocationException
					if (ex.InnerException is Win32Exception) { }
					else throw;
				}
			}
		}

		private void Window_Closed(object sender, EventArgs e)
		{
			// If the sender is not a Window, null is passed and UnregisterWindow will throw on it.
			UnregisterWindow(sender as Window);
		}

		/// <summary>
		///    Logs a GUI interaction for debugging purposes.
		/// </summary>
		private void Window_SourceUpdated(object sender, DataTransferEventArgs e)
		{
			if (sender is Window sendingWindow)
				UiLog.HandleUserInput(e, sendingWindow.Title);
		}

		/// <summary>
		///     While the main window is not shown yet, dialogs cannot be owned by it and are shown topmost in the taskbar instead.
		/// </summary>
		private static void SetOwnerWithHack(Window dialogWindow)
		{
			var mainWindow = Application.Current.MainWindow;
			// No presentation source means the main window has not been shown yet. Setting Owner
			// to it would throw, so the dialog stands alone, topmost and in the taskbar.
			if (PresentationSource.FromVisual(mainWindow) == null)
			{
				dialogWindow.Topmost = true;
				dialogWindow.ShowInTaskbar = true;
			}
			else
			{
				dialogWindow.Owner = mainWindow;
			}
		}
	}
}
