namespace Maps.Plugins.Views.Services.DialogFactoryService.Dialogs.MessageDialog.Contents
{
    using System.Windows.Controls;

    public partial class CustomImageMessageContent : UserControl
    {
        public CustomImageMessageContent()
        {
            // Loads the XAML layout for custom image message content.
            this.InitializeComponent();
        }
    }
}
