/*
 * Code-behind for a Button subclass whose look and behaviour come from its XAML, which the
 * constructor loads through InitializeComponent.
 */
using System.Windows;
using System.Windows.Controls;
using Maps.Plugins.ViewModels.MapViewModels;
using WpfTranslationLibrary;
using Common.Quantities;

namespace Maps.Plugins.Views
{
  /// <summary>
  /// Interaction logic for FromMicroscopeButton.xaml
  /// </summary>
  public partial class FromMicroscopeButton : Button
  {
    public FromMicroscopeButton()
    {
      InitializeComponent();
    }
  }
}
