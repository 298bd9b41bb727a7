/*
 * A WPF window that fills a Windows Forms screen. Assigning Screen fires ScreenChanged, which
 * passes the new screen to SwitchScreens; that method moves, sizes and restyles the window to
 * cover the screen's bounds. Setting Screen to null leaves the window as it is.
 */
using System.Windows;
using System.Windows.Forms;

namespace Maps.Plugins.Views.Controls
{
    public class FullscreenWindow : Window
    {
        public static readonly DependencyProperty ScreenProperty =
            DependencyProperty.Register("Screen", typeof(Screen), typeof(FullscreenWindow),
                  new PropertyMetadata(null, ScreenChanged));

        public Screen Screen
        {
            set
            {
                SetValue(ScreenProperty, value);
            }
            get
            {
                return (Screen)GetValue(ScreenProperty);
            }
        }

        private static void ScreenChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var wnd = (FullscreenWindow)d;
            wnd.SwitchScreens((Screen)e.NewValue);
        }

        private void SwitchScreens(Screen screen)
        {
            if (screen != null)
            {
                // A maximized window keeps its bounds until it is restored, so the state is reset
                // before the new position and size are set.
                WindowState = WindowState.Normal;
                var b = screen.Bounds;
                Left = b.Left;
                Top = b.Top;
                Width = b.Width;
                Height = b.Height;
                // With no border and Topmost set, the window covers the whole screen area above
                // other windows.
                WindowStyle = WindowStyle.None;
                Topmost = true;
            }
        }
    }
}
