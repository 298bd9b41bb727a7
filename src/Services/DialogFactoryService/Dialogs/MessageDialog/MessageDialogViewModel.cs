/*
 * Generic message box view model that holds a typed content view model, a list of button view
 * models and the commands those buttons run. Each result command stores a Result and then closes
 * the dialog. SetButtonPreset fills Buttons from a preset, and AddCustomButton appends any other
 * button. It also keeps the state of a "not again" check box and can copy the content's message to
 * the clipboard.
 */
namespace Maps.Plugins.Views.Services.DialogFactoryService.Dialogs.MessageDialog
{
    using System.Collections.ObjectModel;
    using System.Windows;
    using System.Windows.Input;

    using Maps.Common.Services;
    using Maps.Plugins.Interfaces;
    using Maps.Plugins.Interfaces.Services.DialogFactoryService.Dialogs;
    using Maps.Plugins.Interfaces.Services.DialogFactoryService.Dialogs.MessageDialog;
    using Maps.Plugins.Interfaces.Services.ViewLookupService;
    using Maps.Plugins.ViewModels;
    using Maps.Plugins.Views.Services.DialogFactoryService.Dialogs.Buttons;
    using Maps.Plugins.Views.Services.DialogFactoryService.Dialogs.MessageDialog.Contents;

    public class MessageDialogViewModel<TContent> : DialogViewModel, IMessageBoxDialogViewModel<TContent> where TContent : IViewModel
    {
        /// <summary>
        /// A generic type's static constructor runs once per closed type, so MessageDialog is
        /// registered separately for each TContent that is used.
        /// </summary>
        static MessageDialogViewModel()
        {
            MapsServices.GetService<IViewLookupService>().RegisterView<MessageDialogViewModel<TContent>>(() => new MessageDialog());
        }

        /// <summary>
        /// Never cleared in this class, so every preset or custom button call appends to whatever
        /// is already there.
        /// </summary>
        public ObservableCollection<IButtonViewModel> Buttons { get; } = new ObservableCollection<IButtonViewModel>();

        public MessageDialogViewModel()
        {
            // Result is assigned before Close, so it is already in place when the dialog finishes.
            this.OkCommand = new MapsCommand(_ => this.SetResultAndClose(Result.Ok), nameof(this.OkCommand), false);
            this.CancelCommand = new MapsCommand(_ => this.SetResultAndClose(Result.Cancel), nameof(this.CancelCommand), false);
            this.YesCommand = new MapsCommand(_ => this.SetResultAndClose(Result.Yes), nameof(this.YesCommand), false);
            this.NoCommand = new MapsCommand(_ => this.SetResultAndClose(Result.No), nameof(this.NoCommand), false);
            // Goes through the property setter, so the check box binding is notified on each
            // toggle.
            this.ToggleNotAgainCommand = new MapsCommand(_ => this.IsNotAgainChecked = !this.IsNotAgainChecked, nameof(this.ToggleNotAgainCommand), false);
            // The empty-string fallback covers content of none of the three known types, since
            // Clipboard.SetText rejects null.
            this.CopyToClipboardCommand = new MapsCommand(_ => Clipboard.SetText(this.ContentMessage ?? string.Empty), nameof(this.CopyToClipboardCommand), false);
        }

        private void SetResultAndClose(Result result)
        {
            this.Result = result;
            this.Close();
        }

        public ICommand ToggleNotAgainCommand { get; protected set; }

        public ICommand CopyToClipboardCommand { get; protected set; }

        /// <summary>
        /// The message that the content shows, which CopyToClipboardCommand copies.
        /// </summary>
        private string ContentMessage =>
            (this.Content as ErrorDialogViewModel)?.Message
            ?? (this.Content as SimpleMessageContentViewModel)?.FormattedMessage
            ?? (this.Content as CustomImageMessageContentViewModel)?.Message;

        public ICommand NoCommand { get; protected set; }

        public ICommand YesCommand { get; protected set; }

        public ICommand CancelCommand { get; protected set; }

        public ICommand OkCommand { get; protected set; }

        /// <summary>
        /// Buttons sit on the right unless a caller changes it.
        /// </summary>
        private HorizontalAlignment buttonsAlignment = HorizontalAlignment.Right;


        /// <summary>
        /// The "not again" option stays hidden unless a caller turns it on.
        /// </summary>
        private bool isNotAgainVisible=false;

        public bool IsNotAgainVisible
        {
            get
            {
                return this.isNotAgainVisible;
            }

            set
            {
                this.isNotAgainVisible = value;
                this.OnPropertyChanged(nameof(this.IsNotAgainVisible));
            }
        }

