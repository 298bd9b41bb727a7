/*
 * Extends ColorButton into a per-element colour swatch that opens a popup holding a
 * predefined-colour list and a ColorPicker. The popup and its content are built on Loaded, wrapped
 * afresh by each ShowColorPicker call and detached on close. Opening snapshots the colour and
 * Alpha; closing without OK restores them. OK sends the colour, or a reset when Alpha is 0, to the
 * EdsElementColorSelectionViewModel. IsReset, armed on open, by Reset and whenever Alpha reaches
 * 0, makes the next SelectedColor change force full opacity and Alpha 100.
 */
using UnifiedUI.Controls;
using System.Collections.Generic;
using UnifiedUI.Theme;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Data;
using System.ComponentModel;
using Maps.Plugins.ViewModels.EdsAcquisitionsParameters;
using UnifiedUI.Theme.Converters;
using UnifiedUI.Theme.Palettes;

namespace Maps.Plugins.Views.Controls.EdsAcquisitionParameters.ElementsWithColors
{
    public class ElementColorButton : ColorButton
    {
        public static readonly DependencyProperty SymbolProperty = DependencyProperty.Register("Symbol", typeof(string), typeof(ElementColorButton), new FrameworkPropertyMetadata(""));
        public string Symbol
        {
            get => (string)GetValue(SymbolProperty);
            set => SetValue(SymbolProperty, value);
        }

        /// <summary>
        /// Text brush for the symbol. It starts as opaque white, and SelectedColorChanged swaps it
        /// between the two theme brushes by colour brightness.
        /// </summary>
        public static readonly DependencyProperty FontBrushProperty = DependencyProperty.Register("FontBrush", typeof(Brush), typeof(ColorButton), new UIPropertyMetadata(new SolidColorBrush(Color.FromRgb(255, 255, 255))));
        public Brush FontBrush
        {
            get => (Brush) GetValue(FontBrushProperty);
            set => SetValue(FontBrushProperty, value);
        }

        /// <summary>
        /// Colours offered as ready-made swatches. PopUp_Opened turns each into a Border whenever
        /// the popup opens with predefined colours displayed.
        /// </summary>
        public static readonly DependencyProperty PredefinedColorsProperty = DependencyProperty.Register("PredefinedColors", typeof(List<Color>), typeof(ElementColorButton), new UIPropertyMetadata(new List<Color>()));
        public List<Color> PredefinedColors
        {
            get => (List<Color>) GetValue(PredefinedColorsProperty);
            set => SetValue(PredefinedColorsProperty, value);
        }

        /// <summary>
        /// When true, the next SelectedColor change is forced to full opacity with Alpha 100, and
        /// the flag then clears.
        /// </summary>
        public bool IsReset { get; set; }

        /// <summary>
        /// Snapshot taken when the popup opens. PopUp_Closed restores it unless OK set
        /// newColorSelected, because the editor bindings change SelectedColor and Alpha live.
        /// </summary>
        private bool newColorSelected;
        private Color initialColor;
        private int initialAlpha;

        /// <summary>
        /// Chosen in SelectedColorChanged: whiteBrush holds ForegroundBrush for dark colours, and
        /// blackBrush holds ForegroundSubLevel3Brush for bright ones.
        /// </summary>
        private readonly Brush whiteBrush;
        private readonly Brush blackBrush;

        public ICollectionView PredefinedColorsView { get; set; }
        /// <summary>
        /// True while a swatch click sets the colour, so SelectedColorChanged keeps that swatch
        /// selected. It is cleared when the mouse leaves the list.
        /// </summary>
        private bool isPredefinedColorAction;
        private List<Border> predefinedColorsList;
        
        /// <summary>
        /// Gap in pixels that PopUp_OffsetUpdate leaves between this button and the popup.
        /// </summary>
        private readonly int margin = 5;
        private ListBox predefinedColorsPanel;

        static ElementColorButton()
        {
            // The default colour is read from the application resource PrioritySecondaryColor when
            // the type is first used, so that resource must exist by then.
            SelectedColorProperty.OverrideMetadata(typeof(ElementColorButton), new UIPropertyMetadata((Color)Application.Current.FindResource("PrioritySecondaryColor"), SelectedColorChanged));
            // Alpha defaults to 0, which here means no colour is assigned: the swatch stays hidden
            // and OK sends a reset.
            AlphaProperty.OverrideMetadata(typeof(ElementColorButton), new PropertyMetadata(0, AlphaChanged));
        }
        
