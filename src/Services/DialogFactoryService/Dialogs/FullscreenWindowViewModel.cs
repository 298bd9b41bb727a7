/*
 * Non-modal window view model that carries the System.Windows.Forms screen it should cover and
 * registers FullscreenWindowView as its view. Show passes it to the dialog service resolved by the
 * base class, and the Screen setter raises PropertyChanged only when the screen actually changes.
 */
using System.Windows.Forms;
using Maps.Common.Services;
using Maps.Plugins.Interfaces.Services.DialogFactoryService.Dialogs;
using Maps.Plugins.Interfaces.Services.ViewLookupService;
using Maps.Plugins.Views.Services.DialogFactoryService.FullscreenWindow;

namespace Maps.Plugins.Views.Services.DialogFactoryService.Dialogs
{
    public class FullscreenWindowViewModel : WindowViewModelBase, IFullscreenWindowViewModel
    {
        static FullscreenWindowViewModel()
        {
            MapsServices.GetService<IViewLookupService>().RegisterDialogView<IFullscreenWindowViewModel>(() => new FullscreenWindowView());
        }

        public Screen screen;
        public Screen Screen
        {
            get => screen;
            set
            {
                if (screen != value)
                {
                    screen = value;
                    OnPropertyChanged(nameof(Screen));
                }
            }
        }

        public void Show()
        {
            dialogService.ShowCustomDialog(this);
        }

        public override bool IsModal { get; set; } = false;
    }
}
