/*
 * Code-behind for a Button subclass defined in XAML; the constructor only loads that markup
 * through InitializeComponent, so all appearance and behaviour live there.
 */
using System.Windows;
using System.Windows.Controls;
using Maps.Plugins.ViewModels.MapViewModels;
using WpfTranslationLibrary;
using Common.Quantities;
using Maps.LoggingService;
using Maps.Plugins.Views.Controls;
using Fei.Types;
using Fei.Types.Geometry;

namespace Maps.Plugins.Views
{
  /// <summary>
  /// Interaction logic for ToMicroscopeButton.xaml
  /// </summary>
  public partial class ToMicroscopeButton : Button
  {
    public ToMicroscopeButton()
    {
      InitializeComponent();
    }
  }
}
