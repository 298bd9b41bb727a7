/*
 * Code-behind for the error dialog view, whose layout lives in XAML.
 */
namespace Maps.Plugins.Views.Services.DialogFactoryService.Dialogs.MessageDialog
{
    using System.Windows.Controls;

    public partial class ErrorDialog : UserControl
    {
        public ErrorDialog()
        {
            this.InitializeComponent();
        }
    }
}
