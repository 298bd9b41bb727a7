/*
 * View model for an error dialog that shows a message and can open the local bug report folder.
 * When it is constructed with generateBugReport, a background task generates a report and then
 * sends it if online reporting is enabled. Services are resolved from MapsServices on each access.
 * Failures are logged. Failures to create a report or to open the folder are also shown through
 * the dialog service.
 */
namespace Maps.Plugins.Views.Services.DialogFactoryService.Dialogs.MessageDialog
{
    using System;
    using System.Diagnostics;
    using System.IO;
    using System.Threading.Tasks;

    using Maps.Common.Services;
    using Maps.Plugins.Interfaces;
    using Maps.Plugins.Interfaces.Services.BugreportService;
    using Maps.Plugins.Interfaces.Services.DialogFactoryService.Dialogs.ErrorDialog;
    using Maps.Plugins.Interfaces.Services.DialogService;
    using Maps.Plugins.Interfaces.Services.ViewLookupService;
    using Maps.Plugins.ViewModels;
    using Maps.Plugins.Views.Properties;

    public class ErrorDialogViewModel : DialogViewModel, IErrorDialogViewModel
    {
        /// <summary>
        /// Runs once, before the type is first used, registering ErrorDialog as the view for this
        /// view model.
        /// </summary>
        static ErrorDialogViewModel()
        {
            MapsServices.GetService<IViewLookupService>().RegisterView<ErrorDialogViewModel>(() => new ErrorDialog());
        }

        private string message;

        private object[] messageArgs;

        private bool showBugReport;

        /// <summary>
        /// Both services are looked up on every access, so they must be registered whenever these
        /// properties are read.
        /// </summary>
        private IDialogService DialogService => MapsServices.GetService<IDialogService>();
        private IBugReportService BugReportService => MapsServices.GetService<IBugReportService>();

        public ErrorDialogViewModel(bool generateBugReport)
        {
            OpenBugReportCommand = new MapsAsyncCommand(_ => this.OpenBugReport(), nameof(this.OpenBugReportCommand), true);

            if (generateBugReport)
            {
                // The task is not awaited, so the constructor returns at once. CreateReport
                // returns a path, or null after a failure, and SendReport then skips sending. Both
                // methods catch their own exceptions, so the task does not end faulted from them.
                Task.Run(() => this.SendReport(this.CreateReport()));
            }
        }

        private void OpenBugReport()
        {
            try
            {
                // The folder is created first so that Process.Start is handed a path that exists.
                if (!Directory.Exists(this.BugReportService.UserBugReportsPath))
                {
                    Directory.CreateDirectory(this.BugReportService.UserBugReportsPath);
                }

                Process.Start(this.BugReportService.UserBugReportsPath);
            }
            catch (Exception e)
            {
                Log.Error("Failed to open bug report folder", e);
                // Any failure, whether creating the folder or starting the process, is logged and
                // then reported to the user.
                this.DialogService.ShowUnexpectedError("Failed to open bug report folder", e, true);
            }
        }

        private void SendReport(string bugReportPath)
        {
            try
            {
                // Nothing is sent when report creation failed (null or empty path), when the
                // service is not registered, or when online reporting is turned off.
                if (!string.IsNullOrEmpty(bugReportPath) && this.BugReportService != null && this.BugReportService.IsOnlineBugReportEnabled)
                {
                    this.BugReportService.SendReport(bugReportPath);
                }
            }
            catch (Exception e)
            {
                Log.Error("Failed to send bug report", e);
            }
        }

        private string CreateReport()
        {
            try
            {
                // The returned path is what SendReport later receives.
                return this.BugReportService.GenerateBugReport("No comment", false);
            }
            catch (Exception e)
            {
                Log.Error("Failed to create bug report", e);
                // Returning null tells SendReport that there is no report to send.
                this.DialogService.ShowUnexpectedError("Failed to generate bug report", e, false);
                return null;
            }
        }

        public string Message
        {
            get
            {
                return this.message;
            }

            set
            {
                this.message = value;
                this.OnPropertyChanged(nameof(this.Message));
            }
        }

        /// <summary>
        /// Stored and announced only; this class does not format Message with these arguments.
        /// </summary>
        public object[] MessageArgs
        {
            get
            {
                return this.messageArgs;
            }

            set
            {
                this.messageArgs = value;
                this.OnPropertyChanged(nameof(this.MessageArgs));
            }
        }

        public IMapsAsyncCommand OpenBugReportCommand { get; }

        /// <summary>
        /// Plain flag for the view; setting it does not start any report work.
        /// </summary>
        public bool ShowBugReport
        {
            get
            {
                return this.showBugReport;
            }

            set
            {
                this.showBugReport = value;
                this.OnPropertyChanged(nameof(this.ShowBugReport));
            }
        }

    }
}
