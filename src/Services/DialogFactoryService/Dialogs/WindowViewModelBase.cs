/*
 * Shared base for window and dialog view models: it holds a title and a content view model and
 * drives a two-step close. Close marks IsClosing and raises Closing. SetClosed finishes the close
 * by notifying the content, setting IsClosed and raising Closed. When the content implements
 * IClosing, its Closing event is forwarded through OnContentClosing into Close.
 */
using System;
using System.Windows.Input;
using Maps.Common.Services;
using Maps.Plugins.Interfaces;
using Maps.Plugins.Interfaces.Services;
using Maps.Plugins.Interfaces.Services.DialogFactoryService.Dialogs;
using Maps.Plugins.Interfaces.Services.DialogService;
using Maps.Plugins.ViewModels;
using Rendario.Applications.Perseus.Base.Interfaces;
using Maps.Plugins.Views.Properties;

namespace Maps.Plugins.Views.Services.DialogFactoryService.Dialogs
{
    public abstract class WindowViewModelBase : ViewModelBase, IWindowViewModelBase
    {
        private IViewModel content;

        public abstract bool IsModal { get; set; }

        /// <summary>
        /// Both services are looked up through MapsServices on every access, not cached.
        /// </summary>
        protected IDialogService dialogService => MapsServices.GetService<IDialogService>();
        protected ITranslationService translationService => MapsServices.GetService<ITranslationService>();

        private string title="";
        public bool IsSynchronous { get; set; } = true;
        public virtual bool AllowClosing { get; set; } = true;

        protected WindowViewModelBase()
        {
            CloseCommand = new MapsCommand(_ => Close(), nameof(CloseCommand), false);
        }

        protected override void OnDispose(bool disposing)
        {
            if (disposing && content != null)
            {
                if (content is IClosing c)
                    c.Closing -= Content_Closing;
            }
            base.OnDispose(disposing);
        }

        public ICommand CloseCommand { get; }

        public string Title
        {
            get => title;
            set
            {
                title = value;
                OnPropertyChanged(nameof(Title));
            }
        }

        public virtual IViewModel Content
        {
            get => content;
            set
            {
                // The old content is unsubscribed before the new one is subscribed. New content
                // that is already closing closes the window at once.
                if (content != null && content is IClosing c)
                    c.Closing -= Content_Closing;
                content = value;
                if (content != null && content is IClosing d)
                {
                    d.Closing += Content_Closing;
                    if (d.IsClosing)
                        Close();
                }

                OnPropertyChanged(nameof(Content));
            }
        }

        private void Content_Closing(object sender, EventArgs e)
        {
            // The hook runs before Close, so a subclass such as DialogViewModel can settle Result
            // before Closing is raised.
            OnContentClosing();
            Close();
        }

        protected virtual void OnContentClosing()
        {
        }


        public event EventHandler HideRequested;

        public virtual void Hide()
        {
            HideRequested?.Invoke(this, EventArgs.Empty);
        }


        public virtual void Close()
        {
            // Each call raises Closing again, and IsClosed stays false until SetClosed.
            Log.Trace("Close window " + Title);
            IsClosing = true;
            Closing?.Invoke(this, EventArgs.Empty);
        }

        public virtual void SetClosed()
        {
            // The content is reset first. Closed is raised last, after IsClosed and IsClosing hold
            // their final values.
            if (Content != null && Content is IClosing d)
                d.SetClosed();
            IsClosed = true;
            IsClosing = false;
            Closed?.Invoke(this, EventArgs.Empty);
        }

        public event EventHandler Closing;

        public bool IsClosing { get; protected set; } = false;


        public event EventHandler Closed;

        public bool IsClosed { get; set; } = false;
    }
}
