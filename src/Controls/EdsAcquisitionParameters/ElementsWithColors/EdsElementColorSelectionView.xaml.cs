/*
 * Fills the grid through PeriodicTable.Fill with an ElementButton for each symbol, then restores
 * the buttons from an EdsElementColorSelectionViewModel when the control loads. Disabled elements
 * are disabled, selected ones are checked and saved colours are reapplied. Restoring runs on
 * Loaded, so a DataContext change after loading does not re-run it.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using Maps.Plugins.ViewModels.EdsAcquisitionsParameters;

namespace Maps.Plugins.Views.Controls.EdsAcquisitionParameters.ElementsWithColors
{
    public partial class EdsElementColorSelectionView : UserControl
    {
        public EdsElementColorSelectionView()
        {
            InitializeComponent();
            PeriodicTable.Fill(containingGrid, symbol => new ElementButton { Symbol = symbol });

            this.Loaded += (sender, args) =>
            {
                var viewModel = DataContext as EdsElementColorSelectionViewModel;
                if (viewModel != null)
                {
                    RestoreButtons(viewModel.SelectedElements, viewModel.ElementColors, viewModel.DisabledElements);
                }
            };
        }

        private void RestoreButtons(List<string> selectedElements, Dictionary<string, System.Windows.Media.Color> elementColors, List<string> disabledElements)
        {
            var elementButtons = new Dictionary<string, ElementButton>();
            foreach (var child in containingGrid.Children)
            {
                if (child is ElementButton elementButton && elementButton.Content != null)
                {
                    // A disabled symbol is disabled and kept out of the lookup, so any selection
                    // or colour saved for it is ignored below.
                    if (disabledElements.Contains(elementButton.ElementToggleButton.Content.ToString()))
                    {
                        elementButton.IsEnabled = false;
                    }
                    else if(elementButton.ElementToggleButton.Content != null)
                    {
                        elementButtons.Add(elementButton.ElementToggleButton.Content.ToString(), elementButton);
                    }
                }
            }

            foreach (var element in selectedElements)
            {
                // Symbols without an enabled button are skipped.
                if (elementButtons.ContainsKey(element))
                {
                    elementButtons[element].IsChecked = true;
                }
            }

            // Colours are applied after checking, because ElementButton.SelectedColor shows the
            // swatch only for an element that is already checked.
            foreach (var element in elementColors)
            {
                if (elementButtons.ContainsKey(element.Key))
                {
                    elementButtons[element.Key].SelectedColor = element.Value;
                }
            }
        }
    }
}
