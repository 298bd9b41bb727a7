/*
 * Code-behind for the message dialog view, whose layout lives in XAML.
 */
namespace Maps.Plugins.Views.Services.DialogFactoryService.Dialogs.MessageDialog
{
    using System.Windows.Controls;

    public partial class MessageDialog : UserControl
    {
        public MessageDialog()
        {
            this.InitializeComponent();
        }
    }
}
