/*
 * Base for modal dialogs that report a Result: ShowDialog hands the view model to the dialog
 * service and then returns whatever Result holds at that point. Result starts as Cancel, so a
 * dialog closed without a choice reports Cancel.
 */
using Maps.Common.Services;
using Maps.Plugins.Interfaces.Services.DialogFactoryService.Dialogs;
using Maps.Plugins.Interfaces.Services.DialogFactoryService.Dialogs.MessageDialog;
using Maps.Plugins.Interfaces.Services.ViewLookupService;

namespace Maps.Plugins.Views.Services.DialogFactoryService.Dialogs
{
    public abstract class DialogViewModel : WindowViewModelBase, IDialogViewModel
    {
        private Result result = Result.Cancel;

        static DialogViewModel()
        {
            MapsServices.GetService<IViewLookupService>().RegisterDialogView<IDialogViewModel>(() => new Dialog());
        }

        protected DialogViewModel()
        {
        }

        public Result Result
        {
            get => result;
            set
            {
                result = value;
                OnPropertyChanged(nameof(Result));
            }
        }

        /// <summary>
        /// Called from WindowViewModelBase when the content raises Closing; a None left by a
        /// subclass becomes Cancel before the window closes.
        /// </summary>
        protected override void OnContentClosing()
        {
            if (Result == Result.None)
                Result = Result.Cancel;
        }

        public Result ShowDialog()
        {
            MapsServices.GetService<Interfaces.Services.DialogService.IDialogService>().ShowCustomDialog(this);
            return Result;
        }

        public override bool IsModal { get; set; } = true;
    }
}