        private bool isNotAgainChecked = false;

        public bool IsNotAgainChecked
        {
            get
            {
                return this.isNotAgainChecked;
            }

            set
            {
                this.isNotAgainChecked = value;
                this.OnPropertyChanged(nameof(this.IsNotAgainChecked));
            }
        }

        public HorizontalAlignment ButtonsAlignment
        {
            get
            {
                return this.buttonsAlignment;
            }

            set
            {
                this.buttonsAlignment = value;
                this.OnPropertyChanged(nameof(this.ButtonsAlignment));
            }
        }


        /// <summary>
        /// The getter casts whatever the base stores. Content set through the base with another
        /// type therefore throws InvalidCastException here.
        /// </summary>
        public TContent Content
        {
            get
            {
                return (TContent)base.Content;
            }

            set
            {
                base.Content = value;
            }
        }
        

        /// <summary>
        /// CancelOnly and Empty add no buttons; the Close preset binds CancelCommand, so it returns
        /// Result.Cancel. CloseClipboard adds a button that copies the message before that Close button.
        /// </summary>
        public void SetButtonPreset(ButtonPreset buttonPreset)
        {
            // There is no default branch, so a preset value not listed here adds no buttons.
            switch (buttonPreset)
            {
                case ButtonPreset.CancelOnly:
                case ButtonPreset.Empty:
                    break;
                case ButtonPreset.OkOnly:
                    this.Buttons.Add(new ButtonViewModel(this.OkCommand) { Text = "OK", IsDefault = true, AutomationId = "MapsUIMapsUIIdentifiersDialogOkButton" });
                    break;
                // Buttons appear in the order they are added, so the default button comes before
                // the cancel button.
                case ButtonPreset.OkCancel:
                    this.Buttons.Add(new ButtonViewModel(this.OkCommand) { Text = "OK", IsDefault = true, AutomationId = "MapsUIMapsUIIdentifiersDialogOkButton" });
                    this.Buttons.Add(new ButtonViewModel(this.CancelCommand) { Text = "Cancel", IsCancel = true , AutomationId = "MapsUIMapsUIIdentifiersDialogCancelButton" });
                    break;
                case ButtonPreset.YesNo:
                    this.Buttons.Add(new ButtonViewModel(this.YesCommand) { Text = "Yes", IsDefault = true, AutomationId = "MapsUIMapsUIIdentifiersDialogYesButton" });
                    this.Buttons.Add(new ButtonViewModel(this.NoCommand) { Text = "No", IsCancel = true, AutomationId = "MapsUIMapsUIIdentifiersDialogNoButton" });
                    break;
                case ButtonPreset.YesNoCancel:
                    this.Buttons.Add(new ButtonViewModel(this.YesCommand) { Text = "Yes", IsDefault = true, AutomationId = "MapsUIMapsUIIdentifiersDialogYesButton" });
                    // With three buttons, No is neither default nor cancel; Cancel takes the
                    // cancel role.
                    this.Buttons.Add(new ButtonViewModel(this.NoCommand) { Text = "No", AutomationId = "MapsUIMapsUIIdentifiersDialogNoButton" });
                    this.Buttons.Add(new ButtonViewModel(this.CancelCommand) { Text = "Cancel", IsCancel = true, AutomationId = "MapsUIMapsUIIdentifiersDialogCancelButton" });
                    break;
                case ButtonPreset.CloseClipboard:
                    this.Buttons.Add(new ButtonViewModel(this.CopyToClipboardCommand) { Text = "Copy to clipboard", AutomationId = "MapsUIMapsUIIdentifiersDialogCopyToClipboardButton" });
                    // C# does not allow falling through a case that has statements, so goto case
                    // jumps to the Close branch.
                    goto case ButtonPreset.Close;
                case ButtonPreset.Close:
                    this.Buttons.Add(new ButtonViewModel(this.CancelCommand) { Text = "Close", IsCancel = true, AutomationId = "MapsUIMapsUIIdentifiersDialogCloseButton" });
                    break;
            }
        }

        /// <summary>
        /// A custom button neither sets Result nor closes the dialog by itself; that depends
        /// entirely on the command passed in.
        /// </summary>
        public void AddCustomButton(string title, ICommand command, bool isDefault, bool isCancel, bool isEnabled, string tooltip, string automationId)
        {
            this.Buttons.Add(new ButtonViewModel(command)
            {
                Text = title,
                IsDefault = isDefault,
                IsCancel = isCancel,
                IsEnabled = isEnabled,
                ToolTip = tooltip,
                AutomationId = automationId
            });
        }
    }
}
