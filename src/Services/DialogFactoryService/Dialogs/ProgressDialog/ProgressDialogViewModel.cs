/*
 * Non-modal, asynchronous progress dialog that wraps a content view model of type TContent. It
 * owns a CancellationTokenSource whose token the running work can watch. The Cancel button sets
 * Result to None and requests cancellation without closing. The Send to background button raises
 * SendToBackground and hides the window. Close cancels the token only when CancelOnClose is set,
 * and Dispose closes the dialog and then disposes the token source.
 */
using System;
using System.Threading;
using System.Windows.Input;
using Maps.Common.Services;
using Maps.Plugins.Interfaces;
using Maps.Plugins.Interfaces.Services.DialogFactoryService.Dialogs.ProgressDialog;
using Maps.Plugins.Interfaces.Services.DialogFactoryService.Dialogs.MessageDialog;
using Maps.Plugins.Interfaces.Services.ViewLookupService;
using Maps.Plugins.ViewModels;
using Maps.Plugins.Views.Services.DialogFactoryService.Dialogs.ProgressDialog.Content;
using Maps.Plugins.Views.Properties;
using Maps.Plugins.Interfaces.Services.DialogFactoryService.Dialogs;
using System.Windows.Controls;
using System.Windows;
using Maps.Plugins.Interfaces.Services.ThemeService;
using Maps.Plugins.Interfaces.Services.DialogService;
using Maps.Plugins.Views.Utilities;
using Maps.Plugins.Interfaces.Services;
using Maps.Plugins.Views.Services.DialogFactoryService.Dialogs.Buttons;
using Rendario.Applications.Perseus.Base.Types;

namespace Maps.Plugins.Views.Services.DialogFactoryService.Dialogs.ProgressDialog
{
    public class ProgressDialogViewModel<TContent> : DialogViewModel, IProgressDialogViewModel<TContent>, IDisposable
        where TContent : IViewModel
    {
        private bool isCancelVisible = true;
        private bool isSendToBackgroundVisible = false;

        public event EventHandler SendToBackground;

        static ProgressDialogViewModel()
        {
            // A static constructor runs once for each closed generic type, so the view is
            // registered separately for every TContent used.
            MapsServices.GetService<IViewLookupService>().RegisterView<ProgressDialogViewModel<TContent>>(() => new Views.Services.DialogFactoryService.Dialogs.ProgressDialog.ProgressDialog());
        }

        /// <summary>
        /// Read the token before Dispose: once the source is disposed, reading Token throws
        /// ObjectDisposedException.
        /// </summary>
        public System.Threading.CancellationToken CancellationToken => cancellationTokenSource.Token;

        public bool CancelOnClose { get; set; }


        public ProgressDialogViewModel()
        {
            IsSynchronous = false;
            CancelCommand = new MapsCommand(_ => SetResultToCancelAndClose(), nameof(CancelCommand), false);
            SendToBackgroundCommand = new MapsCommand(_ => SendToBackgroundAndHide(), nameof(SendToBackgroundCommand), false);

            CancelButton = new ButtonViewModel(CancelCommand)
            {
                Text = "Cancel",
                IsDefault = false
            };
            // Send to background is marked as the default button and Cancel is not.
            SendToBackgroundButton = new ButtonViewModel(SendToBackgroundCommand)
            {
                Text = "Send to background",
                IsDefault = true
            };
        }

        private CancellationTokenSource cancellationTokenSource = new CancellationTokenSource();
        private bool disposedValue;

        public IButtonViewModel CancelButton { get; set; }

        public bool IsCancelVisible
        {
            get => isCancelVisible;
            set
            {
                isCancelVisible = value;
                OnPropertyChanged(nameof(IsCancelVisible));
            }
        }

        private void Cancel()
        {
            // The check logs and cancels only the first time, while Canceling is set on every
            // call.
            if (!cancellationTokenSource.IsCancellationRequested)
            {
                Log.Info("ProgressDialogViewModel canceled: " + Title);
                cancellationTokenSource.Cancel();
            }

            Canceling = true;
        }

        public IButtonViewModel SendToBackgroundButton { get; set; }
        public bool IsSendToBackgroundVisible
        {
            get => isSendToBackgroundVisible;
            set
            {
                isSendToBackgroundVisible = value;
                OnPropertyChanged(nameof(IsSendToBackgroundVisible));
            }
        }

        private void SendToBackgroundAndHide()
        {
            SendToBackground?.Invoke(this, EventArgs.Empty);
            // Only hides through HideRequested; the token is not cancelled and the dialog is not
            // closed, so the work keeps running.
            Hide();
        }

        private void SetResultToCancelAndClose()
        {
            // None means no choice was made; if the content later raises Closing,
            // DialogViewModel.OnContentClosing turns it into Cancel.
            Result = Result.None;
            Cancel();
        }

        public override void Close()
        {
            // Cancelling before base.Close means the token is already signalled when Closing
            // handlers run.
            if (CancelOnClose)
                Cancel();
            base.Close();
        }
        
        public ICommand CancelCommand { get; }
        public ICommand SendToBackgroundCommand { get; }
        public override bool AllowClosing { get; set; } = false;

        private bool canceling = false;

        public bool Canceling  
        {
            get => canceling;
            set
            {
                canceling = value;
                OnPropertyChanged("Canceling");
            }
        }

        public new TContent Content
        {
            // Casts the base content; if something assigned a different view model through the
            // base Content property, this cast throws.
            get => (TContent) base.Content;
            set => base.Content = value;
        }
        #region IDisposable Support
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    // Close runs first so CancelOnClose can still cancel the token before the
                    // source is disposed.
                    Close();
                    cancellationTokenSource.Dispose();
                }
                disposedValue = true;
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion
    }
}
