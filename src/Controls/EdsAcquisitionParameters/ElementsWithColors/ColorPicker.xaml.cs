/*
 * Only loads its XAML layout; ElementColorButton wires its OK, Cancel and Reset buttons and its
 * editor.
 */
using System.Windows.Controls;
namespace Maps.Plugins.Views.Controls.EdsAcquisitionParameters.ElementsWithColors
{
    public partial class ColorPicker : UserControl
    {
        public ColorPicker()
        {
            InitializeComponent();
        }
    }
}
