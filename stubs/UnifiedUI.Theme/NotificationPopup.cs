// Stand-in for UnifiedUI.Controls.NotificationPopup of the maker's UnifiedUI.Theme library: a small
// borderless window that shows its title above a message, raises Click when clicked and closes
// itself after its display time.
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Threading;

namespace UnifiedUI.Controls
{
	/// <summary>How long a popup stays; the value is the time in seconds.</summary>
	public enum NotificationPopupDurationEnum
	{
		SecondsForMessageTypeMedium = 6
	}

	public class NotificationPopup : Window
	{
		private readonly TextBlock titleText = new TextBlock { Margin = new Thickness(10, 10, 10, 0), FontWeight = FontWeights.Bold, TextWrapping = TextWrapping.Wrap };

		private readonly TextBlock messageText = new TextBlock { Margin = new Thickness(10), TextWrapping = TextWrapping.Wrap };

		public NotificationPopup()
		{
			WindowStyle = WindowStyle.None;
			ResizeMode = ResizeMode.NoResize;
			ShowInTaskbar = false;
			Topmost = true;
			Width = 320;
			Height = 120;
			titleText.SetBinding(TextBlock.TextProperty, new Binding(nameof(Title)) { Source = this });
			Content = new StackPanel { Children = { titleText, messageText } };
			MouseLeftButtonUp += (sender, e) => Click?.Invoke(this, new RoutedEventArgs(ButtonBase.ClickEvent, this));
			Loaded += (sender, e) =>
			{
				var timer = new DispatcherTimer { Interval = TimeSpan.FromSeconds((int)DisplayTime) };
				timer.Tick += (o, args) =>
				{
					timer.Stop();
					Close();
				};
				timer.Start();
			};
		}

		public event RoutedEventHandler Click;

		public string Message
		{
			get => messageText.Text;
			set => messageText.Text = value;
		}

		public NotificationPopupDurationEnum DisplayTime { get; set; } = NotificationPopupDurationEnum.SecondsForMessageTypeMedium;

		/// <summary>A silent popup plays no sound; this stand-in never plays one.</summary>
		public bool IsSilentMode { get; set; }
	}
}
