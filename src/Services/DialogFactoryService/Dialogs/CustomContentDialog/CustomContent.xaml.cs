/*
 * Code-behind for a user control whose layout comes wholly from its XAML.
 */
namespace Maps.Plugins.Views.Services.DialogFactoryService.Dialogs.CustomContentDialog
{
    using System.Windows.Controls;

    public partial class CustomContent : UserControl
    {
        public CustomContent()
        {
            this.InitializeComponent();
        }
    }
}
