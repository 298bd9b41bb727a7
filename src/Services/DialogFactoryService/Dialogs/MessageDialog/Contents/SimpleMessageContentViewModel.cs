namespace Maps.Plugins.Views.Services.DialogFactoryService.Dialogs.MessageDialog.Contents
{
    using Maps.Common.Services;
    using Maps.Plugins.Interfaces.Services.DialogFactoryService.Dialogs.MessageDialog;
    using Maps.Plugins.Interfaces.Services.DialogFactoryService.Dialogs.MessageDialog.Contents;
    using Maps.Plugins.Interfaces.Services.ViewLookupService;
    using Maps.Plugins.ViewModels;

    /// <summary>
    /// Message content with a preset DialogIcon, used by the timed dialog.
    /// </summary>
    public class SimpleMessageContentViewModel : ViewModelBase, ISimpleMessageContentViewModel
    {
        /// <summary>
        /// Registers the SimpleMessageContent view once, before the first instance of this type.
        /// </summary>
        static SimpleMessageContentViewModel()
        {
            MapsServices.GetService<IViewLookupService>().RegisterView<SimpleMessageContentViewModel>(() => new SimpleMessageContent());
        }

        private string message;

        private object[] messageArgs;

        private DialogIcon dialogIcon;

        public DialogIcon DialogIcon
        {
            get
            {
                return this.dialogIcon;
            }

            set
            {
                this.dialogIcon = value;
                this.OnPropertyChanged(nameof(this.DialogIcon));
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
        /// Raises change notification only when the array itself is replaced, not when its items
        /// change.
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
    }
}
