/*
 * View model for a one-field text prompt that can check the entered text as a file name and closes
 * itself through the IClosing contract. It listens to its own PropertyChanged, so every property
 * change recomputes IsOkEnabled from the IDataErrorInfo Error text. OkCommand sets Result to Ok
 * and raises Closing. WindowViewModelBase reacts to that Closing and later calls SetClosed to
 * reset IsClosing.
 */
using System.ComponentModel;
using System.Windows.Input;
using Maps.Common.Services;
using Maps.Common.Types;
using Maps.Plugins.Interfaces.Services.DialogFactoryService.Dialogs;
using Maps.Plugins.Interfaces.Services.DialogFactoryService.Dialogs.MessageDialog;
using Maps.Plugins.Interfaces.Services.ViewLookupService;
using Maps.Plugins.ViewModels;
using Rendario.Applications.Common.Utils;
using Rendario.Applications.Perseus.Base.Interfaces;
using EventArgs = System.EventArgs;

namespace Maps.Plugins.Views.Services.DialogFactoryService.Dialogs.SimplePrompt
{
    public class SimplePromptViewModel : ViewModelBase, IDataErrorInfo, IClosing
    {
        private string promptText;
        private string enteredText;
        private bool isOkEnabled;

        static SimplePromptViewModel()
        {
            MapsServices.GetService<IViewLookupService>().RegisterView<SimplePromptViewModel>(() => new Content.SimplePromptView());
        }

        public SimplePromptViewModel()
        {
            // Any setter that raises PropertyChanged re-runs validation. IsOkEnabled starts false,
            // so OK stays disabled until the first property change.
            PropertyChanged += SimplePromptViewModel_PropertyChanged;
            OkCommand = new MapsCommand(_ => Ok(), nameof(OkCommand), false);
        }

        private void SimplePromptViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Skipping IsOkEnabled's own notification keeps the handler from reacting to its own
            // change.
            if (e.PropertyName != "IsOkEnabled")
                IsOkEnabled = string.IsNullOrWhiteSpace(Error);
        }

        /// <summary>
        /// A null property name validates the whole object, which Validate treats like EnteredText.
        /// </summary>
        public string Error => this[null];

        public bool IsOkEnabled
        {
            get => isOkEnabled;
            set
            {
                if (isOkEnabled == value)
                    return;
                isOkEnabled = value;
                OnPropertyChanged("IsOkEnabled");
            }
        }

        public string this[string columnName] => Validate(columnName);

        public string PromptText
        {
            get => promptText;
            set
            {
                if (promptText != value)
                {
                    promptText = value;
                    OnPropertyChanged(nameof(PromptText));
                }
            }
        }
        public string EnteredText
        {
            get => enteredText;
            set
            {
                if (enteredText == value)
                    return;
                enteredText = value;
                OnPropertyChanged("EnteredText");
            }
        }

        private double width;
        public double Width
        {
            get => width;
            set
            {
                // The delta comparison ignores tiny floating-point differences, so near-equal
                // sizes raise no change.
                if (Decimal.DoubleEqualsWithDelta(width, value))
                    return;
                width = value;
                OnPropertyChanged("Width");
            }
        }

        private double height;
        public double Height
        {
            get => height;
            set
            {
                if (Decimal.DoubleEqualsWithDelta(height, value))
                    return;
                height = value;
                OnPropertyChanged("Height");
            }
        }

        private bool multiline;

        public bool Multiline
        {
            get => multiline;
            set
            {
                if (multiline == value)
                    return;
                multiline = value;
                OnPropertyChanged(nameof(Multiline));
            }
        }

        /// <summary>
        /// Checking as a file name is on by default; turning it off raises a change that recomputes
        /// IsOkEnabled to true.
        /// </summary>
        private bool validateAsFilename = true;

        public bool ValidateAsFilename
        {
            get => validateAsFilename;
            set
            {
                if (validateAsFilename == value)
                    return;
                validateAsFilename = value;
                OnPropertyChanged(nameof(ValidateAsFilename));
            }
        }

        protected virtual string Validate(string propertyName)
        {
            // Only a null or empty name or EnteredText is checked, and only while
            // ValidateAsFilename is set; any other property gets null, meaning no error.
            if (ValidateAsFilename)
                if (string.IsNullOrEmpty(propertyName) || propertyName == "EnteredText")
                    if (FileNameHelper.IsInvalid(EnteredText, "Entered Name", out string msg))
                        return msg;

            return null;
        }

        /// <summary>
        /// Stays None until OK is used; nothing here sets another value.
        /// </summary>
        private Result result = Result.None;

        public Result Result
        {
            get => result;
            private set
            {
                if (result != value)
                {
                    result = value;
                    OnPropertyChanged(nameof(Result));
                }
            }
        }

        public ICommand OkCommand { get; }

        private void Ok()
        {
            Result = Result.Ok;
            Close();
        }


        private bool isClosing = false;

        public bool IsClosing
        {
            get => isClosing;
            private set
            {
                if (isClosing != value)
                {
                    isClosing = value;
                    OnPropertyChanged(nameof(IsClosing));
                }
            }
        }

        public event System.EventHandler Closing;


        private void Close()
        {
            // The IsClosing guard raises Closing only once until SetClosed clears it, so repeated
            // OK commands do not close twice.
            if (!IsClosing)
            {
                IsClosing = true;
                Closing?.Invoke(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// WindowViewModelBase.SetClosed calls this for its content, which lets Close raise Closing
        /// again.
        /// </summary>
        public void SetClosed()
        {
            IsClosing = false;
        }
    }
}
