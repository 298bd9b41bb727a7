/*
 * Shows the application's dialogs. It builds their view models with a dialog factory service,
 * hands them to a DialogServiceCore on the WPF dispatcher, and raises DialogShown and DialogClosed
 * around them. Message, error, progress and custom-content requests all funnel through
 * ShowCustomDialog and then read the view model's Result, which holds the user's answer only once
 * the dispatched call has finished. Colour, folder and file prompts use Windows Forms common
 * dialogs instead. Each returns Ok with the chosen value, or Cancel with the value it was given.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Forms;
using System.Windows.Media;
using Maps.Common.Services;
using Maps.Plugins.Interfaces;
using Maps.Plugins.Interfaces.Services;
using Maps.Plugins.Interfaces.Services.DialogFactoryService;
using Maps.Plugins.Interfaces.Services.DialogFactoryService.Dialogs;
using Maps.Plugins.Interfaces.Services.DialogFactoryService.Dialogs.MessageDialog;
using Maps.Plugins.Interfaces.Services.DialogFactoryService.Dialogs.ProgressDialog;
using Maps.Plugins.Interfaces.Services.DialogFactoryService.Dialogs.ProgressDialog.Contents;
using Maps.Plugins.Interfaces.Services.DialogService;
using Maps.Plugins.Interfaces.Services.ViewLookupService;
using Maps.Plugins.Views.Properties;
using Maps.Plugins.Views.Services.DialogFactoryService.Dialogs.SimplePrompt;
using MessageDialog = Maps.Plugins.Interfaces.Services.DialogFactoryService.Dialogs.MessageDialog;
using Application = System.Windows.Application;
using HorizontalAlignment = System.Windows.HorizontalAlignment;
using Color = System.Windows.Media.Color;

namespace Maps.Plugins.Views.Services.DialogService
{
	/// <summary>
	/// Implements IDialogService. The tracking of which view model owns which live window is
	/// delegated to serviceCore.
	/// </summary>
	public class DialogService : IDialogService
	{
		/// <summary>
		/// Resolved from the service locator on every access rather than cached, so each dialog
		/// uses whatever factory is registered at that moment.
		/// </summary>
		private IDialogFactoryService dialogFactory => MapsServices.GetService<IDialogFactoryService>();

		/// <summary>
		///     Threshold after which progress dialogs become visible.
		/// </summary>
		public static TimeSpan WaitDialogDelay => TimeSpan.FromMilliseconds(150);

		/// <summary>
		/// Raised before the window is created or shown, on the calling thread, with the dialog
		/// view model as sender.
		/// </summary>
		public event EventHandler DialogShown;
		/// <summary>
		/// Raised when a shown view model reports Closed, with that view model as sender.
		/// </summary>
		public event EventHandler DialogClosed;

		/// <summary>
		/// Holds this instance's map from view models to their windows, which BringIntoView reads.
		/// </summary>
		private DialogServiceCore serviceCore = new DialogServiceCore();

		public DialogService()
		{
			Log.Trace("DialogService initialized");
		}

		/// <summary>
		/// Closed is subscribed before dispatching, so a dialog that closes while it is being shown
		/// still triggers OnDialogClosed, which then detaches itself.
		/// </summary>
		public void ShowCustomDialog(IWindowViewModelBase dialog)
		{
			Log.Info($"Showing dialog \"{dialog.Title}\": IsModal={dialog.IsModal}, IsSynchronous={dialog.IsSynchronous}");
			
			dialog.Closed += OnDialogClosed;

			OnDialogShown(sender: dialog);

			if (dialog.IsSynchronous)
			{
				// Invoke blocks the caller until DoShowDialog returns. For a modal dialog that is
				// when ShowDialog returns after the window closes, so the caller's following read
				// of Result sees the final answer.
				Application.Current.Dispatcher.Invoke(new Action<IWindowViewModelBase>(serviceCore.DoShowDialog), dialog);
			}
			else
			{
				// BeginInvoke queues the display and returns at once. Callers that read Result
				// right after this get the value it has before the user has answered.
				Application.Current.Dispatcher.BeginInvoke(new Action<IWindowViewModelBase>(serviceCore.DoShowDialog), dialog);
			}
		}

		/// <summary>
		/// Shortcut that uses the OkOnly buttons and the Info icon but keeps the format arguments.
		/// </summary>
		public MessageDialog.Result ShowMessage(string title, string message, params object[] messageArgs)
		{
			return ShowMessage(title, MessageDialog.ButtonPreset.OkOnly, MessageDialog.DialogIcon.Info, message, messageArgs);
		}

		/// <summary>
		/// Passes no format arguments, so the params array arrives empty and an Error icon routes
		/// the message to ShowError unformatted.
		/// </summary>
		public MessageDialog.Result ShowMessage(string title, string message, MessageDialog.ButtonPreset buttons = MessageDialog.ButtonPreset.OkOnly, MessageDialog.DialogIcon dialogIcon = MessageDialog.DialogIcon.Info)
		{
			return ShowMessage(title, buttons, dialogIcon, message);
		}

		public MessageDialog.Result ShowMessage(string title, MessageDialog.ButtonPreset buttons, MessageDialog.DialogIcon dialogIcon, string message, params object[] messageArgs)
		{
			// Error icons are routed to the production error dialog with bug-report generation on
			// and display off. The message arguments are filled in first; without arguments the
			// message stays as it is.
			if (dialogIcon == MessageDialog.DialogIcon.Error)
				return ShowError(title, messageArgs == null || messageArgs.Length == 0 ? message : string.Format(message, messageArgs), null, buttons, true, false);

			Log.Info($"Show Message dialog \"{title}\"");
			// The raw message and its arguments go to the factory; formatting happens there rather
			// than here.
			var viewmodel = dialogFactory.CreateSimpleMessageBoxDialog(title, buttons, dialogIcon, message, messageArgs);
			ShowCustomDialog(viewmodel);
			Log.Info($"Message dialog \"{title}\" closed with result {viewmodel.Result}");

			return viewmodel.Result;
		}

		/// <summary>
		/// Never takes the error route: an image resource name replaces the icon, so no DialogIcon
		/// is checked.
		/// </summary>
		public MessageDialog.Result ShowMessage(string title, string message, MessageDialog.ButtonPreset buttons, string imageresourceName)
		{
			Log.Info($"Show Message dialog \"{title}\"");
			var viewmodel = dialogFactory.CreateCustomImageMessageBoxDialog(title, message, buttons, imageresourceName);
			ShowCustomDialog(viewmodel);
			Log.Info($"Message dialog \"{title}\" closed with result {viewmodel.Result}");
			return viewmodel.Result;
		}

		/// <summary>
		/// Unlike error icons sent through ShowMessage, this passes showBugReport as true, uses the
		/// CloseClipboard buttons and appends the exception text.
		/// </summary>
		public MessageDialog.Result ShowUnexpectedError(string message, Exception exception, bool generateBugReport)
		{
			return ShowError("Error", message, exception, MessageDialog.ButtonPreset.CloseClipboard, generateBugReport, true);
		}

		/// <summary>
		/// Shared by ShowMessage, which reaches it for the Error icon, and by ShowUnexpectedError.
		/// generateBugReport and showBugReport pass straight to the factory's production error
		/// dialog.
		/// </summary>
		private MessageDialog.Result ShowError(
			string title,
			string message,
			Exception exception,
			MessageDialog.ButtonPreset buttons,
			bool generateBugReport,
			bool showBugReport
		)
		{
			// For example, message "Save failed" with an exception whose Message is "Disk full"
			// gives "Save failed: Disk full". A null exception leaves the message unchanged.
			var errorMessage = exception == null ? message : message + ": " + exception.Message;
			Log.Info($"Show error dialog \"{errorMessage}\"");
			var viewmodel = dialogFactory.CreateProductionErrorDialog(title, errorMessage, buttons, generateBugReport, showBugReport);
			ShowCustomDialog(viewmodel);
			// Logs only the caller's message, not the exception text that was added to the dialog.
			Log.Info($"Error dialog \"{message}\" closed");
			return viewmodel.Result;
		}

		/// <summary>
		///     Show a modeless dialog that can be closed by calling the interfaces dispose method.
		///     Uses a delay to avoid displaying quick processes.
		/// </summary>
		public IProgressDialogViewModel<IProgressContentViewModel> ShowWaitingDialog(string message, string title)
		{
			Log.Info($"Show Progress dialog \"{title}\".");
			var viewmodel = dialogFactory.CreateProgressDialog(title, message);
			// With the cancel button hidden, the user cannot dismiss the progress dialog, so the
			// returned view model is the way to end it.
			viewmodel.IsCancelVisible = false;
			ShowCustomDialog(viewmodel);
			return viewmodel;
		}

		/// <summary>
		///     Show a modal dialog that features custom content and dialog button.
		/// </summary>
		/// <param name="title">Bar at the top of the dialog.</param>
		/// <param name="content">Custom content view model that defines content and commands.</param>
		/// <param name="allowClosing">
		///     Possibility to close the dialog by pressing ESC key or clicking the close button in the
		///     top right corner. Use only for InformationNoticeDialogs or similar. Otherwise the dialog will be closed without
		///     further dialog result handling.
		/// </param>
		public MessageDialog.Result ShowCustomContentDialog<TContent>(string title, TContent content, bool allowClosing = true) where TContent : IViewModel
		{
			// content must not be null, because its runtime type is read for the log line.
			Log.Info($"Show custom content dialog \"{title}\" for \"{content.GetType()}\"");
			var viewmodel = dialogFactory.CreateCustomContentDialog(title, content, allowClosing);
			ShowCustomDialog(viewmodel);
			Log.Info($"Custom dialog \"{title}\" closed with result {viewmodel.Result}");
			return viewmodel.Result;
		}

		public MessageDialog.Result ShowCustomContentDialog<TContent>(
			string title,
			TContent content,
			MessageDialog.ButtonPreset buttons,
			HorizontalAlignment buttonsAlignment = HorizontalAlignment.Right,
			bool allowClosing = true
		) where TContent : IViewModel
		{
			Log.Info($"Show custom content dialog \"{title}\" for \"{content.GetType()}\"");
			// The variable is typed so that the button and alignment overload of the factory is
			// used, and its Result is read after showing.
			IMessageBoxDialogViewModel<TContent> viewmodel = dialogFactory.CreateCustomContentDialog(title, content, buttons, buttonsAlignment, allowClosing);
			ShowCustomDialog(viewmodel);
			Log.Info($"Custom dialog \"{title}\" closed with result {viewmodel.Result}");
			return viewmodel.Result;
		}

		/// <summary>
		/// Returns false when serviceCore has no live window for the view model. That happens when
		/// the window has not been created yet (for example, an asynchronous dialog still queued),
		/// or when it has closed and been unregistered.
		/// </summary>
		public bool BringIntoView(IWindowViewModelBase viewModel)
		{
			var window = serviceCore.GetShownWindow(viewModel);
			if (window != null)
			{
				window.BringIntoView();
				return true;
			}

			return false;
		}

		/// <summary>
		///     Simple prompt for filenames.
		/// </summary>
		public StringPromptResults PromptForString(string title, string prompt, string initialValue, bool validateAsFilename = true, double width = 0, double height = 0, bool multiline = false)
		{
			// The prompt view model carries the entered text and its own Result. The dialog's
			// Result is discarded in favour of these two.
			var viewModel = new SimplePromptViewModel
			{
				EnteredText = initialValue,
				PromptText = prompt,
				ValidateAsFilename = validateAsFilename,
				Width = width,
				Height = height,
				Multiline = multiline
			};

			// This uses the overload with allowClosing left true, so Escape or the close button
			// can also end the prompt.
			this.ShowCustomContentDialog(title, viewModel);

			// Trim trailing whitespace entered.
			return new StringPromptResults(viewModel.Result, viewModel.EnteredText.TrimEnd());
		}

		#region Modal Forms Dialogs

		/// <summary>
		/// Converts the WPF colour to a System.Drawing colour and back channel by channel, alpha
		/// included, so a colour the user does not change returns with the same A, R, G and B
		/// values.
		/// </summary>
		public ColorPromptResults PromptForColor(Color originalColor)
		{
			// Settings are fetched on each call, so the custom palette shown is the one currently
			// stored.
			var settingsService = MapsServices.GetService<Rendario.Applications.Perseus.Interfaces.IConfigurationService>();
			var userInterfaceSettings = settingsService.GetSettings<Rendario.Applications.Perseus.Interfaces.IUserInterfaceSettings>();
			var cdlg = new ColorDialog
			{
				AllowFullOpen = true,
				FullOpen = true,
				CustomColors = userInterfaceSettings.CustomColors,
				Color = System.Drawing.Color.FromArgb(originalColor.A, originalColor.R, originalColor.G, originalColor.B)
			};

			// ShowDialog blocks until the user closes the picker. On Cancel, edits to the custom
			// palette are not stored and originalColor is returned as given.
			if (cdlg.ShowDialog() == DialogResult.OK)
			{
				// Stores the possibly edited custom palette back into the user interface settings,
				// so it reappears the next time the picker opens.
				userInterfaceSettings.CustomColors = cdlg.CustomColors;
				return new ColorPromptResults(MessageDialog.Result.Ok, Color.FromArgb(cdlg.Color.A, cdlg.Color.R, cdlg.Color.G, cdlg.Color.B));
			}

			return new ColorPromptResults(MessageDialog.Result.Cancel, originalColor);
		}

		/// <summary>
		/// The description is set only when one is given, so null leaves the dialog's default text
		/// in place. Cancel returns startPath unchanged.
		/// </summary>
		public DirectoryPromptResults PromptForDirectory(string startPath, string description, bool showNewFolderButton, Environment.SpecialFolder rootFolder)
		{
			var dlg = new FolderBrowserDialog
			{
				RootFolder = rootFolder,
				SelectedPath = startPath,
				ShowNewFolderButton = showNewFolderButton
			};

			if (description != null)
			{
				dlg.Description = description;
			}

			if (dlg.ShowDialog() == DialogResult.OK)
			{
				return new DirectoryPromptResults(MessageDialog.Result.Ok, dlg.SelectedPath);
			}

			return new DirectoryPromptResults(MessageDialog.Result.Cancel, startPath);
		}

		/// <summary>
		/// A null filterIndex becomes 1, the first filter, because FileDialog filter indexes start
		/// at 1. Cancel returns defaultFilename with a filter index of -1.
		/// </summary>
		public FilePromptResults PromptForSaveFile(string title, string initialDirectory, string defaultFilename, string filter, string defaultExt, bool addExtension, int? filterIndex)
		{
			var dlg = new SaveFileDialog
			{
				InitialDirectory = initialDirectory,
				RestoreDirectory = true,
				Filter = filter,
				AddExtension = addExtension,
				DefaultExt = defaultExt,
				FileName = defaultFilename,
				FilterIndex = filterIndex ?? 1
			};

			if (title != null)
			{
				dlg.Title = title;
			}

			if (dlg.ShowDialog() == DialogResult.OK)
			{
				return new FilePromptResults(MessageDialog.Result.Ok, dlg.FileName, dlg.FilterIndex);
			}

			return new FilePromptResults(MessageDialog.Result.Cancel, defaultFilename, -1);
		}

		/// <summary>
		/// Same as the save prompt but with single selection and no AddExtension setting. Cancel
		/// again yields defaultFilename and -1.
		/// </summary>
		public FilePromptResults PromptForOpenFile(string title, string initialDirectory, string defaultFilename, string filter, string defaultExt)
		{
			var dlg = new OpenFileDialog
			{
				InitialDirectory = initialDirectory,
				RestoreDirectory = true,
				Filter = filter,
				DefaultExt = defaultExt,
				FileName = defaultFilename,
				Multiselect = false
			};

			if (title != null)
			{
				dlg.Title = title;
			}

			if (dlg.ShowDialog() == DialogResult.OK)
			{
				return new FilePromptResults(MessageDialog.Result.Ok, dlg.FileName, dlg.FilterIndex);
			}

			return new FilePromptResults(MessageDialog.Result.Cancel, defaultFilename, -1);
		}

		/// <summary>
		/// With Multiselect on, FileNames carries every selected path. Cancel returns an empty
		/// array rather than null.
		/// </summary>
		public MultipleFilesPromptResults PromptForOpenMultipleFiles(string title, string initialDirectory, string defaultFilename, string filter, string defaultExt)
		{
			var dlg = new OpenFileDialog
			{
				InitialDirectory = initialDirectory,
				RestoreDirectory = true,
				Filter = filter,
				DefaultExt = defaultExt,
				FileName = defaultFilename,
				Multiselect = true
			};

			if (title != null)
			{
				dlg.Title = title;
			}

			if (dlg.ShowDialog() == DialogResult.OK)
			{
				return new MultipleFilesPromptResults(MessageDialog.Result.Ok, dlg.FileNames);
			}

			return new MultipleFilesPromptResults(MessageDialog.Result.Cancel, new string[0]);
		}

		#endregion

		#region events - open or close dialogs

		/// <summary>
		/// Null arguments are replaced by this service and EventArgs.Empty, so handlers never
		/// receive a null sender or args.
		/// </summary>
		protected virtual void OnDialogShown(object sender = null, EventArgs args = null)
		{
			DialogShown?.Invoke(sender ?? this, args ?? EventArgs.Empty);
		}

		/// <summary>
		/// Detaches the handler after raising, so a view model's Closed event stops notifying this
		/// service once handled. A null sender skips the detach.
		/// </summary>
		protected virtual void OnDialogClosed(object sender = null, EventArgs args = null)
		{
			DialogClosed?.Invoke(sender ?? this, args ?? EventArgs.Empty);

			if (sender != null)
				((IWindowViewModelBase)sender).Closed -= OnDialogClosed;
		}

		#endregion
	}
}
