using System.Windows;
using System.Windows.Controls;

namespace Maps.Plugins.Views
{
    /// <summary>
    /// Workaround ToolBar that re-applies the style of the ToolBar type.
    /// Can be used instead of ToolBar inside popups/custom window plates.
    /// </summary>
    public class WorkaroundToolBar : ToolBar
    {
        delegate void InvalidateMeasureJob();

        public WorkaroundToolBar()
        {
            Loaded += WorkaroundToolBar_Loaded;
        }

        /// <summary>
        /// Setting Style to the ToolBar type style makes this subclass look like a plain ToolBar,
        /// since a derived type does not pick up the base type's implicit style by itself.
        /// </summary>
        void WorkaroundToolBar_Loaded(object sender, RoutedEventArgs e)
        {
            // FindResource throws when nothing is found rather than returning null, so the null
            // check covers only a resource stored as null.
            var myStyle = (Style)FindResource(typeof(ToolBar));
            if (myStyle != null)
                Style = myStyle;
        }

        public override void OnApplyTemplate()
        {
            // Measure is invalidated again at Background priority, after the current layout pass,
            // so sizing is recomputed once the template is fully applied.
            Dispatcher.BeginInvoke(new InvalidateMeasureJob(InvalidateMeasure), System.Windows.Threading.DispatcherPriority.Background, null);
            base.OnApplyTemplate();
        }
    }
}