        public ElementColorButton()
        {
            whiteBrush = (SolidColorBrush) FindResource("ForegroundBrush");
            blackBrush = (SolidColorBrush) FindResource("ForegroundSubLevel3Brush");

            Loaded += ElementColorButton_Loaded;
        }

        public override void OnApplyTemplate()
        {
            var displayControl = GetTemplateChild("SelectedColorDisplay") as Border;
            if (displayControl != null)
            {
                var binding = new Binding("SelectedColor")
                {
                    Source = this,
                    Converter = new SolidColorBrushConverter()
                };
                displayControl.SetBinding(Border.BackgroundProperty, binding);
                // Alpha, kept between 0 and 100 by AlphaChanged, drives the swatch Opacity through
                // a multiply converter with parameter 0.01. The binding is two-way, so an opacity
                // written back reaches Alpha too.
                binding = new Binding("Alpha")
                {
                    Mode = BindingMode.TwoWay,
                    Source = this,
                    Converter = new MultiplyConverter(),
                    ConverterParameter = 0.01
                };
                displayControl.SetBinding(OpacityProperty, binding);
            }
        }

        /// <summary>
        /// Relies on ElementColorButton_Loaded having built PopUp and PopUpContent. Each call wraps
        /// the shared content in a new styled UserControl, and the popup is repositioned whenever
        /// that wrapper resizes.
        /// </summary>
        public void ShowColorPicker()
        {
            IsChecked = true;
            Visibility = Visibility.Visible;

            var popUpContainer = new UserControl();
            popUpContainer.Content = PopUpContent;
            popUpContainer.Style = (Style) FindResource("PopOverButtonToolTipStyle");
            popUpContainer.SizeChanged += PopUp_OffsetUpdate;

            PopUp.Child = popUpContainer;
            PopUp.PlacementTarget = this;
            PopUp.Placement = System.Windows.Controls.Primitives.PlacementMode.Center;
            PopUp.AllowsTransparency = true;
            PopUp.IsOpen = true;
            // With StaysOpen false, a click outside closes the popup, which runs PopUp_Closed and
            // rolls back any unconfirmed edit.
            PopUp.StaysOpen = false;
        }

        /// <summary>
        /// Builds a new popup and its content on every Loaded event: a two-column grid with the
        /// predefined-colour list on the left and a ColorPicker on the right.
        /// </summary>
        private void ElementColorButton_Loaded(object sender, RoutedEventArgs e)
        {
            PopUp = new System.Windows.Controls.Primitives.Popup();
            PopUp.Opened += PopUp_Opened;
            PopUp.Closed += PopUp_Closed;

            var contentControl = new ContentControl();
            var grid = new Grid();
            grid.ColumnDefinitions.Add(new ColumnDefinition());
            grid.ColumnDefinitions.Add(new ColumnDefinition());
            grid.RowDefinitions.Add(new RowDefinition());

            predefinedColorsPanel = new ListBox();
            predefinedColorsPanel.BorderThickness = new Thickness(0);
            predefinedColorsPanel.MinWidth = 78;
            predefinedColorsPanel.Margin = new Thickness(0, 0, 8, 0);
            predefinedColorsPanel.ItemContainerStyle = (Style)FindResource("PredefinedColorStyle");
            predefinedColorsPanel.ItemsPanel = (ItemsPanelTemplate)FindResource("PreColorsPanelTemplate");
            predefinedColorsPanel.MouseLeave += PredefinedColors_MouseLeave;
            Grid.SetColumn(predefinedColorsPanel, 0);
            Grid.SetRow(predefinedColorsPanel, 0);
            grid.Children.Add(predefinedColorsPanel);
            var colorPicker = new ColorPicker();
            colorPicker.OkButton.Click += OkButton_Click;
            colorPicker.CancelButton.Click += CancelButton_Click;
            colorPicker.ResetButton.Click += ResetButton_Click;
            // The data context is copied once here, not bound, so the picker keeps the one that
            // was current at load.
            colorPicker.DataContext = DataContext;
            var selectedBinding = new Binding("SelectedColor")
            {
                Mode = BindingMode.TwoWay,
                Source = this
            };
            // Two-way bindings write editor changes straight into SelectedColor and Alpha while
            // the popup is open, which is why PopUp_Opened snapshots both.
            colorPicker.ColorEditor.SetBinding(ColorEditor.SelectedColorProperty, selectedBinding);
            var alphaBinding = new Binding("Alpha")
            {
                Mode = BindingMode.TwoWay,
                Source = this
            };
            colorPicker.ColorEditor.SetBinding(ColorEditor.AlphaProperty, alphaBinding);
            Grid.SetColumn(colorPicker, 1);
            Grid.SetRow(colorPicker, 0);
            grid.Children.Add(colorPicker);
            contentControl.Content = grid;
            PopUpContent = contentControl;
        }

