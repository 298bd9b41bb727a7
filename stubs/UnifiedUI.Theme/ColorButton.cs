// Stand-in for UnifiedUI.Controls.ColorButton of the maker's UnifiedUI.Theme library: a toggle
// button that shows a colour, its alpha in percent, and carries the popup its derived buttons open.
// Its template (Themes/Generic.xaml) shows the colour in a Border named SelectedColorDisplay.
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Media;

namespace UnifiedUI.Controls
{
	public class ColorButton : ToggleButton
	{
		public static readonly DependencyProperty SelectedColorProperty = DependencyProperty.Register("SelectedColor", typeof(Color), typeof(ColorButton), new PropertyMetadata(Colors.Transparent));

		public static readonly DependencyProperty AlphaProperty = DependencyProperty.Register("Alpha", typeof(int), typeof(ColorButton), new PropertyMetadata(100));

		public static readonly DependencyProperty DisplaysPredefinedColorsProperty = DependencyProperty.Register("DisplaysPredefinedColors", typeof(bool), typeof(ColorButton), new PropertyMetadata(false));

		static ColorButton()
		{
			DefaultStyleKeyProperty.OverrideMetadata(typeof(ColorButton), new FrameworkPropertyMetadata(typeof(ColorButton)));
		}

		public Color SelectedColor
		{
			get => (Color)GetValue(SelectedColorProperty);
			set => SetValue(SelectedColorProperty, value);
		}

		/// <summary>Opacity of the colour in percent, 0 to 100.</summary>
		public int Alpha
		{
			get => (int)GetValue(AlphaProperty);
			set => SetValue(AlphaProperty, value);
		}

		public bool DisplaysPredefinedColors
		{
			get => (bool)GetValue(DisplaysPredefinedColorsProperty);
			set => SetValue(DisplaysPredefinedColorsProperty, value);
		}

		public Popup PopUp { get; set; }

		public object PopUpContent { get; set; }
	}
}
