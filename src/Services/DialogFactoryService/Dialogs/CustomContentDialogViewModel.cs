/*
 * Wraps any view model as the content of a dialog and registers the views that show it. Each
 * distinct TContent gets its own registration.
 */
using System.Windows;
using Maps.Common.Services;
using Maps.Plugins.Interfaces;
using Maps.Plugins.Interfaces.Services.DialogFactoryService.Dialogs;
using Maps.Plugins.Interfaces.Services.ViewLookupService;
using Maps.Plugins.Views.Services.DialogFactoryService.Dialogs.CustomContentDialog;
using Maps.Plugins.Views.Services.DialogFactoryService.Dialogs.MessageDialog;

namespace Maps.Plugins.Views.Services.DialogFactoryService.Dialogs
{
    public class CustomContentDialogViewModel<TContent> : DialogViewModel, ICustomContentDialogViewModel<TContent>
        where TContent: IViewModel
    {
        /// <summary>
        /// Runs once for each distinct TContent before its first use, so each closed type registers
        /// its own CustomContent view and Dialog window.
        /// </summary>
        static CustomContentDialogViewModel()
        {
            // register global view
            MapsServices.GetService<IViewLookupService>().RegisterView<CustomContentDialogViewModel<TContent>>(() => new CustomContent());

            // register dialog view
            MapsServices.GetService<IViewLookupService>().RegisterDialogView<CustomContentDialogViewModel<TContent>>(() => new Dialog());
        }

        public CustomContentDialogViewModel(string title, TContent content)
        {
            Title = title;
            Content = content;
        }

        /// <summary>
        /// Hides the untyped base Content. The getter casts, so it fails if another type was stored
        /// through the base class.
        /// </summary>
        public new TContent Content
        {
            get { return (TContent) base.Content; }
            set { base.Content = value; } 
        }
    }
}
