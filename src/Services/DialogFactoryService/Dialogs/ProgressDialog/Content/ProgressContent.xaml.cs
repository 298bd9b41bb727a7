/*
 * Code-behind for the progress content view that ProgressContentViewModel registers; it only loads
 * the markup through InitializeComponent.
 */
using System.Windows.Controls;

namespace Maps.Plugins.Views.Services.DialogFactoryService.Dialogs.ProgressDialog.Content
{
    /// <summary>
    /// Interaction logic for ProgressContent.xaml
    /// </summary>
    public partial class ProgressContent : UserControl
    {
        public ProgressContent()
        {
            InitializeComponent();
        }
    }
}
