/*
 * Drives an exception dialog window from its view model. It follows data context changes, answers
 * HideRequested with Hide and Closing with Close. Unlike the general dialog window, it has no
 * AllowClosing guard or close-origin flags. On Closing it marks the view model closed and clears
 * its data context before closing.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Maps.Plugins.Interfaces.Services.DialogFactoryService.Dialogs;

namespace Maps.Plugins.Views.Services.DialogFactoryService.ExceptionDialog
{
    /// <summary>
    /// Interaction logic for ExceptionDialog.xaml
    /// </summary>
    public partial class ExceptionDialog
    {
        private IExceptionDialogViewModel DialogViewModel => (IExceptionDialogViewModel)DataContext;

        public ExceptionDialog()
        {
            InitializeComponent();

            DataContextChanged += Dialog_DataContextChanged;
        }

        private void Dialog_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            var oldDialogViewModel = e.OldValue as IExceptionDialogViewModel;
            var newDialogViewModel = e.NewValue as IExceptionDialogViewModel;

            Unhook(oldDialogViewModel);
            Hook(newDialogViewModel);

            // Handles a view model that was already closing before this window subscribed to it.
            if (newDialogViewModel != null && newDialogViewModel.IsClosing)
            {
                DialogViewModel_Closing(newDialogViewModel, EventArgs.Empty);
            }
        }

        private void DialogViewModel_HideRequested(object sender, EventArgs e)
        {
            Dispatcher.BeginInvoke(new Action(Hide));
        }

        private void DialogViewModel_Closing(object sender, EventArgs e)
        {
            Dispatcher.Invoke(() =>
            {
                // Clearing the data context here raises DataContextChanged, which unhooks the old
                // view model. That is why the handler is removed only after this step.
                DialogViewModel.SetClosed();
                DataContext = null;
                DataContextChanged -= Dialog_DataContextChanged;

                Close();
            });
        }

        private void Hook(IExceptionDialogViewModel exceptionDialogViewModel)
        {
            if (exceptionDialogViewModel != null)
            {
                exceptionDialogViewModel.HideRequested += DialogViewModel_HideRequested;
                exceptionDialogViewModel.Closing += DialogViewModel_Closing;
            }
        }

        private void Unhook(IExceptionDialogViewModel exceptionDialogViewModel)
        {
            if (exceptionDialogViewModel != null)
            {
                exceptionDialogViewModel.Closing -= DialogViewModel_Closing;
                exceptionDialogViewModel.HideRequested -= DialogViewModel_HideRequested;
            }
        }

        private void Dialog_OnLoaded(object sender, RoutedEventArgs e)
        {
            // Closes at load time if the view model finished or began closing before the window
            // was shown.
            if (DialogViewModel.IsClosing || DialogViewModel.IsClosed)
            {
                Close();
            }
        }
    }
}
