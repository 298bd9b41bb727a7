/*
 * Queues notification popups onto the UI thread captured at construction and puts each one in the
 * bottom-right corner of the working area of the screen that holds the application's main window.
 * Both Show overloads check that link text and link action come as a pair, then post ShowInternal
 * through the dispatcher, so callers on any thread return at once. ShowInternal builds the popup,
 * appends the link text and wires a click that hides the popup before running the action. It tags
 * the popup with an automation id for its kind and positions it once it has loaded.
 */
using System;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Forms;
using System.Windows.Interop;
using System.Windows.Threading;

using Maps.Common.MessageBox;
using Maps.Plugins.Interfaces.Services.NotificationPopupService;
using Maps.Plugins.Services;

using UnifiedUI.Controls;

using IMessageBoxService = Maps.Plugins.Services.IMessageBoxService;

namespace Maps.Plugins.Views.Services
{
    public class NotificationPopupService : INotificationPopupService
    {
        /// <summary>
        /// Every popup is created through this dispatcher, so the service must be constructed on
        /// the UI thread.
        /// </summary>
        private readonly Dispatcher uiDispatcher;

        public NotificationPopupService()
        {
            // CurrentDispatcher belongs to the calling thread, so a service built on a worker
            // thread would post its popups to that thread instead of the UI thread.
            uiDispatcher = Dispatcher.CurrentDispatcher;
        }

        public void Show(string title, string message)
        {
            // Null text and a null action pass both pair checks, which gives a plain info popup.
            Show(title, message, null, null);
        }

        public void Show(string title, string message, string hyperlinkText, Action hyperlinkAction)
        {
            // Text and action must both be null or both be set; either one alone throws before
            // anything is queued.
            if (hyperlinkText == null && hyperlinkAction != null)
            {
                throw new ArgumentNullException(nameof(hyperlinkAction), "hyperlinkText is not null but hyperlinkAction is null");
            }

            if (hyperlinkText != null && hyperlinkAction == null)
            {
                throw new ArgumentNullException(nameof(hyperlinkText), "hyperlinkAction is not null but hyperlinkText is null");
            }

            // BeginInvoke returns without waiting, so an exception inside ShowInternal is raised
            // on the UI thread rather than to the caller.
            uiDispatcher.BeginInvoke(new Action(() =>
            {
                ShowInternal(title, message, hyperlinkText, hyperlinkAction);
            }));
        }

        private void ShowInternal(string title, string message, string hyperlinkText, Action hyperlinkAction)
        {
            var popup = new NotificationPopup
            {
                Title = title,
                Message = message,
                DisplayTime = NotificationPopupDurationEnum.SecondsForMessageTypeMedium,
                IsSilentMode = true
            };

            // The pair check guarantees that hyperlinkText is not null in this branch.
            if (hyperlinkAction != null)
            {
                popup.Message += Environment.NewLine + Environment.NewLine + hyperlinkText;
                // The whole popup acts as the link: a click hides it first and only then runs the
                // action.
                popup.Click += (o, e) =>
                {
                    ((NotificationPopup)e.Source).Hide();
                    hyperlinkAction.Invoke();
                };
                // A separate automation id for each kind lets UI automation tell link popups from
                // plain ones.
                AutomationProperties.SetAutomationId(popup, "MapsUIMapsUIIdentifiersHyperlinkNotificationPopup");
            }
            else
            {
                AutomationProperties.SetAutomationId(popup, "MapsUIMapsUIIdentifiersInfoNotificationPopup");
            }

            Window mainWin = System.Windows.Application.Current.MainWindow;
            var targetScreen = Screen.FromHandle(new WindowInteropHelper(mainWin).Handle);

            // The actual size is read in Loaded, so the bottom-right corner position uses the
            // popup's final size. The working area is in device pixels and is turned into the
            // device-independent units of Left and Top.
            popup.Loaded += (o, e) =>
            {
                var workingArea = targetScreen.WorkingArea;
                // For example, at 150% scaling a device corner of (1920, 1040) becomes (1280,
                // 693.33) in the units used by Left and Top.
                var bottomRight = PresentationSource.FromVisual(popup).CompositionTarget.TransformFromDevice
                    .Transform(new System.Windows.Point(workingArea.Right, workingArea.Bottom));
                // With a popup 300 units wide, Left = 1280 - 300 = 980, so the right edge meets
                // the edge of the working area.
                popup.Left = bottomRight.X - popup.ActualWidth;
                popup.Top = bottomRight.Y - popup.ActualHeight;
            };

            // Show is non-modal, and the popup's own DisplayTime governs how long it stays.
            popup.Show();
        }
    }
}
