/*
 * Code-behind for the view that ProgressDialogViewModel registers for every content type. The
 * constructor only loads the markup through InitializeComponent, and all behaviour lives in the
 * bound view model.
 */
using System.Windows;
using System.Windows.Controls;
using Maps.Common.Services;
using Maps.Plugins.Interfaces.Services.DialogFactoryService.Dialogs.ProgressDialog;
using Maps.Plugins.Interfaces.Services.ThemeService;
using Maps.Plugins.Views.Services.DialogFactoryService.Dialogs.ProgressDialog.Content;
using Maps.Plugins.Interfaces.Services.ViewLookupService;
using Maps.Plugins.Views.Utilities;

namespace Maps.Plugins.Views.Services.DialogFactoryService.Dialogs.ProgressDialog
{
    /// <summary>
    /// Interaction logic for ProgressDialog.xaml
    /// </summary>
    public partial class ProgressDialog : UserControl
    {
        public ProgressDialog()
        {
            InitializeComponent();
        }
    }
}
