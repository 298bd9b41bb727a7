/*
 * Base user control that turns Visibility changes into a per-instance VisibilityChanged event
 * through a metadata override, and lets subclasses raise Done through SignalDone.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace Maps.Plugins.Views
{
	public class UserControlBase : UserControl
	{
		/// <summary>
		/// The override registered for this type also applies to every subclass, so all of them
		/// report visibility changes.
		/// </summary>
		static UserControlBase()
		{
			// override visibility property
			VisibilityProperty.OverrideMetadata(typeof(UserControlBase), new PropertyMetadata(OnVisibilityChanged));
		}

		public event DependencyPropertyChangedEventHandler VisibilityChanged;

		public event EventHandler Done;

		protected void SignalDone()
		{
			if (Done != null)
			{
				Done(this, EventArgs.Empty);
			}
		}

		private static void OnVisibilityChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			UserControlBase control = (UserControlBase)d;

			if (control.VisibilityChanged != null)
			{
				control.VisibilityChanged(d, e);
			}
		}
	}
}
