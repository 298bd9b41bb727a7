/*
 * Attached behaviour that lets Enter commit and Escape cancel a text edit on a single-line TextBox
 * or ComboBox. Setting IsUpdateSourceOnEnterEnabled hooks or unhooks a PreviewKeyDown handler.
 * That handler finds the Text binding and either pushes it to the source or reloads it from the
 * source.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;

namespace Maps.Plugins.Views
{
	public static class TextBoxBindingBehavior
	{
		public static readonly DependencyProperty IsUpdateSourceOnEnterEnabled =
				DependencyProperty.RegisterAttached(
					"IsUpdateSourceOnEnterEnabled",
					typeof(bool),
					typeof(TextBoxBindingBehavior),
					new UIPropertyMetadata(false, OnIsUpdateSourceOnEnterEnabled));


		public static bool GetIsUpdateSourceOnEnterEnabled(DependencyObject obj)
		{
			return (bool)obj.GetValue(IsUpdateSourceOnEnterEnabled);
		}

		public static void SetIsUpdateSourceOnEnterEnabled(DependencyObject obj, bool value)
		{
			obj.SetValue(IsUpdateSourceOnEnterEnabled, value);
		}


		private static void OnIsUpdateSourceOnEnterEnabled(DependencyObject sender, DependencyPropertyChangedEventArgs e)
		{
			var control = (FrameworkElement)sender;
			// If this is not a multiline text box
			if (control != null && ((control as TextBoxBase == null) || (((TextBoxBase)control).AcceptsReturn == false)))
			{
				// The callback runs only when the value actually changes, so true and false
				// alternate and at most one handler stays attached.
				var isEnabled = (bool)e.NewValue;

				if (isEnabled)
				{
					control.PreviewKeyDown += textBox_PreviewKeyDown;
				}
				else
				{
					control.PreviewKeyDown -= textBox_PreviewKeyDown;
				}
			}
		}

		private static void textBox_PreviewKeyDown(object sender, KeyEventArgs e)
		{
			// The key is not marked handled, so the control still receives it after the binding is
			// updated.
			if (e.Key == Key.Enter || e.Key == Key.Return)
			{
				var bindingExpression = GetBindingExpression(sender);

				if (bindingExpression != null)
				{
					bindingExpression.UpdateSource();
				}
			}
			else if (e.Key == Key.Escape)
			{
				var bindingExpression = GetBindingExpression(sender);

				if (bindingExpression != null)
				{
					// Escape reloads Text from the source, discarding whatever was typed since the
					// last update.
					bindingExpression.UpdateTarget();
				}
			}
		}

		/// <summary>
		/// An element without a Text binding yields null and the key does nothing. Senders other
		/// than TextBox or ComboBox throw.
		/// </summary>
		private static BindingExpression GetBindingExpression(object sender)
		{
			BindingExpression bindingExpression;
			if (sender is TextBox)
			{
				TextBox textBox = (TextBox)sender;
				bindingExpression = textBox.GetBindingExpression(TextBox.TextProperty);
			}
			else if (sender is ComboBox)
			{
				ComboBox comboBox = (ComboBox)sender;
				bindingExpression = comboBox.GetBindingExpression(ComboBox.TextProperty);
			}
			else
			{
				throw new ArgumentException("Unknown control type linked to textBox_KeyDown");
			}
			return bindingExpression;
		}
	}
}
