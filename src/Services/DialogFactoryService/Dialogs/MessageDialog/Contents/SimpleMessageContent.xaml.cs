/*
 * Code-behind for the simple message content view, whose layout lives in XAML.
 */
namespace Maps.Plugins.Views.Services.DialogFactoryService.Dialogs.MessageDialog.Contents
{
    using System.Windows.Controls;

    public partial class SimpleMessageContent : UserControl
    {
        public SimpleMessageContent()
        {
            this.InitializeComponent();
        }
    }
}
