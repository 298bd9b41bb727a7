/*
 * Base window for a custom chrome template. In Loaded it finds the minimize, restore and close
 * buttons, the restore and maximize images and an optional title label by their part names in the
 * applied template, then wires them to window-state changes. Button visibility is driven by
 * dependency properties: a value set before Loaded is copied when the parts are found, and later
 * changes go through OnPropertyChanged. A left-button press inside the PART_Header grid drags the
 * window when AllowDrag is true. A flag set on Closing keeps the close button from calling Close
 * again.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.ComponentModel;

namespace Maps.Plugins.Views
{
    public class WindowBase : Window
    {
        #region Dependency Property Declarations
        /// <summary>
        /// No metadata is given, so the default is Visibility's default, Visible.
        /// </summary>
        public static DependencyProperty CloseButtonVisibilityProperty = DependencyProperty.Register("CloseButtonVisibility", typeof(Visibility), typeof(WindowBase));
        public static DependencyProperty MinimizeButtonVisibilityProperty = DependencyProperty.Register("MinimizeButtonVisibility", typeof(Visibility), typeof(WindowBase));
        public static DependencyProperty RestoreButtonVisibilityProperty = DependencyProperty.Register("RestoreButtonVisibility", typeof(Visibility), typeof(WindowBase));
        /// <summary>
        /// Dragging is on unless a caller turns it off.
        /// </summary>
        public static DependencyProperty AllowDragProperty = DependencyProperty.Register("AllowDrag", typeof(bool), typeof(WindowBase), new PropertyMetadata(true));
        #endregion

        #region Template Parts
        /// <summary>
        /// These stay null until Loaded runs, and OnPropertyChanged checks for that.
        /// </summary>
        private Button minimizeButton;
        private Button restoreButton;
        private Button closeButton;
        private Image restoreButton_Restore;
        private Image restoreButton_Maximize;
        #endregion

        #region Member Variables
        /// <summary>
        /// Set once the window is closing, so the close button does not close it again
        /// </summary>
        private bool closing = false;
        #endregion

        #region Constructors
        public WindowBase()
        {
            // Nest events to manage template controls
            this.Loaded += this.WindowBase_Loaded;
            this.MouseDown += new MouseButtonEventHandler(this.Window_MouseDown);
            this.Closing += WindowBase_Closing;
        }


        void WindowBase_Closing(object sender, CancelEventArgs e)
        {
            // Set at the first Closing event and never cleared afterwards.
            closing = true;
        }
        #endregion

        #region Window Behaviour
        private void WindowBase_Loaded(object sender, RoutedEventArgs e)
        {
            // Run this code unless the Visual Studio designer is being used
            if (!DesignerProperties.GetIsInDesignMode(this))
            {
                // Grab the template objects
                minimizeButton = (Button)Template.FindName("PART_Minimize", this);
                minimizeButton.Click += new RoutedEventHandler(MinimizeButtonClick);
                // Copies the current value, because a change made before Loaded found no button to
                // update.
                minimizeButton.Visibility = MinimizeButtonVisibility;

                restoreButton = (Button)Template.FindName("PART_Restore", this);
                restoreButton.Click += new RoutedEventHandler(RestoreButtonClick);
                restoreButton.Visibility = RestoreButtonVisibility;

                restoreButton_Restore = (Image)Template.FindName("IMG_Restore", this);
                // This is only the starting state; UpdateRestoreButtonState at the end corrects it
                // for a window that is already maximized.
                restoreButton_Restore.Visibility = Visibility.Collapsed;
                restoreButton_Maximize = (Image)Template.FindName("IMG_Maximize", this);
                restoreButton_Maximize.Visibility = Visibility.Visible;

                closeButton = (Button)Template.FindName("PART_Close", this);
                closeButton.Click += new RoutedEventHandler(CloseButtonClick);
                closeButton.Visibility = CloseButtonVisibility;

                //double-click on the title label of the window maximizes or restores it
                Label titleLabel = Template.FindName("PART_Title", this) as Label;

                if (titleLabel != null)
                {
                    // A double-click on the title runs the same toggle as the restore button.
                    titleLabel.MouseDoubleClick += new MouseButtonEventHandler(RestoreButtonClick);
                }


                UpdateRestoreButtonState();
            }
        }
        #endregion

        #region Dependency Property Changed Event
        /// <summary>
        /// Runs for every dependency property change on the window, so each check compares the
        /// property identity. Changes that arrive before Loaded are skipped here and applied there.
        /// </summary>
        protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(e);

            if (e.Property.Equals(CloseButtonVisibilityProperty))
            {
                if (closeButton != null)
                    closeButton.Visibility = CloseButtonVisibility;
            }

            if (e.Property.Equals(RestoreButtonVisibilityProperty))
            {
                if (restoreButton != null)
                    restoreButton.Visibility = RestoreButtonVisibility;
            }

            if (e.Property.Equals(MinimizeButtonVisibilityProperty))
            {
                if (minimizeButton != null)
                    minimizeButton.Visibility = MinimizeButtonVisibility;
            }
        }
        #endregion

        /// <summary>
        /// A maximized window shows the restore icon, and any other state shows the maximize icon.
        /// It is called only from Loaded and RestoreButtonClick, so the icons follow WindowState
        /// only for changes made through those paths.
        /// </summary>
        private void UpdateRestoreButtonState()
        {
            if (WindowState == WindowState.Maximized)
            {
                restoreButton_Restore.Visibility = Visibility.Visible;
                restoreButton_Maximize.Visibility = Visibility.Collapsed;
            }
            else
            {
                restoreButton_Restore.Visibility = Visibility.Collapsed;
                restoreButton_Maximize.Visibility = Visibility.Visible;
            }
        }
        #region MenuButton EventHandlers
        /// <summary>
        /// Minimizes the Window
        /// </summary>
        /// <param name="sender">Button that fired the event</param>
        /// <param name="e">EventArgs passed by Sender</param>
        private void MinimizeButtonClick(object sender, RoutedEventArgs e)
        {
            e.Handled = true;
            WindowState = WindowState.Minimized;
        }

        /// <summary>
        /// Maximizes the window, or restores it to normal size
        /// </summary>
        /// <param name="sender">Button that fired the event</param>
        /// <param name="e">EventArgs passed by Sender</param>
        private void RestoreButtonClick(object sender, RoutedEventArgs e)
        {
            e.Handled = true;
            // Normal becomes Maximized. Maximized, or any other state, becomes Normal.
            if (WindowState.Equals(WindowState.Normal))
            {
                WindowState = WindowState.Maximized;
            }
            else
            {
                WindowState = WindowState.Normal;
            }
            UpdateRestoreButtonState();
        }

        /// <summary>
        /// Closes the window
        /// </summary>
        /// <param name="sender">Button that fired the event</param>
        /// <param name="e">EventArgs passed by Sender</param>
        private void CloseButtonClick(object sender, RoutedEventArgs e)
        {
            // WPF throws InvalidOperationException when Close is called on a window that is
            // already closing.
            if (closing == false) //prevents closing a window again while it is already closing
            {
                e.Handled = true;
                Close();
            }
        }
        #endregion

        #region Event Handlers
        private void Window_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // DragMove needs the left button to be pressed, which this check ensures.
            if (AllowDrag && e.LeftButton == MouseButtonState.Pressed)
            {
                // PART_Header must exist whenever dragging is allowed.
                Grid headerArea = (Grid)Template.FindName("PART_Header", this);
                Point pos = e.GetPosition(headerArea);
                // Example: with a header 800 by 30, a press at (100, 12) starts a drag and one at
                // (100, 45) does not.
                if (pos.X >= 0 && pos.X < headerArea.ActualWidth && pos.Y >= 0 && pos.Y < headerArea.ActualHeight)
                {
                    DragMove();
                }
            }
        }
        #endregion

        #region Public Properties
        public Visibility CloseButtonVisibility
        {
            get { return (Visibility)GetValue(CloseButtonVisibilityProperty); }
            set { SetValue(CloseButtonVisibilityProperty, value); }
        }

        public Visibility MinimizeButtonVisibility
        {
            get { return (Visibility)GetValue(MinimizeButtonVisibilityProperty); }
            set { SetValue(MinimizeButtonVisibilityProperty, value); }
        }

        public Visibility RestoreButtonVisibility
        {
            get { return (Visibility)GetValue(RestoreButtonVisibilityProperty); }
            set { SetValue(RestoreButtonVisibilityProperty, value); }
        }

        public bool AllowDrag
        {
            get { return (bool)GetValue(AllowDragProperty); }
            set { SetValue(AllowDragProperty, value); }
        }
        #endregion

    }
}
