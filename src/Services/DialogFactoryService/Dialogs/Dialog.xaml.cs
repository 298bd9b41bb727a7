/*
 * Keeps a dialog window and its view model in step while either side can start the close. When the
 * data context changes, the window moves its Closing and HideRequested subscriptions to the new
 * view model and applies a title-only style if closing is not allowed. If the new view model is
 * already closing, the window closes at once. Two flags record which side started the close.
 */
using System;
using System.ComponentModel;
using System.Windows;
using Maps.Common.Services;
using Maps.Plugins.Interfaces.Services.DialogFactoryService.Dialogs;

namespace Maps.Plugins.Views.Services.DialogFactoryService.Dialogs
{
    /// <summary>
    /// Interaction logic for Dialog.xaml
    /// </summary>
    public partial class Dialog
    {
        /// <summary>
        /// Set just before the window runs the view model's CloseCommand, so the Closing handler
        /// then skips calling Close on a window that is already closing.
        /// </summary>
        private bool isClosingFromView;
        /// <summary>
        /// Set when the view model starts the close, so Dialog_OnClosing lets it through even when
        /// AllowClosing is false.
        /// </summary>
        private bool isClosingFromViewModel;

        private IDialogViewModel DialogViewModel => (IDialogViewModel)DataContext;

        /// <summary>
        /// A data context that is not a window view model is treated as closable.
        /// </summary>
        private bool AllowClosing => ((DataContext as IWindowViewModelBase) == null) || ((IWindowViewModelBase)DataContext).AllowClosing;

        public Dialog()
        {
            InitializeComponent();

            DataContextChanged += Dialog_DataContextChanged;
        }

        private void Dialog_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            var oldDialogViewModel = e.OldValue as IDialogViewModel;
            var newDialogViewModel = e.NewValue as IDialogViewModel;

            Unhook(oldDialogViewModel);
            Hook(newDialogViewModel);

            SetStyle();

            // The view model may have started closing before this window subscribed to it, so the
            // handler is run directly.
            if (newDialogViewModel != null && newDialogViewModel.IsClosing)
            {
                DialogViewModel_Closing(newDialogViewModel, EventArgs.Empty);
            }
        }
        
        private void DialogViewModel_HideRequested(object sender, EventArgs e)
        {
            // Queued rather than run inline, so Hide happens after the handler that raised the
            // request returns.
            Dispatcher.BeginInvoke(new Action(Hide));
        }

        private void DialogViewModel_Closing(object sender, EventArgs e)
        {
            // Runs the work on the window's own thread and waits for it, since WPF windows may
            // only be touched there.
            Dispatcher.Invoke(() =>
            {
                if (DialogViewModel != null)
                {
                    DialogViewModel.SetClosed();
                }

                // After closing, later data context changes are ignored.
                DataContextChanged -= Dialog_DataContextChanged;

                if (!isClosingFromView)
                {
                    CloseFromViewModel();
                }
            });
        }

        private void CloseFromViewModel()
        {
            isClosingFromViewModel = true;
            Close();
        }

        private void Hook(IDialogViewModel dialogViewModel)
        {
            if (dialogViewModel != null)
            {
                dialogViewModel.HideRequested += DialogViewModel_HideRequested;
                dialogViewModel.Closing += DialogViewModel_Closing;
            }
        }

        private void Unhook(IDialogViewModel dialogViewModel)
        {
            if (dialogViewModel != null)
            {
                dialogViewModel.Closing -= DialogViewModel_Closing;
                dialogViewModel.HideRequested -= DialogViewModel_HideRequested;
            }
        }

        private void Dialog_OnLoaded(object sender, RoutedEventArgs e)
        {
            // Covers a view model that closed between construction and Loaded.
            if (DialogViewModel.IsClosing || DialogViewModel.IsClosed)
            {
                CloseFromViewModel();
            }
        }
        private void SetStyle()
        {
            if (!AllowClosing)
            {
                var styleName = "ModalOnlyTitleStyle";
                var style = Application.Current.TryFindResource(styleName) as Style;

                if (style != null)
                {
                    Style = style;
                }
                else
                {
                    // A missing style is an error rather than a silent fallback, because without
                    // it the window would still show its close button.
                    throw new ResourceReferenceKeyNotFoundException("Cannot find resource " + styleName + " requested for Dialog.xaml.", styleName);
                }
            }
        }

        private void Dialog_OnClosing(object sender, CancelEventArgs e)
        {
            // A close requested by the view model skips the AllowClosing check. User attempts such
            // as X or Alt+F4 are cancelled when closing is not allowed.
            if (!isClosingFromViewModel)
            { 
                // allow closing from ViewModel
                if (!AllowClosing)
                {
                    // prevent closing from dialog
                    e.Cancel = true;
                    return;
                }
            }

            if (DialogViewModel != null)
            {
                isClosingFromView = true;
                DialogViewModel.CloseCommand.Execute(null);
            }
        }
    }
}
