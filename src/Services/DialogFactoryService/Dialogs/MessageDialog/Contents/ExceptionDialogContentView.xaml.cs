/*
 * Code-behind for the exception content view, whose layout lives in XAML.
 */
namespace Maps.Plugins.Views.Services.DialogFactoryService.Dialogs.MessageDialog.Contents
{
    using System.Windows.Controls;

    public partial class ExceptionDialogContentView : UserControl
    {
        public ExceptionDialogContentView()
        {
            this.InitializeComponent();
        }
    }
}
