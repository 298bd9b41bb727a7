/*
 * Pairs an element toggle button with an ElementColorButton swatch and keeps the two in step.
 * Checking the element shows its swatch if it has a colour, and unchecking hides it. A right-click
 * selects the element and opens the colour picker. A left-button release on the control deselects
 * it through the view model command.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
namespace Maps.Plugins.Views.Controls.EdsAcquisitionParameters.ElementsWithColors
{
    public partial class ElementButton : UserControl
    {
        /// <summary>
        /// Defaults to an empty string. EdsElementColorSelectionView sets it per element, and its
        /// RestoreButtons looks buttons up by the toggle content this produces.
        /// </summary>
        public static readonly DependencyProperty SymbolProperty = DependencyProperty.Register("Symbol", typeof(string), typeof(ElementButton), new FrameworkPropertyMetadata("", SymbolChanged));
        public string Symbol
        {
            get => (string)GetValue(SymbolProperty);
            set => SetValue(SymbolProperty, value);
        }

        public bool IsChecked
        {
            get => ElementToggleButton.IsChecked != null && ElementToggleButton.IsChecked.Value;
            set
            {
                // Checking sets both inner buttons but does not itself make the colour button
                // visible.
                ElementColorButton.IsChecked = value;
                ElementToggleButton.IsChecked = value;
            }
        }

        public Color SelectedColor
        {
            get => ElementColorButton.SelectedColor;
            set
            {
                // Arming IsReset first makes the ElementColorButton turn the new colour fully
                // opaque with Alpha 100, so a stored colour with A 0 comes back opaque. The swatch
                // appears only if the element is already checked.
                ElementColorButton.IsReset = true;
                ElementColorButton.SelectedColor = value;
                if (IsChecked) { ElementColorButton.Visibility = Visibility.Visible; }
            }
        }

        /// <summary>
        /// The symbol is the toggle button's content and command parameter, and the colour
        /// button's symbol.
        /// </summary>
        private static void SymbolChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var elementButton = (ElementButton)d;
            elementButton.ElementToggleButton.Content = e.NewValue;
            elementButton.ElementToggleButton.CommandParameter = e.NewValue;
            elementButton.ElementColorButton.Symbol = (string)e.NewValue;
        }

        public ElementButton()
        {
            InitializeComponent();
            ElementToggleButton.Click += ElementToggleButton_Click;
            ElementToggleButton.MouseRightButtonUp += ElementToggleButton_MouseRightButtonUp;
            MouseLeftButtonUp += ElementButton_MouseLeftButtonUp;
        }
        
        private void ElementToggleButton_Click(object sender, RoutedEventArgs e)
        {
            if (ElementToggleButton.IsChecked != null)
            {
                if (ElementToggleButton.IsChecked == true)
                {
                    // Alpha 0 means no colour has been chosen, so checking such an element leaves
                    // the swatch hidden.
                    if (ElementColorButton.Alpha != 0)
                    {
                        ElementColorButton.IsChecked = true;
                        ElementColorButton.Visibility = Visibility.Visible;
                    }
                }
                else
                {
                    ElementColorButton.IsChecked = false;
                    ElementColorButton.Visibility = Visibility.Hidden;
                }
            }
        }

        private void ElementToggleButton_MouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
            // The command runs only when the element is not yet selected, so a right-click selects
            // it without toggling a selected one off. The picker then opens.
            if (ElementToggleButton.IsChecked == null || ElementToggleButton.IsChecked == false)
            {
                ElementToggleButton.Command.Execute(ElementToggleButton.CommandParameter);
            }
            ElementToggleButton.IsChecked = true;
            ElementColorButton.ShowColorPicker();
        }

        private void ElementButton_MouseLeftButtonUp(object sender, RoutedEventArgs e)
        {
            // Any left-button release reaching the control unchecks the toggle and then runs its
            // command for this symbol.
            ElementToggleButton.IsChecked = false;
            ElementToggleButton.Command.Execute(ElementToggleButton.CommandParameter);
        }
    }
}
