/*
 * Code-behind for a message content view whose icon is rebuilt each time its data context changes.
 */
namespace Maps.Plugins.Views.Services.DialogFactoryService.Dialogs.MessageDialog.Contents
{
    using System.Windows.Controls;
    using System.Windows.Media;

    public partial class CustomImageMessageContent : UserControl
    {
        public CustomImageMessageContent()
        {
            // InitializeComponent must run before the handler is attached because the handler
            // writes to the Icon element it creates. When the resource is missing, the 32 by 32
            // Image has no source. Any data context of another type clears the icon.
            this.InitializeComponent();

            // The icon is the image resource that the view model names.
            this.DataContextChanged += (sender, e) => this.Icon.Content = e.NewValue is CustomImageMessageContentViewModel viewModel
                ? new Image { Source = this.TryFindResource(viewModel.ImageResourceName) as ImageSource, Width = 32, Height = 32 }
                : null;
        }
    }
}
