using System;
using System.Windows;
using System.Windows.Controls;

namespace Maps.Plugins.Views.Controls.EdsAcquisitionParameters
{
    /// <summary>
    /// Lays out one button per chemical element in the usual 18-column periodic table, with the
    /// lanthanides and actinides in two rows below it.
    /// </summary>
    internal static class PeriodicTable
    {
        /// <summary>
        /// One line per row and one symbol per column; a dot is an empty cell.
        /// </summary>
        private const string Layout =
            "H  .  .  .  .  .  .  .  .  .  .  .  .  .  .  .  .  He\n" +
            "Li Be .  .  .  .  .  .  .  .  .  .  B  C  N  O  F  Ne\n" +
            "Na Mg .  .  .  .  .  .  .  .  .  .  Al Si P  S  Cl Ar\n" +
            "K  Ca Sc Ti V  Cr Mn Fe Co Ni Cu Zn Ga Ge As Se Br Kr\n" +
            "Rb Sr Y  Zr Nb Mo Tc Ru Rh Pd Ag Cd In Sn Sb Te I  Xe\n" +
            "Cs Ba .  Hf Ta W  Re Os Ir Pt Au Hg Tl Pb Bi Po At Rn\n" +
            "Fr Ra .  Rf Db Sg Bh Hs Mt Ds Rg Cn Nh Fl Mc Lv Ts Og\n" +
            ".  .  La Ce Pr Nd Pm Sm Eu Gd Tb Dy Ho Er Tm Yb Lu .\n" +
            ".  .  Ac Th Pa U  Np Pu Am Cm Bk Cf Es Fm Md No Lr .";

        private const double ButtonSize = 32;

        /// <summary>
        /// Adds the rows and columns of the table to the grid, and in each element's cell the
        /// button that createButton makes for the element's symbol.
        /// </summary>
        public static void Fill(Grid grid, Func<string, FrameworkElement> createButton)
        {
            var rows = Layout.Split('\n');
            for (var row = 0; row < rows.Length; row++)
            {
                grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                var symbols = rows[row].Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                for (var column = 0; column < symbols.Length; column++)
                {
                    if (row == 0)
                        grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
                    if (symbols[column] == ".")
                        continue;

                    var button = createButton(symbols[column]);
                    button.Width = ButtonSize;
                    button.Height = ButtonSize;
                    button.Margin = new Thickness(1);
                    Grid.SetRow(button, row);
                    Grid.SetColumn(button, column);
                    grid.Children.Add(button);
                }
            }
        }
    }
}
