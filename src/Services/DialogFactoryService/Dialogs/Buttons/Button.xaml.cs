/*
 * Code-behind for the view that ButtonViewModel registers for itself; the constructor only loads
 * the markup through InitializeComponent.
 */
using System.Windows;
using Maps.Common.Services;
using Maps.Plugins.Interfaces.Services.DialogFactoryService.Dialogs;
using Maps.Plugins.Interfaces.Services.ViewLookupService;

namespace Maps.Plugins.Views.Services.DialogFactoryService.Dialogs.Buttons
{
    public partial class Button
    {
        public Button()
        {
            InitializeComponent();

        }
    }
}
