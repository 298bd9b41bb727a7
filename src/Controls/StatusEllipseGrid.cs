/*
 * A Grid that holds a Brush in the FillBrush dependency property and exposes a
 * StatusEllipseGridAutomationPeer to UI Automation. FillBrush defaults to Brushes.Transparent. The
 * CLR getter also maps a stored null to Transparent, although bindings on the property itself
 * still see null.
 */
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using System.Windows.Media;
using Maps.Plugins.Views.AutomationPeers;

namespace Maps.Plugins.Views.Controls
{
    public class StatusEllipseGrid : Grid
    {
        public static readonly DependencyProperty FillBrushProperty;

        public Brush FillBrush
        {
            get
            {
                return (Brush)GetValue(FillBrushProperty) ?? Brushes.Transparent;
            }
            set { SetValue(FillBrushProperty, value); }
        }

        static StatusEllipseGrid()
        {
            FillBrushProperty = DependencyProperty.Register(
                "FillBrush",
                typeof(Brush),
                typeof(StatusEllipseGrid),
                new FrameworkPropertyMetadata(Brushes.Transparent, null)
            );
        }

        public StatusEllipseGrid()
        {
            // Requesting the peer here makes WPF call OnCreateAutomationPeer at construction.
            UIElementAutomationPeer.CreatePeerForElement(this);
        }

        protected override AutomationPeer OnCreateAutomationPeer()
        {
            return new StatusEllipseGridAutomationPeer(this);
        }
    }
}
