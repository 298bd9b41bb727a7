/*
 * View model for plain message content with an icon and an optional list of format arguments.
 * Message and MessageArgs feed FormattedMessage, which has no field of its own, so both setters
 * announce it. The static constructor registers SimpleMessageContent as its view.
 */
namespace Maps.Plugins.Views.Services.DialogFactoryService.Dialogs.MessageDialog.Contents
{
    using Maps.Common.Services;
    using Maps.Plugins.Interfaces.Services.DialogFactoryService.Dialogs.MessageDialog;
    using Maps.Plugins.Interfaces.Services.DialogFactoryService.Dialogs.MessageDialog.Contents;
    using Maps.Plugins.Interfaces.Services.ViewLookupService;
    using Maps.Plugins.ViewModels;

    public class SimpleMessageContentViewModel : ViewModelBase, ISimpleMessageContentViewModel
    {
        /// <summary>
        /// Runs once, before the type is first used, so the view is registered before any instance
        /// reaches the view lookup.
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
                // FormattedMessage is computed from Message, so bindings to it only refresh if its
                // change is raised here as well.
                this.OnPropertyChanged(nameof(this.FormattedMessage));
            }
        }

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
                // Same reason as in Message: the formatted text depends on the arguments too.
                this.OnPropertyChanged(nameof(this.FormattedMessage));
            }
        }

        /// <summary>
        /// The message with its arguments filled in; without arguments, the message as it is.
        /// </summary>
        public string FormattedMessage
        {
            get
            {
                // For example, Message "Saved {0} of {1}" with arguments 3 and 5 gives "Saved 3 of
                // 5". string.Format throws FormatException when the message refers to an index
                // beyond the arguments given.
                return this.messageArgs == null || this.messageArgs.Length == 0 ? this.message : string.Format(this.message, this.messageArgs);
            }
        }
    }
}
