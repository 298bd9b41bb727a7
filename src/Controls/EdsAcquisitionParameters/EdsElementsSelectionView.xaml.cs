/*
 * Fills the grid through PeriodicTable.Fill with a toggle button for each symbol it supplies. Each
 * button carries its symbol as command parameter and is bound to the view model's
 * ToggleElementCommand. Whenever the DataContext becomes an EdsElementsSelectionViewModel, the
 * buttons for its SelectedElements are checked, so the grid shows the earlier selection.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using Maps.Plugins.ViewModels.EdsAcquisitionsParameters;

namespace Maps.Plugins.Views.Controls.EdsAcquisitionParameters
{
    public partial class EdsElementsSelectionView : UserControl
    {
        public EdsElementsSelectionView()
        {
            InitializeComponent();
            PeriodicTable.Fill(containingGrid, symbol =>
            {
                var button = new ToggleButton { Content = symbol, CommandParameter = symbol };
                // No Source is given, so the path resolves against the button's inherited
                // DataContext, which is expected to be the view model.
                button.SetBinding(ButtonBase.CommandProperty, new Binding(nameof(EdsElementsSelectionViewModel.ToggleElementCommand)));
                return button;
            });

            DataContextChanged += (sender, args) =>
            {
                var viewModel = DataContext as EdsElementsSelectionViewModel;
                if (viewModel != null)
                {
                    RestoreButtons(viewModel.SelectedElements);
                }
            };
        }

        private void RestoreButtons(List<string> previousElements)
        {
            var elementButtons = new Dictionary<string, ToggleButton>();
            foreach (var child in containingGrid.Children)
            {
                var toggleButton = child as ToggleButton;
                // Only enabled buttons are indexed by their content, and each selected symbol must
                // have one, or the dictionary indexer below throws.
                if (toggleButton != null && toggleButton.IsEnabled)
                {
                    elementButtons.Add((string) toggleButton.Content, toggleButton);
                }
            }

            foreach (var element in previousElements)
            {
                elementButtons[element].IsChecked = true;
            }
        }
    }
}
