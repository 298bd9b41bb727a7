/*
 * Message dialog with simple message content whose default button starts a countdown when the
 * dialog is shown.
 */
namespace Maps.Plugins.Views.Services.DialogFactoryService.Dialogs.MessageDialog
{
    using System;
    using System.Linq;

    using Maps.Plugins.Interfaces.Services.DialogFactoryService.Dialogs.MessageDialog;
    using Maps.Plugins.Interfaces.Services.DialogFactoryService.Dialogs.MessageDialog.Contents;
    using Maps.Plugins.Views.Services.DialogFactoryService.Dialogs.MessageDialog.Contents;

    public class MessageDialogWithDefaultTimerViewModel : MessageDialogViewModel<ISimpleMessageContentViewModel>, IMessageDialogWaitTime
    {
        public MessageDialogWithDefaultTimerViewModel(string title, string message, ButtonPreset buttons, DialogIcon dialogIcon, int waitTime)
        {
            this.Title = title;
            // The wait time is given in whole seconds, for example 10 becomes 00:00:10.
            this.WaitTime = TimeSpan.FromSeconds(waitTime);
            this.Content = new SimpleMessageContentViewModel { Message = message, DialogIcon = dialogIcon };

            this.SetButtonPreset(buttons);
        }

        
        public TimeSpan WaitTime { get; set; }


        /// <summary>
        /// This method hides the base ShowDialog with new, so the timer starts only when it is
        /// called through this type. First throws InvalidOperationException when no button is
        /// default, as with the Close, CloseClipboard, CancelOnly and Empty presets.
        /// </summary>
        public new Result ShowDialog()
        {
            var defaultButton = this.Buttons.First(x => x.IsDefault);
            // The countdown is started before the base dialog is shown.
            defaultButton.StartTimer(this.WaitTime);

            return base.ShowDialog();
        }
    }
}
