using Maps.Plugins.Interfaces;
using Maps.Plugins.Interfaces.Services.DialogFactoryService;
using Maps.Plugins.Interfaces.Services.DialogFactoryService.Dialogs;
using Maps.Plugins.Interfaces.Services.DialogFactoryService.Dialogs.ErrorDialog;
using Maps.Plugins.Interfaces.Services.DialogFactoryService.Dialogs.MessageDialog;
using Maps.Plugins.Interfaces.Services.DialogFactoryService.Dialogs.MessageDialog.Contents;
using Maps.Plugins.Interfaces.Services.DialogFactoryService.Dialogs.ProgressDialog;
using Maps.Plugins.Interfaces.Services.DialogFactoryService.Dialogs.ProgressDialog.Contents;
using Maps.Plugins.Views.Properties;
using Maps.Plugins.Views.Services.DialogFactoryService.Dialogs;
using Maps.Plugins.Views.Services.DialogFactoryService.Dialogs.MessageDialog;
using Maps.Plugins.Views.Services.DialogFactoryService.Dialogs.MessageDialog.Contents;
using Maps.Plugins.Views.Services.DialogFactoryService.Dialogs.ProgressDialog;
using Maps.Plugins.Views.Services.DialogFactoryService.Dialogs.ProgressDialog.Content;
using Maps.Plugins.Views.Services.DialogFactoryService.ExceptionDialog;
using Maps.Plugins.Views.Utilities;
using System;

namespace Maps.Plugins.Views.Services.DialogFactoryService
{
    /// <summary>
    /// Builds the dialog view models only; each method checks the title first, so an empty title
    /// throws before anything is logged or created.
    /// </summary>
    public class DialogFactoryService : IDialogFactoryService
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DialogFactoryService"/> class.
        /// </summary>
        public DialogFactoryService() { Log.Trace("DialogFactoryService initialized"); }

        /// <summary>
        /// Creates the simple MessageBox dialog.
        /// Simple MessageBox can show a message with images.
        /// i.e. Stop, Warning, Error, Information, Question, Critical.
        /// </summary>
        /// <param name="title">The title.</param>
        /// <param name="message">The message displayed below the image.</param>
        /// <param name="buttons">The buttons.</param>
        /// <param name="dialogIcon">The dialog icon.</param>
        /// <exception cref="System.ArgumentException"></exception>
        public IMessageBoxDialogViewModel<ISimpleMessageContentViewModel> CreateSimpleMessageBoxDialog(string title, string message, ButtonPreset buttons, DialogIcon dialogIcon)
        {
            // A null or empty title throws ArgumentException; a null message is passed through
            // unchanged.
            ThrowIfNullOrEmptyTitle(title);

            Log.Trace($"Creating simple MessageBox dialog: \"{title}\"");

            var viewModel = new MessageDialogViewModel<ISimpleMessageContentViewModel>
            {
                Title = title,
                Content = new SimpleMessageContentViewModel
                {
                    Message = message,
                    DialogIcon = dialogIcon
                }
            };

            // The preset is applied after the initializer so the buttons attach to the finished
            // view model with its content already set.
            viewModel.SetButtonPreset(buttons);

            return viewModel;
        }

        /// <summary>
        /// Creates the simple MessageBox dialog with message arguments.
        /// </summary>
        /// <param name="title">The title.</param>
        /// <param name="buttons">The buttons.</param>
        /// <param name="dialogIcon">The dialog icon.</param>
        /// <param name="message">The message displayed below the image.</param>
        /// <param name="messageArgs">Message arguments.</param>
        /// <exception cref="System.ArgumentException"></exception>
        public IMessageBoxDialogViewModel<ISimpleMessageContentViewModel> CreateSimpleMessageBoxDialog(string title, ButtonPreset buttons, DialogIcon dialogIcon, string message, params object[] messageArgs)
        {
            ThrowIfNullOrEmptyTitle(title);

            Log.Trace($"Creating simple MessageBox dialog w/args: \"{title}\"");

            // The message and its arguments are stored separately on the content, so this method
            // never formats the message itself.
            var viewModel = new MessageDialogViewModel<ISimpleMessageContentViewModel>
            {
                Title = title,
                Content = new SimpleMessageContentViewModel
                {
                    Message = message,
                    DialogIcon = dialogIcon,
                    MessageArgs = messageArgs
                }
            };

            viewModel.SetButtonPreset(buttons);

            return viewModel;
        }

