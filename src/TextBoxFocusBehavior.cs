/*
 * Attached behaviour that selects all text when an editor gains focus, including the inner text
 * box of a ComboBox or a templated control. The handlers are attached to the inner TextBox itself,
 * so in them the sender is that TextBox. A first click on an unfocused box only focuses it, which
 * stops the click from placing the caret and undoing the selection.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Maps.Plugins.Views
{
	public static class TextBoxFocusBehavior
	{
		public static readonly DependencyProperty IsSelectAllEnabled =
				DependencyProperty.RegisterAttached(
					"IsSelectAllEnabled",
					typeof(bool),
					typeof(TextBoxFocusBehavior),
					new UIPropertyMetadata(false, OnIsSelectAllEnabled));

		public static bool GetIsSelectAllEnabled(DependencyObject obj)
		{
			return (bool)obj.GetValue(IsSelectAllEnabled);
		}

		public static void SetIsSelectAllEnabled(DependencyObject obj, bool value)
		{
			obj.SetValue(IsSelectAllEnabled, value);
		}

		private static void OnIsSelectAllEnabled(DependencyObject sender, DependencyPropertyChangedEventArgs e)
		{
			var tb = GetTextbox(sender);

			// Before the template is applied the part lookup finds nothing, so the lookup is
			// repeated once the control has loaded.
			var control = sender as Control;
			if (tb == null && control != null && !control.IsLoaded)
			{
				// Declared first so the lambda can refer to itself and unsubscribe after one run;
				// it then replays this callback with the original arguments.
				RoutedEventHandler onLoaded = null;
				onLoaded = (s, args) =>
				{
					control.Loaded -= onLoaded;
					OnIsSelectAllEnabled(sender, e);
				};
				control.Loaded += onLoaded;
				return;
			}

			// Only apply to TextBoxes
			if (tb != null)
			{
				// Bind or unbind the appropriate event
				var isSelectAllEnabled = (bool)e.NewValue;
				if (isSelectAllEnabled)
				{
					tb.GotFocus += new RoutedEventHandler(tb_GotFocus);
					tb.PreviewMouseLeftButtonDown += tb_PreviewMouseLeftButtonDown;
				}
				else
				{
					tb.GotFocus -= new RoutedEventHandler(tb_GotFocus);
					tb.PreviewMouseLeftButtonDown -= tb_PreviewMouseLeftButtonDown;
				}
			}
		}

		private static TextBox GetTextbox(object sender)
		{
			TextBox tb;
			if (sender is TextBox)
			{
				tb = (TextBox)sender;
			}
			else if (sender is ComboBox)
			{
				ComboBox comboBox = (ComboBox)sender;
				tb = (TextBox)comboBox.FindChild("PART_EditableTextBox", typeof(TextBox));
			}
			else if (sender is Control)
			{
				Control control = (Control)sender;
				// Other controls are expected to name their inner text box PART_TextBox in their
				// template; if there is none, the result is null and nothing is hooked.
				tb = (TextBox)control.FindChild("PART_TextBox", typeof(TextBox));
			}
			else
			{
				throw new ArgumentException("Unknown control type linked to textBox_GotFocus");
			}
			return tb;
		}

		private static void tb_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
		{
			var tb = GetTextbox(sender);
			if (!tb.IsKeyboardFocusWithin)
			{
				tb.Focus();
				// Marking the press as handled is what keeps the selection made by GotFocus.
				e.Handled = true;
			}
		}

		private static void tb_GotFocus(object sender, RoutedEventArgs e)
		{
			var tb = GetTextbox(sender);
			tb.SelectAll();
		}
	}
}
