/*
 * Code-behind for the text prompt view: once loaded, it sizes the input box from its
 * SimplePromptViewModel, then focuses the box and selects its text. InitializeSizes expects the
 * DataContext to be that view model already.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;

namespace Maps.Plugins.Views.Services.DialogFactoryService.Dialogs.SimplePrompt.Content
{
    /// <summary>
    /// Interaction logic for SimplePromtView.xaml
    /// </summary>
    public partial class SimplePromptView
    {
        public SimplePromptView()
        {
            InitializeComponent();
        }

        public void InitializeSizes()
        {
            SimplePromptViewModel viewModel = this.DataContext as SimplePromptViewModel;
            // A width of 0 or less falls back to 300; a height of 0 or less leaves the box's own
            // height untouched.
            if (viewModel.Width > 0)
            {
                InputTextBox.Width = viewModel.Width;
            }
            else
            {
                InputTextBox.Width = 300;
            }

            if (viewModel.Height > 0)
            {
                InputTextBox.Height = viewModel.Height;
            }

            // Multiline lets Enter insert new lines, wraps long text and shows a vertical scroll
            // bar only when needed.
            if (viewModel.Multiline)
            {
                InputTextBox.AcceptsReturn = true;
                InputTextBox.TextWrapping = TextWrapping.Wrap;
                InputTextBox.VerticalScrollBarVisibility = ScrollBarVisibility.Auto;
            }
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            Dispatcher.Invoke(new Action(() =>
            {
                InitializeSizes();
                Keyboard.Focus(InputTextBox);
                InputTextBox.SelectAll();
            }), DispatcherPriority.Input);

        }
    }
}
