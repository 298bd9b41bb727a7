/*
 * Holds the state shown by a progress display: a caption, a description formatted with optional
 * arguments, a percentage, and a remaining-time estimate derived from it. Setting Progress is the
 * driving step. It validates and clamps the value, then raises ProgressChanged and
 * PropertyChanged. It also recomputes RemainingTimeEstimate from the time since construction and
 * turns IsIndeterminate off once any progress is reported. Time comes from the injected IDateTime,
 * so the clock can be replaced.
 */
using System;
using Maps.Common.Services;
using Maps.Plugins.Interfaces.Services.DialogFactoryService.Dialogs.ProgressDialog.Contents;
using Maps.Plugins.Interfaces.Services.ViewLookupService;
using Maps.Plugins.ViewModels;
using Maps.Plugins.Views.Utilities;
using Rendario.Applications.Perseus.Base.Types;

namespace Maps.Plugins.Views.Services.DialogFactoryService.Dialogs.ProgressDialog.Content
{
    public class ProgressContentViewModel : ViewModelBase, IProgressContentViewModel
    {
        private string caption;
        private string description;
        private object[] descriptionArgs;
        private readonly IDateTime dateTime;
        private double progress;
        private TimeSpan remainingTimeEstimate = TimeSpan.Zero;
        private bool isIndeterminate = true;
        private bool isRemainingTimeEstimateVisible = false;

        static ProgressContentViewModel()
        {
            MapsServices.GetService<IViewLookupService>().RegisterView<ProgressContentViewModel>(() => new ProgressContent());
        }

        public ProgressContentViewModel(IDateTime dateTimeHelper)
        {
            this.dateTime = dateTimeHelper;
            // StartTime is fixed here, so elapsed time and the estimate count from construction,
            // not from the first reported progress.
            StartTime = dateTime.Now;
        }

        public string Caption
        {
            get => caption;
            set
            {
                if (value == caption)
                    return;
                caption = value;
                OnPropertyChanged(nameof(Caption));
            }
        }

        public string Description
        {
            get => description;
            set
            {
                if (value == description)
                    return;
                description = value;
                OnPropertyChanged(nameof(Description));
                // FormattedDescription depends on both Description and DescriptionArgs, so each of
                // their setters raises it too.
                OnPropertyChanged(nameof(FormattedDescription));
            }
        }

        public object[] DescriptionArgs
        {
            get => descriptionArgs;
            set
            {
                // Arrays compare by reference, so changing items inside the same array raises
                // nothing; assign a new array to refresh.
                if (value == descriptionArgs)
                    return;
                descriptionArgs = value;
                OnPropertyChanged(nameof(DescriptionArgs));
                OnPropertyChanged(nameof(FormattedDescription));
            }
        }

        /// <summary>
        /// The description with its arguments filled in; without arguments, the description as it is.
        /// </summary>
        public string FormattedDescription => descriptionArgs == null || descriptionArgs.Length == 0 ? description : string.Format(description, descriptionArgs);

        public TimeSpan RemainingTimeEstimate
        {
            get => remainingTimeEstimate;
            set
            {
                remainingTimeEstimate = value;
                OnPropertyChanged(nameof(RemainingTimeEstimate));
            }
        }

        private DateTime StartTime { get; }

        public TimeSpan PassedTime => dateTime.Now - StartTime;

        public event EventHandler<EventArgs<double>> ProgressChanged;

        public double Progress
        {
            get => progress;
            set
            {
                // Values up to 0.01 outside 0 to 100 are accepted and clamped below, which
                // tolerates rounding; anything further out throws.
                if (value < -0.01 || value > 100.01)
                    throw new ArgumentOutOfRangeException("value", "Progress must be between 0 and 100");
                // Changes of 0.01 or less are ignored entirely and fire no events; from 0, a value
                // of 0.005 leaves the display indeterminate.
                if (Math.Abs(value - progress) > 0.01)
                {
                    if (value > 100)
                        value = 100;
                    if (value < 0)
                        value = 0;
                    progress = value;
                    ProgressChanged?.Invoke(this, new EventArgs<double>(progress));
                    OnPropertyChanged(nameof(Progress));
                    if (progress > 0)
                    {
                        // Scales elapsed time by the remaining share: 30 s passed at 25 % gives 30
                        // / 25 × 75 = 90 s left.
                        RemainingTimeEstimate = TimeSpan.FromTicks(Convert.ToInt64(PassedTime.Ticks / progress * (100 - progress)));
                    }
                    else
                    {
                        RemainingTimeEstimate = TimeSpan.Zero;
                    }
                    // Setting Progress back to 0 turns the indeterminate state on again.
                    IsIndeterminate = progress <= 0;
                }
            }
        }

        public bool IsRemainingTimeEstimateVisible
        {
            get => isRemainingTimeEstimateVisible;
            set
            {
                if (value != isRemainingTimeEstimateVisible)
                {
                    isRemainingTimeEstimateVisible = value;
                    OnPropertyChanged(nameof(IsRemainingTimeEstimateVisible));
                }
            }
        }

        public bool IsIndeterminate
        {
            get => isIndeterminate;
            set
            {
                if (value != isIndeterminate)
                {
                    isIndeterminate = value;
                    OnPropertyChanged(nameof(IsIndeterminate));
                }
            }
        }

        public void UpdateProgress(double newValue)
        {
            Progress = newValue;
        }
    }
}
