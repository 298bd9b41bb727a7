using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;

namespace Maps.Plugins.Views.Services.ScreenSaverService.ScreenSaverWindow
{
    public partial class ScreenSaverWidowView : Window
    {
        private bool closing;

        private Point? lastMousePoint;

        private ScreenSaverWidowViewModel ScreenSaverWidowViewModel => (ScreenSaverWidowViewModel)DataContext;

        public ScreenSaverWidowView()
        {
            InitializeComponent();

            DataContextChanged += Dialog_DataContextChanged;
        }

        private void Dialog_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // A null DataContext would throw here, so handlers must be unhooked before DataContext
            // is set to null.
            ScreenSaverWidowViewModel newValue = (ScreenSaverWidowViewModel)e.NewValue;
            newValue.Closing += DialogViewModel_Closing;

            // If the view model was already closing when it was attached, the window closes
            // straight away.
            if (ScreenSaverWidowViewModel.IsClosing)
            {
                closing = true;
                Dispatcher.BeginInvoke((Action)Close);
            }
        }

        private void DialogViewModel_Closing(object sender, System.EventArgs e)
        {
            closing = true;

            // Unbind the context to be sure it's not accessed later on (mouse, keys) while closing (async)
            DataContextChanged -= Dialog_DataContextChanged;
            Dispatcher.BeginInvoke((Action)Close);
        }

        private void Dialog_OnClosing(object sender, CancelEventArgs e)
        {
            // A close started by the window is first sent through the view model's CloseCommand
            // and cancelled. The real close comes later in DialogViewModel_Closing with closing
            // set, and that one is not cancelled.
            if (!closing)
            {
                ScreenSaverWidowViewModel.CloseCommand.Execute(null);
                e.Cancel = true;

                closing = true;

                // Unbind the context to be sure it's not accessed later on (mouse, keys) while closing (async)
                DataContextChanged -= Dialog_DataContextChanged;
                DataContext = null;
            }
        }

        private void Window_MouseDown(object sender, MouseButtonEventArgs e)
        {
            Close();
        }

        private void Window_KeyDown(object sender, KeyEventArgs e)
        {
            Close();
        }

        private void Window_MouseMove(object sender, MouseEventArgs e)
        {
            Point currentPoint = e.GetPosition(this);
            // The first move event only records the position. A window shown under a still cursor
            // can raise a move event and must not close itself on it.
            if (lastMousePoint != null)
            {
                // - On W10 the window is sometimes triggered once and then, when closed 
                // because usermovement - the application shuts down
                if (lastMousePoint.Value.X != currentPoint.X || lastMousePoint.Value.Y != currentPoint.Y)
                {
                    Close();
                    return;
                }
            }
            lastMousePoint = currentPoint;
        }
    }
}
