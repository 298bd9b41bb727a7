/*
 * View model for dialog content made of a message and the name of an image resource. Its static
 * constructor tells the view lookup service to build a CustomImageMessageContent for it.
 */
namespace Maps.Plugins.Views.Services.DialogFactoryService.Dialogs.MessageDialog.Contents
{
    using Maps.Common.Services;
    using Maps.Plugins.Interfaces.Services.DialogFactoryService.Dialogs.MessageDialog.Contents;
    using Maps.Plugins.Interfaces.Services.ViewLookupService;
    using Maps.Plugins.ViewModels;

    public class CustomImageMessageContentViewModel : ViewModelBase, ICustomImageMessageContentViewModel
    {
        /// <summary>
        /// Runs once, before the type is first used, so the view is registered by the time the
        /// first instance exists; IViewLookupService must already be available then.
        /// </summary>
        static CustomImageMessageContentViewModel()
        {
            MapsServices.GetService<IViewLookupService>().RegisterView<CustomImageMessageContentViewModel>(() => new CustomImageMessageContent());
        }

        private string message;

        private string imageResourceName;

        /// <summary>
        /// Key that CustomImageMessageContent passes to TryFindResource when its data context is
        /// set.
        /// </summary>
        public string ImageResourceName
        {
            get
            {
                return this.imageResourceName;
            }

            set
            {
                this.imageResourceName = value;
                this.OnPropertyChanged(nameof(this.ImageResourceName));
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
    }
}
