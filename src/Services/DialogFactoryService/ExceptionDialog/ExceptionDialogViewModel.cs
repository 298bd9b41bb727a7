/*
 * View model for the developer exception dialog. It wraps the exception in its content and offers
 * one default button bound to CloseCommand. It is modal unless changed. Its static constructor
 * registers the ExceptionDialog window against the interface type once.
 */
using System;
using System.Collections.ObjectModel;
using Maps.Common.Services;
using Maps.Plugins.Interfaces.Services.DialogFactoryService.Dialogs;
using Maps.Plugins.Interfaces.Services.DialogFactoryService.Dialogs.MessageDialog;
using Maps.Plugins.Interfaces.Services.ViewLookupService;
using Maps.Plugins.Views.Services.DialogFactoryService.Dialogs;
using Maps.Plugins.Views.Services.DialogFactoryService.Dialogs.Buttons;
using Maps.Plugins.Views.Services.DialogFactoryService.Dialogs.MessageDialog.Contents;

namespace Maps.Plugins.Views.Services.DialogFactoryService.ExceptionDialog
{
    public class ExceptionDialogViewModel : WindowViewModelBase, IExceptionDialogViewModel
    {
        /// <summary>
        /// Starts as No, so a dialog that is closed without any choice reports No.
        /// </summary>
        private Result result = Result.No;
        
        static ExceptionDialogViewModel()
        {
            // Registered against IExceptionDialogViewModel rather than this class, so the view
            // lookup finds the window through the interface type.
            MapsServices.GetService<IViewLookupService>().RegisterDialogView<IExceptionDialogViewModel>(() => new ExceptionDialog());
        }

        public ExceptionDialogContentViewModel Content { get; set; }

        public ObservableCollection<IButtonViewModel> Buttons { get; } = new ObservableCollection<IButtonViewModel>();

        public override bool IsModal { get; set; } = true;

        public ExceptionDialogViewModel(Exception exception)
        {
            Content = new ExceptionDialogContentViewModel() { Exception = exception };
            Buttons.Add(new ButtonViewModel(CloseCommand) { Text = "I'll fix it (Close)", IsDefault = true });

        }

        public Result Result
        {
            get { return result; }
            set
            {
                result = value;
                OnPropertyChanged("Result");
            }
        }

        /// <summary>
        /// Every close that reaches this hook turns a Yes result back into No, so Yes does not
        /// survive the close.
        /// </summary>
        protected override void OnContentClosing()
        {
            // Set result to No if close by closecommand, clicking X or closing exe
            if (Result == Result.Yes)
            {
                Result = Result.No;
            }
        }
    }
}