        /// <summary>
        /// Creates the custom image MessageBox dialog.
        /// A custom image MessageBox can have custom image located in image resource file.
        /// </summary>
        /// <param name="title">The title.</param>
        /// <param name="message">The message displayed below the image.</param>
        /// <param name="buttons">The buttons.</param>
        /// <param name="imageResourceName">Name of the image resource.</param>
        /// <exception cref="System.ArgumentException"></exception>
        public IMessageBoxDialogViewModel<ICustomImageMessageContentViewModel> CreateCustomImageMessageBoxDialog(string title, string message, ButtonPreset buttons, string imageResourceName)
        {
            ThrowIfNullOrEmptyTitle(title);

            Log.Trace($"Creating custom image MessageBox dialog: \"{title}\"");

            // The image name is stored as given; whether the resource exists is not checked here.
            var viewModel = new MessageDialogViewModel<ICustomImageMessageContentViewModel>
            {
                Title = title,
                Content = new CustomImageMessageContentViewModel
                {
                    ImageResourceName = imageResourceName,
                    Message = message
                }
            };

            viewModel.SetButtonPreset(buttons);

            return viewModel;
        }

        /// <summary>
        /// Creates the progress dialog.
        /// </summary>
        /// <param name="title">The title of the window.</param>
        /// <param name="caption">The caption displayed below the progress bar.</param>
        /// <exception cref="System.ArgumentException"></exception>
        public IProgressDialogViewModel<IProgressContentViewModel> CreateProgressDialog(string title, string caption)
        {
            ThrowIfNullOrEmptyTitle(title);

            Log.Trace($"Creating simple Waiting dialog \"{title}\"");

            // Unlike the message dialogs, a progress dialog gets no button preset.
            var viewModel = new ProgressDialogViewModel<IProgressContentViewModel>
            {
                Title = title,
                Content = new ProgressContentViewModel(new DateTimeHelper())
                {
                    Caption = caption
                }
            };

            return viewModel;
        }

        /// <summary>
        /// Only null and "" are rejected; a title of spaces passes this check.
        /// </summary>
        private static void ThrowIfNullOrEmptyTitle(string title)
        {
            if (string.IsNullOrEmpty(title))
            {
                throw new ArgumentException("Dialog title cannot be null or blank");
            }
        }

        /// <summary>
        /// Creates the custom content dialog.
        /// A dialog has a title, content and a close button.
        /// </summary>
        /// <param name="title">The title of the window.</param>
        /// <param name="content">The dialog content.</param>
        /// <param name="allowClose">if set to <c>true</c> it will allow moving, having and using the 'X' - allow to close button to close the window.
        /// When set to <c>false</c> the dialog will not allow moving, not show the 'X' and not allow closing by using alt+F4.
        /// The dialog will need to run its code and self close to exit.</param>
        /// <exception cref="System.ArgumentException"></exception>
        public ICustomContentDialogViewModel<TContent> CreateCustomContentDialog<TContent>(string title, TContent content, bool allowClose = true)
            where TContent : IViewModel
        {
            ThrowIfNullOrEmptyTitle(title);

            // The content must not be null, because GetType is called on it for the log line
            // before the view model is built.
            Log.Trace($"Creating custom content dialog \"{title}\" for \"{content.GetType()}\"");

            var viewModel = new CustomContentDialogViewModel<TContent>(title, content)
            {
                AllowClosing = allowClose
            };

            return viewModel;
        }

