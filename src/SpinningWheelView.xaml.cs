/*
 * Code-behind for a user control that exposes four dependency properties for its XAML to bind: a
 * Loading flag, a status bubble brush, a severity string and a command for bubble clicks. Their
 * defaults are false, a pink brush, "None" and no command.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace Maps.Plugins.Views
{
  /// <summary>
  /// Interaction logic for SpinningWheel.xaml
  /// </summary>
  public partial class SpinningWheelView : UserControl
  {
    public static readonly DependencyProperty LoadingProperty =
      DependencyProperty.Register("Loading", typeof(bool), typeof(SpinningWheelView), new PropertyMetadata(false));

    /// <summary>
    /// The default brush is a single instance shared by every SpinningWheelView that does not set
    /// its own.
    /// </summary>
    public static readonly DependencyProperty StatusBubbleColorProperty =
      DependencyProperty.Register("StatusBubbleColor", typeof(SolidColorBrush), typeof(SpinningWheelView), new PropertyMetadata(new SolidColorBrush(Colors.Pink)));

    public static readonly DependencyProperty SeverityProperty =
      DependencyProperty.Register("Severity", typeof(string), typeof(SpinningWheelView), new PropertyMetadata("None"));

    public static readonly DependencyProperty BubbleClickedCommandProperty =
      DependencyProperty.Register("BubbleClickedCommand", typeof(ICommand), typeof(SpinningWheelView), new UIPropertyMetadata(default(ICommand)));

    #region properties

    public bool Loading
    {
      get { return (bool)GetValue(LoadingProperty); }
      set { SetValue(LoadingProperty, value); }
    }

    public SolidColorBrush StatusBubbleColor
    {
      get { return (SolidColorBrush)GetValue(StatusBubbleColorProperty); }
      set { SetValue(StatusBubbleColorProperty, value); }
    }

    public string Severity
    {
      get { return (string)GetValue(SeverityProperty); }
      set
      {
        // Only None, Warning and Info are stored. Any other string, including null, is ignored and
        // the old value is kept. XAML and bindings set SeverityProperty directly and bypass this
        // check.
        if (value == "None" || value == "Warning" || value == "Info")
        {
          SetValue(SeverityProperty, value);
        }
      }
    }

    public ICommand BubbleClickedCommand
    {
      get
      {
        return (ICommand)GetValue(BubbleClickedCommandProperty);
      }

      set
      {
        SetValue(BubbleClickedCommandProperty, value);
      }
    }

    #endregion

    public SpinningWheelView()
    {
      InitializeComponent();
    }
  }
}
