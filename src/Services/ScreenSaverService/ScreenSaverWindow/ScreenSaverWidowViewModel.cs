/*
 * View model for the full-screen screen-saver dialog, which shows the remaining job time and the
 * latest acquired tile image. It subscribes to job-director and image-data events when created and
 * removes them again in Close or OnDispose. A newly acquired tile is loaded on the dispatcher and
 * announced through property change, and the dialog closes itself once the job leaves the
 * Acquiring state.
 */
using System;
using System.Windows.Media.Imaging;
using Maps.Common.PerseusBase;
using Maps.Common.Services;
using Maps.Plugins.Interfaces;
using Maps.Plugins.Interfaces.Services;
using Maps.Plugins.Interfaces.Services.ViewLookupService;
using Maps.Plugins.Views.Services.DialogFactoryService.Dialogs;

namespace Maps.Plugins.Views.Services.ScreenSaverService.ScreenSaverWindow
{
    public class ScreenSaverWidowViewModel : FullscreenWindowViewModel
    {
        /// <summary>
        /// Runs once, before the first instance is created, so GetDialogView can build a
        /// ScreenSaverWidowView for this type; registering the same type again would make
        /// Dictionary.Add throw.
        /// </summary>
        static ScreenSaverWidowViewModel()
        {
            var viewLocator = MapsServices.GetService<IViewLookupService>();

            viewLocator.RegisterDialogView<ScreenSaverWidowViewModel>(() => new ScreenSaverWidowView());
        }

        private IAcquisitionJobDirector JobDirector => MapsServices.GetService<IAcquisitionJobDirector>();
        private IImageDataService ImageDataService => MapsServices.GetService<IImageDataService>();
        private IDispatcherService DispatcherService => MapsServices.GetService<IDispatcherService>();
        private ILayersManagerService LayersManagerService => MapsServices.GetService<ILayersManagerService>();

        public ScreenSaverWidowViewModel()
        {
            IsSynchronous = false;

            // These handlers keep this instance reachable from the services until Close or
            // OnDispose removes them.
            JobDirector.TimeRemainingChanged += JobDirector_TimeRemainingChanged;
            JobDirector.StateChanged += JobDirector_StateChanged;
            Title = "Screen saver";

            ImageDataService.TileAcquisitionAcquired += ScreenSaverWidowViewModel_TileAcquisitionAcquired;
        }

        protected override void OnDispose(bool disposing)
        {
            if (disposing)
            {
                if (JobDirector != null)
                {
                    JobDirector.TimeRemainingChanged -= JobDirector_TimeRemainingChanged;
                    JobDirector.StateChanged -= JobDirector_StateChanged;
                }

                if (ImageDataService != null)
                {
                    ImageDataService.TileAcquisitionAcquired -= ScreenSaverWidowViewModel_TileAcquisitionAcquired;
                }
            }

            base.OnDispose(disposing);
        }

        private void ScreenSaverWidowViewModel_TileAcquisitionAcquired(object sender, TileAcquisitionFinishedEventArgs e)
        {
            // The as-cast yields null when the layer is not found or is not a tile layer, and both
            // cases skip the update.
            ITileLayer resultLayer = LayersManagerService.FindLayer(e.TileLayerGuid) as ITileLayer;

            if (resultLayer != null && resultLayer.TilePixelWidth <= 8092)
            {
                // Queued through the dispatcher service, so the bitmap is built there rather than
                // on the thread that raised the event.
                DispatcherService.BeginInvoke(() => UpdateLatestImage(e.FullTileImagePath));
            }
        }

        private void UpdateLatestImage(string fullImagePath)
        {
            // Load Bitmapimage - must be new instance as it's connected with the viewer
            LatestImage = new BitmapImage();
            LatestImage.BeginInit();
            // OnLoad reads the whole file during EndInit, so the file is not held open afterwards.
            LatestImage.CacheOption = BitmapCacheOption.OnLoad;
            LatestImage.UriSource = new Uri(fullImagePath);
            LatestImage.EndInit();

            // The setter is private and raises nothing, so bound views only see the new image
            // after this notification.
            OnPropertyChanged("LatestImage");
        }

        public override void Close()
        {
            // Unsubscribing before base.Close stops late tile or state events from reaching a
            // dialog that is already closing.
            ImageDataService.TileAcquisitionAcquired -= ScreenSaverWidowViewModel_TileAcquisitionAcquired;

            JobDirector.TimeRemainingChanged -= JobDirector_TimeRemainingChanged;
            JobDirector.StateChanged -= JobDirector_StateChanged;

            base.Close();
        }

        private void JobDirector_StateChanged(object sender, EventArgs e)
        {
            if (JobDirector.State != JobState.Acquiring)
            {
                Close();
            }
        }

        private void JobDirector_TimeRemainingChanged(object sender, EventArgs e)
        {
            OnPropertyChanged("RemainingTime");
        }

        /// <summary>
        /// A null remaining time shows as zero rather than leaving the binding empty.
        /// </summary>
        public TimeSpan RemainingTime => JobDirector.TimeRemaining ?? TimeSpan.Zero;

        public BitmapImage LatestImage { get; private set; }
    }
}