        private void PopUp_Opened(object sender, System.EventArgs e)
        {
            // Makes the next colour change while the popup is open start at full opacity with
            // Alpha 100.
            IsReset = true;
            PopUp_OffsetUpdate(sender, null);
            newColorSelected = false;
            initialColor = SelectedColor;
            initialAlpha = Alpha;

            if (!DisplaysPredefinedColors) { return; }

            // The swatch Borders are rebuilt on every open, so their MouseDown handlers are
            // attached below and removed in PopUp_Closed.
            predefinedColorsList = new List<Border>();
            foreach (var color in PredefinedColors)
            {
                var brush = new SolidColorBrush(color);
                var predefinedColorBorder = new Border()
                {
                    Background = brush,
                    BorderBrush = (SolidColorBrush) FindResource(UnifiedUIBrushes.BackgroundSubLevel3Brush),
                    BorderThickness = new Thickness(1),
                    CornerRadius = new CornerRadius(2),
                    Height = 20,
                    Width = 20,
                    Margin = new Thickness(0)
                };

                //to keep track of the colors that were predefined.
                //a pre-defined color has to maintain the same color values and alpha. 
                //when any action is made on the panel this collection makes sure values are maintained and det correctly updated.
                predefinedColorsList.Add(predefinedColorBorder);
            }

            PredefinedColorsView = CollectionViewSource.GetDefaultView(predefinedColorsList);
            if (predefinedColorsPanel != null)
            {
                predefinedColorsPanel.ItemsSource = PredefinedColorsView;
            }

            if (PredefinedColorsView == null) { return; }

            foreach (Border item in PredefinedColorsView)
            {
                if (item != null)
                {
                    item.MouseDown += ColorBorder_MouseDown;
                    // Preselects the swatch equal to the current colour. Color equality compares
                    // alpha too, so a colour that differs only in A matches no swatch.
                    if (predefinedColorsPanel != null && ((SolidColorBrush)item.Background).Color == SelectedColor)
                    {
                        predefinedColorsPanel.SelectedItem = item;
                    }
                }
            }
        }

        private void ColorBorder_MouseDown(object sender, MouseButtonEventArgs e)
        {
            var border = sender as Border;
            if (border != null)
            {
                // Set before the colour changes, so SelectedColorChanged leaves this swatch
                // selected instead of clearing the list selection.
                isPredefinedColorAction = true;
                //trigger changes
                var color = ((SolidColorBrush)border.Background).Color;
                SetCurrentValue(SelectedColorProperty, color);
                predefinedColorsPanel.SelectedItem = sender;
            }
        }

        private void PredefinedColors_MouseLeave(object sender, MouseEventArgs e)
        {
            isPredefinedColorAction = false;
        }

        private void PopUp_Closed(object sender, System.EventArgs e)
        {
            // The content can have only one visual parent, so it is detached from this wrapper for
            // the next ShowColorPicker to reuse. The check skips wrappers that hold other content.
            if (((UserControl)PopUp.Child).Content == PopUpContent)
            {
                ((UserControl)PopUp.Child).SizeChanged -= PopUp_OffsetUpdate;
                ((UserControl)PopUp.Child).Content = null;
            }

            // Any close without OK, including Cancel or a click outside, reverts the colour and
            // Alpha to the opening snapshot.
            if (!newColorSelected)
            {
                SelectedColor = initialColor;
                Alpha = initialAlpha;
            }

            // The reset armed by PopUp_Opened ends with the popup; only a swatch without a colour
            // keeps it, as AlphaChanged sets it.
            IsReset = Alpha == 0;

            if (Alpha == 0)
            {
                Visibility = Visibility.Hidden;
            }

            if (PredefinedColorsView == null) { return; }

            foreach (Border item in PredefinedColorsView)
            {
                if (item != null)
                {
                    item.MouseDown -= ColorBorder_MouseDown;
                }
            }
        }