        /// <summary>
        /// Creates the custom content dialog with buttons.
        /// A dialog has a title, content and a button.
        /// </summary>
        /// <param name="title">The title.</param>
        /// <param name="content">The content.</param>
        /// <param name="buttons">The buttons.</param>
        /// <param name="buttonsAlignment">The horizontal alignment of the buttons.</param>
        /// <param name="allowClose">if set to <c>true</c> it will allow moving, having and using the 'X' - allow to close button to close the window.
        /// When set to <c>false</c> the dialog will not allow moving, not show the 'X' and not allow closing by using alt+F4.
        /// The dialog will need to run its code and self close to exit.</param>
        public IMessageBoxDialogViewModel<TContent> CreateCustomContentDialog<TContent>(string title, TContent content, ButtonPreset buttons, System.Windows.HorizontalAlignment buttonsAlignment = System.Windows.HorizontalAlignment.Right, bool allowClose = true)
            where TContent : IViewModel
        {
            ThrowIfNullOrEmptyTitle(title);

            Log.Trace($"Creating custom content dialog \"{title}\" for \"{content.GetType()}\"");

            // This overload builds a message dialog rather than a custom content dialog, so custom
            // content gets the same button preset and alignment handling as a message box.
            var viewModel = new MessageDialogViewModel<TContent>
            {
                Title = title,
                Content = content,
                AllowClosing = allowClose
            };

            viewModel.SetButtonPreset(buttons);
            // The alignment is set after the preset, so the preset never replaces the alignment
            // chosen by the caller.
            viewModel.ButtonsAlignment = buttonsAlignment;

            return viewModel;
        }

        /// <summary>
        /// Creates the developer error dialog.
        /// A developer error dialog has a title, content and a close button.
        /// </summary>
        public IExceptionDialogViewModel CreateDevelopersErrorDialog(string message, Exception exception)
        {
            // Unlike the other factory methods, this one has no title argument and no title check;
            // the title is fixed below.
            Log.Trace("Creating DEVELOPERS unhandled exception dialog");

            var viewModel = new ExceptionDialogViewModel(exception)
            {
                Title = "DEVELOPER Unhandled exception"
            };

            // The message goes on the content that the ExceptionDialogViewModel constructor
            // created, not on the dialog view model itself.
            viewModel.Content.Message = message;
            return viewModel;
        }

        /// <summary>
        /// Creates the production error dialog.
        /// A production error dialog has a title, content and buttons.
        /// </summary>
        /// <param name="title">The title.</param>
        /// <param name="message">The message.</param>
        /// <param name="buttons">The buttons.</param>
        /// <param name="generateBugReport">if set to <c>true</c> a bug report will be generated.</param>
        /// <param name="showBugReport">if set to <c>true</c> an 'Open Folder' button will be added.</param>
        public IMessageBoxDialogViewModel<IErrorDialogViewModel> CreateProductionErrorDialog(string title, string message, ButtonPreset buttons, bool generateBugReport, bool showBugReport)
        {
            // Title is not checked here, so a production error dialog accepts an empty title.
            Log.Trace("Creating production Error dialog for message: " + message);

            var content = new ErrorDialogViewModel(generateBugReport)
            {
                Message = message,
                ShowBugReport = showBugReport
            };
          
            var viewModel = new MessageDialogViewModel<IErrorDialogViewModel>
            {
                Title = title,
                Content = content
            };

            // add a "Open Folder" button if a bug report is generated and we want to show the bug report on the error dialog
            if (generateBugReport & showBugReport)
            {
                // The custom button is added before the preset is applied, so it is already on the
                // dialog when the preset buttons are added.
                viewModel.AddCustomButton("Open Folder", content.OpenBugReportCommand, true, false, true, "Open folder with the generated bug report", "MapsUIMapsUIIdentifiersErrorDialogShowBugReportButton");
            }

            viewModel.SetButtonPreset(buttons);

            return viewModel;
        }
    }
}
