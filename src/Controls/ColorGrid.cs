/*
 * A Grid that holds a Brush in the ColorBrush dependency property and supplies a
 * ColorGridAutomationPeer as its UI Automation peer. ColorBrush defaults to Brushes.Transparent.
 * The CLR getter also turns a stored null into Transparent, while bindings that read the property
 * directly still see the null.
 */
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using System.Windows.Media;
using Maps.Plugins.Views.AutomationPeers;

namespace Maps.Plugins.Views.Controls
{
    public class ColorGrid : Grid
    {
        public static readonly DependencyProperty ColorBrushProperty;

        public Brush ColorBrush
        {
            get
            {
                return (Brush)GetValue(ColorBrushProperty) ?? Brushes.Transparent;
            }
            set { SetValue(ColorBrushProperty, value); }
        }

        static ColorGrid()
        {
            ColorBrushProperty = DependencyProperty.Register(
                "ColorBrush",
                typeof(Brush),
                typeof(ColorGrid),
                new FrameworkPropertyMetadata(Brushes.Transparent, null)
            );
        }

        public ColorGrid()
        {
            // Asks WPF for the peer at construction, which calls OnCreateAutomationPeer below; the
            // result is not kept here.
            UIElementAutomationPeer.CreatePeerForElement(this);
        }

        protected override AutomationPeer OnCreateAutomationPeer()
        {
            return new ColorGridAutomationPeer(this);
        }
    }
}
