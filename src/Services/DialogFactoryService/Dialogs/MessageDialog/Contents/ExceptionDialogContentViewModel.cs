/*
 * View model for exception content, holding an exception and a message to show with it. StackTrace
 * exposes the exception's full text for binding.
 */
namespace Maps.Plugins.Views.Services.DialogFactoryService.Dialogs.MessageDialog.Contents
{
    using System;

    using Maps.Common.Services;
    using Maps.Plugins.Interfaces.Services.BugreportService;
    using Maps.Plugins.Services.BugReportService;
    using Maps.Plugins.ViewModels;

    public class ExceptionDialogContentViewModel : ViewModelBase
    {
        public Exception Exception { get; set; }

        private string message;
        private IBugReportService BugReportService =>
            MapsServices.GetService<BugReportService>();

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
        /// Interpolating a null Exception yields an empty string; otherwise Exception.ToString
        /// supplies the type, message, inner exceptions and stack trace. No change notification is
        /// raised here.
        /// </summary>
        public string StackTrace
        {
            get { return $"{this.Exception}"; }
        }
    }
}
