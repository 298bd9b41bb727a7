/*
 * Turns a MessageDialog.DialogIcon into an image resource looked up on the application's main
 * window, so a binding can show a dialog's icon. Only one-way use is supported: ConvertBack throws
 * NotSupportedException.
 */
using System;
using System.Windows;
using System.Windows.Data;
using Maps.Plugins.Interfaces.Services.DialogFactoryService;
using Maps.Plugins.Interfaces.Services.DialogFactoryService.Dialogs;
using MessageDialog = Maps.Plugins.Interfaces.Services.DialogFactoryService.Dialogs.MessageDialog;

namespace Maps.Plugins.Views.Converters
{
    public class MessageImageToImageSourceConverter : IValueConverter
    {
        #region IValueConverter Members

        private Window mainWindow
        {
            get { return Application.Current.MainWindow; }
        }

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The value is unboxed straight to DialogIcon, so null or any other type throws here
            // instead of reaching the default case.
            switch ((MessageDialog.DialogIcon)value)
            {
                case (MessageDialog.DialogIcon.Info):
                    // FindResource searches from the main window up to the application resources
                    // and throws if the key is missing, so each of these keys must be defined
                    // there.
                    return mainWindow.FindResource("status.info.circular.colored.img");
                case (MessageDialog.DialogIcon.Question):
                    return mainWindow.FindResource("status.help.circular.colored.img");
                case (MessageDialog.DialogIcon.Warning):
                    return mainWindow.FindResource("status.warning.circular.colored.img");
                case (MessageDialog.DialogIcon.Error):
                    return mainWindow.FindResource("status.danger.circular.colored.img");
                // None and any undefined enum number give null, so no image is shown.
                case (MessageDialog.DialogIcon.None):
                default:
                    return null;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        #endregion IValueConverter Members
    }
}
