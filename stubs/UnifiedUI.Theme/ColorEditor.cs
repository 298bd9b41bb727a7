// Stand-in for UnifiedUI.Controls.ColorEditor of the maker's UnifiedUI.Theme library: edits a
// colour and its alpha in percent. Its template (Themes/Generic.xaml) is a text box for the colour
// ("#AARRGGBB" or a colour name) and a slider for the alpha.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace UnifiedUI.Controls
{
	public class ColorEditor : Control
	{
		public static readonly DependencyProperty SelectedColorProperty = DependencyProperty.Register("SelectedColor", typeof(Color), typeof(ColorEditor), new FrameworkPropertyMetadata(Colors.Black, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

		public static readonly DependencyProperty AlphaProperty = DependencyProperty.Register("Alpha", typeof(int), typeof(ColorEditor), new FrameworkPropertyMetadata(100, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

		static ColorEditor()
		{
			DefaultStyleKeyProperty.OverrideMetadata(typeof(ColorEditor), new FrameworkPropertyMetadata(typeof(ColorEditor)));
		}

		public Color SelectedColor
		{
			get => (Color)GetValue(SelectedColorProperty);
			set => SetValue(SelectedColorProperty, value);
		}

		public int Alpha
		{
			get => (int)GetValue(AlphaProperty);
			set => SetValue(AlphaProperty, value);
		}
	}
}
