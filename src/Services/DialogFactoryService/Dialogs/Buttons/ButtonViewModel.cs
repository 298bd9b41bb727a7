/*
 * View model for a dialog button that wraps a command and exposes text, tooltip, default, cancel
 * and enabled flags for binding, each setter raising PropertyChanged. StartTimer turns the button
 * into a countdown. A thread-pool timer calls tick every 50 ms, and tick rewrites Text as the
 * saved label plus the seconds left. Once the deadline passes, tick disposes the timer and
 * executes Command. Dispose ends a running countdown by disposing the timer.
 */
using System;
using System.Windows.Input;
using System.Threading;
using Maps.Common.Services;
using Maps.Plugins.Interfaces.Services.DialogFactoryService.Dialogs;
using Maps.Plugins.Interfaces.Services.ViewLookupService;
using Maps.Plugins.ViewModels;
using Maps.Plugins.Views.Properties;

namespace Maps.Plugins.Views.Services.DialogFactoryService.Dialogs.Buttons
{
    public class ButtonViewModel : ViewModelBase, IButtonViewModel, IDisposable
    {
        /// <summary>
        /// Holds the deadline, not the start: StartTimer stores now plus the countdown, and tick
        /// measures the time left until it.
        /// </summary>
        private DateTime startTime;
        private Timer timer;
        private string text;
        private string toolTip;
        /// <summary>
        /// Label captured by StartTimer so each tick rebuilds Text from it instead of appending to
        /// a text that already holds a countdown.
        /// </summary>
        private string originalText;
        private bool isDefault;
        private bool isCancel;
        private string automationId;

        /// <summary>
        /// Runs once, on first use of the type, and needs the view lookup service to be available
        /// from MapsServices by then.
        /// </summary>
        static ButtonViewModel()
        {
            MapsServices.GetService<IViewLookupService>().RegisterView<ButtonViewModel>(() => new Button());
        }

        public ButtonViewModel(ICommand command)
        {
            Command = command;
        }

        public ICommand Command { get; set; }

        public string Text
        {
            get => text;
            set
            {
                text = value;
                OnPropertyChanged("Text");
            }
        }

        private void tick(object state)
        {
            // Rounding up to whole seconds means the label shows 1 for the last second and the
            // command fires only once the time is up.
            long countdown = (long)Math.Ceiling((startTime - DateTime.Now).TotalSeconds);
            // Example: 4.2 s left gives 5, 0.03 s left gives 1, and a passed deadline gives 0 or
            // less, which takes this branch.
            if (countdown <= 0)
            {
                // Only the callback that takes the timer executes, so the command runs once even
                // when several callbacks overlap, and never after Dispose; the final text still
                // shows "[0s]".
                var expiredTimer = Interlocked.Exchange(ref timer, null);
                if (expiredTimer == null)
                {
                    return;
                }
                expiredTimer.Dispose();
                Log.Info("Timout triggered button exucution of " + originalText);
                Command.Execute(null);
            }

            // Runs on the timer's thread-pool thread, so PropertyChanged for Text is raised off
            // the UI thread, including on the tick that executed the command.
            Text = string.Format("{0} [{1}s]", originalText, countdown);
        }

        public void StartTimer(TimeSpan countDown)
        {
            // Text must be set before calling; otherwise the saved label is null and the button
            // shows only the bracketed countdown.
            originalText = Text;
            startTime = DateTime.Now + countDown;
            // A due time of zero fires the first tick at once, so the countdown text appears
            // immediately.
            timer = new Timer(tick, null, TimeSpan.Zero, TimeSpan.FromMilliseconds(50));
        }

        public bool IsDefault
        {
            get => isDefault;
            set
            {
                isDefault = value;
                OnPropertyChanged("IsDefault");
            }
        }

        public bool IsCancel
        {
            get => isCancel;
            set
            {
                isCancel = value;
                OnPropertyChanged("IsCancel");
            }
        }

        private bool isEnabled = true;

        public bool IsEnabled
        {
            get => isEnabled;
            set
            {
                isEnabled = value;
                OnPropertyChanged("IsEnabled");
            }
        }

        public string ToolTip
        {
            get => toolTip;
            set
            {
                toolTip = value;
                OnPropertyChanged("ToolTip");
            }
        }

        public string AutomationId
        {
            get => automationId;
            set
            {
                automationId = value;
                OnPropertyChanged("AutomationId");
            }
        }
        #region IDisposable Support

        private bool disposed = false;

        /// <summary>
        /// The disposed flag makes repeated calls do nothing.
        /// </summary>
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
                if (timer != null)
                {
                    timer.Dispose();
                    timer = null;
                }
            }
        }

        /// <summary>
        /// The finalizer passes false, and OnDispose touches the timer only when disposing is true,
        /// so the finalizer never disposes the timer.
        /// </summary>
        ~ButtonViewModel()
        {
            OnDispose(false);
        }
        #endregion
    }
}
