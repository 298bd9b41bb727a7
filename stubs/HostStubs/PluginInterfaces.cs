// Stand-ins for the host's plug-in interfaces (Maps.Plugins.Interfaces and its Services
// namespaces): the services the host hands to its plug-ins, with only the members the library
// calls. The host implements them; the library implements the dialog, view-lookup, screen-saver and
// notification services itself.
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace Maps.Plugins.Interfaces
{
	/// <summary>Marks a view model.</summary>
	public interface IViewModel
	{
	}

	public interface IMapsAsyncCommand : ICommand
	{
	}

	public interface ILookupTableService
	{
		LinearGradientBrush CreateGradientBrush(string lut, double min, double max);
	}

	public interface ITileLayer
	{
		int TilePixelWidth { get; }
	}
}

namespace Maps.Plugins.Interfaces.Logging
{
	public interface ILayerDependant
	{
		string GetCurrentLayerName();
	}

	public interface ICollectionItem
	{
		string GetUserFriendlyName();
	}
}

namespace Maps.Plugins.Interfaces.Controls
{
	public interface IMenuItem
	{
		Control MenuControl { get; }
		string MenuItemPath { get; }
	}

	public interface IMenuPluginContainer
	{
		IEnumerable<IMenuItem> GetItemsForMenu(string menuName, Guid menuGuid);
		void ReleaseItemsForMenu(string menuName, IList<IMenuItem> items);
	}
}

namespace Maps.Plugins.Interfaces.Services
{
	public interface IViewerSuspendService
	{
		IDisposable SuspendDrawing(string reason);
	}

	public interface IProjectAutoSaveService
	{
		IDisposable SuspendProjectAutoSave(string reason);
	}

	public interface ITranslationService
	{
	}

	public interface IScreenSaverService
	{
	}

	public class TileAcquisitionFinishedEventArgs : EventArgs
	{
		public Guid TileLayerGuid { get; set; }
		public string FullTileImagePath { get; set; }
	}

	public interface IImageDataService
	{
		event EventHandler<TileAcquisitionFinishedEventArgs> TileAcquisitionAcquired;
	}

	public interface IDispatcherService
	{
		void BeginInvoke(Action action);
	}

	public interface ILayersManagerService
	{
		object FindLayer(Guid layerGuid);
	}
}

namespace Maps.Plugins.Interfaces.Services.ThemeService
{
	/// <summary>Holds the namespace, which the library imports and uses nothing of.</summary>
	internal static class NamespaceMarker
	{
	}
}

namespace Maps.Plugins.Interfaces.Services.NotificationPopupService
{
	public interface INotificationPopupService
	{
		void Show(string title, string message);
		void Show(string title, string message, string hyperlinkText, Action hyperlinkAction);
	}
}

namespace Maps.Plugins.Interfaces.Services.BugreportService
{
	public interface IBugReportService
	{
		string UserBugReportsPath { get; }
		bool IsOnlineBugReportEnabled { get; }
		void SendReport(string bugReportPath);
		string GenerateBugReport(string comment, bool includeProject);
	}
}

namespace Maps.Plugins.Interfaces.Services.ViewLookupService
{
	/// <summary>Finds the view (a Control) or dialog window registered for a view model's type.</summary>
	public interface IViewLookupService
	{
		void RegisterView<T>(Func<Control> viewCreator);
		void RegisterDialogView<T>(Func<Window> viewCreator);
		Control GetView(object viewModel);
		Window GetDialogView(object viewModel);
	}
}
