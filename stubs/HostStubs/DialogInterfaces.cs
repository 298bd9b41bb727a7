// Stand-ins for the host's dialog interfaces (Maps.Plugins.Interfaces.Services.DialogService,
// .DialogFactoryService and their Dialogs namespaces), which the library's DialogService,
// DialogFactoryService and dialog view models implement.
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using Maps.Plugins.Interfaces.Services.DialogFactoryService.Dialogs;
using Maps.Plugins.Interfaces.Services.DialogFactoryService.Dialogs.ErrorDialog;
using Maps.Plugins.Interfaces.Services.DialogFactoryService.Dialogs.MessageDialog;
using Maps.Plugins.Interfaces.Services.DialogFactoryService.Dialogs.MessageDialog.Contents;
using Maps.Plugins.Interfaces.Services.DialogFactoryService.Dialogs.ProgressDialog;
using Maps.Plugins.Interfaces.Services.DialogFactoryService.Dialogs.ProgressDialog.Contents;

namespace Maps.Plugins.Interfaces.Services.DialogFactoryService.Dialogs
{
	public interface IWindowViewModelBase
	{
		string Title { get; }
		bool IsModal { get; }
		bool IsSynchronous { get; }
		bool AllowClosing { get; }
		bool IsClosing { get; }
		bool IsClosed { get; }
		ICommand CloseCommand { get; }
		event EventHandler Closing;
		event EventHandler Closed;
		event EventHandler HideRequested;
		void SetClosed();
	}

	public interface IDialogViewModel : IWindowViewModelBase
	{
		Result Result { get; }
	}

	public interface IButtonViewModel
	{
		bool IsDefault { get; }
		void StartTimer(TimeSpan countDown);
	}

	public interface IFullscreenWindowViewModel : IWindowViewModelBase
	{
	}

	public interface IExceptionDialogViewModel : IWindowViewModelBase
	{
	}

	public interface ICustomContentDialogViewModel<TContent> : IDialogViewModel
	{
	}
}

namespace Maps.Plugins.Interfaces.Services.DialogFactoryService.Dialogs.MessageDialog
{
	public enum Result
	{
		None,
		Ok,
		Cancel,
		Yes,
		No
	}

	public enum ButtonPreset
	{
		Empty,
		CancelOnly,
		OkOnly,
		OkCancel,
		YesNo,
		YesNoCancel,
		Close,
		CloseClipboard
	}

	public enum DialogIcon
	{
		None,
		Info,
		InfoCustomImage,
		Question,
		Warning,
		Error
	}

	public interface IMessageBoxDialogViewModel<TContent> : IDialogViewModel
	{
		TContent Content { get; }
	}

	public interface IMessageDialogWaitTime
	{
	}
}

namespace Maps.Plugins.Interfaces.Services.DialogFactoryService.Dialogs.MessageDialog.Contents
{
	public interface ISimpleMessageContentViewModel : IViewModel
	{
		DialogIcon DialogIcon { get; }
	}

	public interface ICustomImageMessageContentViewModel : IViewModel
	{
	}
}

namespace Maps.Plugins.Interfaces.Services.DialogFactoryService.Dialogs.ErrorDialog
{
	public interface IErrorDialogViewModel : IViewModel
	{
	}
}

namespace Maps.Plugins.Interfaces.Services.DialogFactoryService.Dialogs.ProgressDialog
{
	/// <summary>A progress or waiting dialog; disposing it closes it.</summary>
	public interface IProgressDialogViewModel<TContent> : IDialogViewModel, IDisposable
	{
		bool IsCancelVisible { get; set; }
	}
}

namespace Maps.Plugins.Interfaces.Services.DialogFactoryService.Dialogs.ProgressDialog.Contents
{
	public interface IProgressContentViewModel : IViewModel
	{
	}
}

