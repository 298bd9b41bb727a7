using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Timers;
using Rendario.Applications.Perseus.Interfaces;
using Maps.Common.PerseusBase;
using Maps.Common.Services;
using Maps.Plugins.Interfaces.Services;
using Maps.Plugins.Interfaces.Services.DialogService;
using Maps.Plugins.Views.Services.DialogFactoryService.Dialogs;
using Maps.Plugins.Views.Services.ScreenSaverService.ScreenSaverWindow;

namespace Maps.Plugins.Views.Services.ScreenSaverService
{
    /// <summary>
    /// Shows the screen saver dialog only while a job is acquiring, the setting is enabled, the
    /// user has been idle past the timeout and no other dialog is open.
    /// </summary>
    public class ScreenSaverService : IScreenSaverService, IDisposable
    {
        private TimeSpan activityCheckInterval = TimeSpan.FromSeconds(5);

        private Timer timer;
        // for synchronizing the display / closing of the window (avoid showing multiple)
        private object syncObject = new object();

        private ScreenSaverWidowViewModel screenSaverViewModel;

        private IScreenSaverSettings settings;

        private IDisposable viewerSuspend;

        private bool isDialogShown = false;

        private bool disposed = false;

        [DllImport("user32.dll")]
        private static extern bool GetLastInputInfo(ref LASTINPUTINFO plii);

        public struct LASTINPUTINFO
        {
            public uint cbSize;
            public uint dwTime;
        }

        private IDialogService DialogService => MapsServices.GetService<IDialogService>();
        private IAcquisitionJobDirector JobDirector => MapsServices.GetService<IAcquisitionJobDirector>();
        private IViewerSuspendService viewerSuspendService => MapsServices.GetService<IViewerSuspendService>();
        private IConfigurationService configurationService => MapsServices.GetService<IConfigurationService>();

        public ScreenSaverService()
        {
            // The timer is System.Timers.Timer, so Elapsed runs on a thread-pool thread, not the
            // UI thread.
            timer = new Timer(activityCheckInterval.TotalMilliseconds);
            timer.Enabled = false;
            timer.Elapsed += Timer_Elapsed;

            JobDirector.StateChanged += JobDirector_StateChanged;

            settings = configurationService.GetSettings<IScreenSaverSettings>();
            settings.PropertyChanged += Settings_PropertyChanged;

            DialogService.DialogShown += DialogService_DialogShown;
        }


        private void DialogService_DialogClosed(object sender, EventArgs e)
        {
            // Dialog service is a cluster of dialogs, thus Dialog_Closed could be called even if its
            // just another dialog (inside of DialogService) that is closed. For that reason we check it
            // right away
            if (sender != screenSaverViewModel)
            {
                isDialogShown = false;
                if (settings.ScreenSaverIsEnabled && JobDirector.State == JobState.Acquiring)
                {
                    timer?.Start();
                }
                
                // The handler removes itself, so it is added again only when the next dialog is
                // shown.
                DialogService.DialogClosed -= DialogService_DialogClosed;
            }
        }

        private void DialogService_DialogShown(object sender, EventArgs e)
        {
            // Dialog service is a cluster of dialogs, thus Dialog_Shown could be called even if its
            // just another dialog (inside of DialogService) that is shown. For that reason we check it
            // right away
            if (JobDirector.State == JobState.Acquiring && sender != screenSaverViewModel)
            {
                isDialogShown = true;
                timer?.Stop();
                // DialogClosed is watched only while another dialog is open, so its closing can
                // start the idle timer again.
                DialogService.DialogClosed += DialogService_DialogClosed;

                screenSaverViewModel?.Close();
            }
        }

        private void Settings_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            UpdateTimerRunning();
        }

        private void JobDirector_StateChanged(object sender, EventArgs e)
        {
            UpdateTimerRunning();
        }

        private void UpdateTimerRunning()
        {
            if (settings.ScreenSaverIsEnabled && JobDirector.State == JobState.Acquiring)
            {
                timer?.Start();
            }
            else
            {
                timer?.Stop();
            }
        }

        private void Timer_Elapsed(object sender, ElapsedEventArgs e)
        {
            // The timer is stopped while the check runs so Elapsed does not overlap itself. The
            // branches that show the screen saver or leave it as it is restart it; the closing
            // handler restarts it after a close.
            timer?.Stop();

            lock (syncObject)
            {
                // Check inactive time - when mouse has not moved for a while
                var inactiveTime = GetInactiveTime();
                // GetInactiveTime returns null when the call fails. Comparing null with a TimeSpan
                // is false, so a failed call never opens the screen saver.
                if (screenSaverViewModel == null && inactiveTime > settings.ScreenSaverTimeout && JobDirector.State == JobState.Acquiring)
                {
                    // show window
                    screenSaverViewModel = new ScreenSaverWidowViewModel();
                    screenSaverViewModel.Closing += ScreenSaverViewModel_Closing;

                    // Suspend viewer
                    viewerSuspend = viewerSuspendService.SuspendDrawing("Screen Saver");

                    DialogService.ShowCustomDialog(screenSaverViewModel);

                    // Checking goes on while it shows, so the branch below closes it once the user
                    // is active again.
                    timer?.Start();
                }
                else if (screenSaverViewModel != null && (inactiveTime <= settings.ScreenSaverTimeout || JobDirector.State != JobState.Acquiring))
                {
                    // close window
                    screenSaverViewModel.Close();
                }
                else
                {
                    timer?.Start();
                }

            }

        }

        private void ScreenSaverViewModel_Closing(object sender, EventArgs e)
        {
            lock (syncObject)
            {
                // Recover viewer
                viewerSuspend?.Dispose();
                viewerSuspend = null;

                screenSaverViewModel = null;
                
                // isDialogShown stops the timer from starting again while another dialog is still
                // open.
                if (settings.ScreenSaverIsEnabled && JobDirector.State == JobState.Acquiring && !isDialogShown)
                {
                    timer?.Start();
                }
            }
        }

        public static TimeSpan? GetInactiveTime()
        {
            LASTINPUTINFO info = new LASTINPUTINFO();
            // The Win32 call needs cbSize set to the struct size, 8 bytes here.
            info.cbSize = (uint) Marshal.SizeOf(info);
            if (GetLastInputInfo(ref info))
            {
                // TickCount wraps roughly every 49.7 days. The unchecked uint subtraction still
                // gives the right gap across a wrap, e.g. tick 5 minus last input 0xFFFFFFFB gives
                // 10 ms.
                return TimeSpan.FromMilliseconds(unchecked((uint)Environment.TickCount - info.dwTime));
            }
            return null;
        }

        /// <summary>
        ///     destructor
        /// </summary>
        ~ScreenSaverService()
        {
            // The finalizer releases nothing, because the timer and the handlers are managed
            // objects.
            OnDispose(false);
        }

        public void Dispose()
        {
            if (!disposed)
            {
                OnDispose(true);

                disposed = true;

                GC.SuppressFinalize(this);
            }
        }

        protected virtual void OnDispose(bool disposing)
        {
            if (disposing)
            {
                // internal timer
                timer?.Dispose();
                timer = null;

                // instance of class
                if (viewerSuspend != null)
                {
                    viewerSuspend.Dispose();
                    viewerSuspend = null;
                }

                settings.PropertyChanged -= Settings_PropertyChanged;

                // Every handler is removed, so neither JobDirector nor DialogService holds this
                // service after Dispose.
                JobDirector.StateChanged -= JobDirector_StateChanged;
                DialogService.DialogShown -= DialogService_DialogShown;
                DialogService.DialogClosed -= DialogService_DialogClosed;
            }
        }
    }
}
