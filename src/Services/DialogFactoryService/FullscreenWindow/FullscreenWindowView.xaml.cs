using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;
using System.Windows.Shell;
using Maps.Plugins.Interfaces;
using Maps.Plugins.Interfaces.Services.DialogFactoryService.Dialogs;
using Maps.Plugins.Views.Controls;
using Rendario.Applications.Perseus.Base.Interfaces;
using WpfTranslationLibrary;

namespace Maps.Plugins.Views.Services.DialogFactoryService.FullscreenWindow
{
    /// <summary>
    /// Interaction logic for FullscreenWindowView.xaml
    /// </summary>
    public partial class FullscreenWindowView : Controls.FullscreenWindow
    {
        /// <summary>
        /// True once a close has started, so Dialog_OnClosing lets the real Close through instead
        /// of sending it back to the view model again.
        /// </summary>
        private bool closing;

        /// <summary>
        /// Gets the view model.
        /// </summary>
        /// <value>
        /// The view model.
        /// </value>
        private IFullscreenWindowViewModel ViewModel => (IFullscreenWindowViewModel)DataContext;

        /// <summary>
        /// Initializes a new instance of the <see cref="FullscreenWindowView"/> class.
        /// </summary>
        public FullscreenWindowView()
        {
            InitializeComponent();
            DataContextChanged += Dialog_DataContextChanged;
        }

        private void Dialog_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // A replaced view model can no longer close this window.
            if (e.OldValue is IFullscreenWindowViewModel oldViewModel)
            {
                oldViewModel.Closing -= DialogViewModel_Closing;
            }

            // The view model is read from the new DataContext; if it is already closing when it
            // arrives, the window closes rather than subscribing to its Closing event.
            if (ViewModel.IsClosing)
            {
                closing = true;
                // The close is queued on the dispatcher rather than called inline, so it never
                // runs in the middle of the DataContext change.
                Dispatcher.BeginInvoke(new Action(Close));
            }
            else
            {
                var viewModel = (IFullscreenWindowViewModel)e.NewValue;
                viewModel.Closing += DialogViewModel_Closing;
            }
        }

        private void DialogViewModel_Closing(object sender, EventArgs e)
        {
            closing = true;
            // Removing the handler means the closed view model no longer keeps this window alive.
            ((IWindowViewModelBase)sender).Closing -= DialogViewModel_Closing;
            ViewModel.SetClosed();
            // Unsubscribing first means later DataContext changes during teardown are never
            // treated as a new view model.
            DataContextChanged -= Dialog_DataContextChanged;
            Dispatcher.BeginInvoke(new Action(Close));
        }

        private void Dialog_OnClosing(object sender, CancelEventArgs e)
        {
            if (!closing)
            {
                // A close started by the window is first sent to the view model and then
                // cancelled; the real close comes back through DialogViewModel_Closing.
                ViewModel.CloseCommand.Execute(null);

                e.Cancel = true;
                closing = true;
                DataContextChanged -= Dialog_DataContextChanged;
                // Clearing DataContext detaches the window from the view model while the close is
                // still pending.
                DataContext = null;
            }
        }

        private void Dialog_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                Close();
            }
        }
    }
}