        private void OkButton_Click(object sender, RoutedEventArgs e)
        {
            newColorSelected = true;
            var viewModel = DataContext as EdsElementColorSelectionViewModel;
            if (viewModel != null)
            {                
                // The view model gets the symbol with its colour when Alpha is above 0, and
                // otherwise only the symbol, as a reset.
                if (Alpha != 0)
                {                    
                    viewModel.ChangeColorCommand.Execute(new KeyValuePair<string, Color>(Symbol, SelectedColor));
                }
                else
                {
                    viewModel.ResetColorCommand.Execute(Symbol);
                }
            }
            PopUp.IsOpen = false;
        }
        
        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            newColorSelected = false;
            PopUp.IsOpen = false;
        }

        private void ResetButton_Click(object sender, RoutedEventArgs e)
        {
            // Setting Alpha to 0 also arms IsReset through AlphaChanged. The colour itself is
            // kept, and pressing OK afterwards sends a reset.
            IsReset = true;
            Alpha = 0;
            if (predefinedColorsPanel != null)
            {
                predefinedColorsPanel.SelectedItem = null;
            }
        }
        
        protected override void OnClick()
        {
            IsChecked = false;
        }

        /// <summary>
        /// Releasing the left button unchecks and hides the swatch. The event is not marked
        /// handled, so it keeps bubbling.
        /// </summary>
        protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            ReleaseMouseCapture();
            IsChecked = false;
            Visibility = Visibility.Hidden;
        }
        protected override void OnMouseRightButtonUp(MouseButtonEventArgs e)
        {
            ShowColorPicker();
        }        
        
        /// <summary>
        /// With Center placement the popup starts centred on this button, so shifting it by half of
        /// both widths plus margin puts its left edge margin pixels past the button's right edge.
        /// Example: widths 30 and 200 give (30 + 200) / 2 + 5 = 120.
        /// </summary>
        private void PopUp_OffsetUpdate(object sender, SizeChangedEventArgs e)
        {
            PopUp.HorizontalOffset = (ActualWidth + ((UserControl)PopUp.Child).ActualWidth) / 2 + margin;
        }

        private static void SelectedColorChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is ElementColorButton button)
            {
                // A reset sets the colour's A to 255 and Alpha to 100. Assigning SelectedColor
                // re-enters this callback once, and that call stops because the value is then
                // unchanged.
                if (button.IsReset)
                {
                    var color = button.SelectedColor;
                    color.A = 255;
                    button.SelectedColor = color;
                    button.Alpha = 100;
                    button.IsReset = false;
                }
                // A weighted sum of the channels picks the text brush. Example: yellow (255, 255,
                // 0) gives about 236.6, which is above 127, so blackBrush; blue (0, 0, 255) gives
                // about 18.4, so whiteBrush.
                var brightness = button.SelectedColor.R * 0.2126 + button.SelectedColor.G * 0.7152 + button.SelectedColor.B * 0.0722;                
                button.FontBrush = brightness > 127 ? button.blackBrush : button.whiteBrush;

                // A change not made from the swatch list clears the list selection, so no swatch
                // stays highlighted for a colour it no longer matches.
                if (e.NewValue is Color && !button.isPredefinedColorAction && button.predefinedColorsPanel != null)
                { 
                    button.predefinedColorsPanel.SelectedItem = null;
                }
            }
        }


        private static void AlphaChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is ElementColorButton button)
            {
                // Out-of-range values are clamped: 120 becomes 100 and -5 becomes 0.
                // SetCurrentValue re-enters this callback with the clamped value.
                if ((int)e.NewValue < 0)
                {
                    button.SetCurrentValue(AlphaProperty, 0);
                }
                if((int)e.NewValue > 100)
                {
                    button.SetCurrentValue(AlphaProperty, 100);
                }

                // Reaching 0 arms IsReset, so a colour chosen later brings the swatch back at full
                // opacity.
                if(button.Alpha == 0)
                {
                    button.IsReset = true;
                }
            }
        }
    }
}