namespace Maps.Plugins.Interfaces.Services.DialogFactoryService
{
	public interface IDialogFactoryService
	{
		IMessageBoxDialogViewModel<ISimpleMessageContentViewModel> CreateSimpleMessageBoxDialog(string title, string message, ButtonPreset buttons, DialogIcon dialogIcon);
		IMessageBoxDialogViewModel<ISimpleMessageContentViewModel> CreateSimpleMessageBoxDialog(string title, ButtonPreset buttons, DialogIcon dialogIcon, string message, params object[] messageArgs);
		IMessageBoxDialogViewModel<ICustomImageMessageContentViewModel> CreateCustomImageMessageBoxDialog(string title, string message, ButtonPreset buttons, string imageResourceName);
		IProgressDialogViewModel<IProgressContentViewModel> CreateProgressDialog(string title, string caption);
		ICustomContentDialogViewModel<TContent> CreateCustomContentDialog<TContent>(string title, TContent content, bool allowClose = true) where TContent : IViewModel;
		IMessageBoxDialogViewModel<TContent> CreateCustomContentDialog<TContent>(string title, TContent content, ButtonPreset buttons, HorizontalAlignment buttonsAlignment = HorizontalAlignment.Right, bool allowClose = true) where TContent : IViewModel;
		IExceptionDialogViewModel CreateDevelopersErrorDialog(string message, Exception exception);
		IMessageBoxDialogViewModel<IErrorDialogViewModel> CreateProductionErrorDialog(string title, string message, ButtonPreset buttons, bool generateBugReport, bool showBugReport);
	}
}

namespace Maps.Plugins.Interfaces.Services.DialogService
{
	/// <summary>The outcome of a prompt: how it was closed, and what was entered.</summary>
	public class PromptResults<T>
	{
		public PromptResults(Result result, T value)
		{
			Result = result;
			Value = value;
		}

		public Result Result { get; }

		public T Value { get; }
	}

	public class StringPromptResults : PromptResults<string>
	{
		public StringPromptResults(Result result, string value) : base(result, value) { }
	}

	public class ColorPromptResults : PromptResults<Color>
	{
		public ColorPromptResults(Result result, Color value) : base(result, value) { }
	}

	public class DirectoryPromptResults : PromptResults<string>
	{
		public DirectoryPromptResults(Result result, string value) : base(result, value) { }
	}

	public class FilePromptResults : PromptResults<string>
	{
		public FilePromptResults(Result result, string value, int filterIndex) : base(result, value)
		{
			FilterIndex = filterIndex;
		}

		public int FilterIndex { get; }
	}

	public class MultipleFilesPromptResults : PromptResults<string[]>
	{
		public MultipleFilesPromptResults(Result result, string[] value) : base(result, value) { }
	}

	public interface IDialogService
	{
		event EventHandler DialogShown;
		event EventHandler DialogClosed;
		void ShowCustomDialog(IWindowViewModelBase dialog);
		Result ShowMessage(string title, string message, params object[] messageArgs);
		Result ShowMessage(string title, string message, ButtonPreset buttons = ButtonPreset.OkOnly, DialogIcon dialogIcon = DialogIcon.Info);
		Result ShowMessage(string title, ButtonPreset buttons, DialogIcon dialogIcon, string message, params object[] messageArgs);
		Result ShowMessage(string title, string message, ButtonPreset buttons, string imageresourceName);
		Result ShowUnexpectedError(string message, Exception exception, bool generateBugReport);
		IProgressDialogViewModel<IProgressContentViewModel> ShowWaitingDialog(string message, string title);
		Result ShowCustomContentDialog<TContent>(string title, TContent content, bool allowClosing = true) where TContent : IViewModel;
		Result ShowCustomContentDialog<TContent>(string title, TContent content, ButtonPreset buttons, HorizontalAlignment buttonsAlignment = HorizontalAlignment.Right, bool allowClosing = true) where TContent : IViewModel;
		bool BringIntoView(IWindowViewModelBase viewModel);
		StringPromptResults PromptForString(string title, string prompt, string initialValue, bool validateAsFilename = true, double width = 0, double height = 0, bool multiline = false);
		ColorPromptResults PromptForColor(Color originalColor);
		DirectoryPromptResults PromptForDirectory(string startPath, string description, bool showNewFolderButton, Environment.SpecialFolder rootFolder);
		FilePromptResults PromptForSaveFile(string title, string initialDirectory, string defaultFilename, string filter, string defaultExt, bool addExtension, int? filterIndex);
		FilePromptResults PromptForOpenFile(string title, string initialDirectory, string defaultFilename, string filter, string defaultExt);
		MultipleFilesPromptResults PromptForOpenMultipleFiles(string title, string initialDirectory, string defaultFilename, string filter, string defaultExt);
	}
}
