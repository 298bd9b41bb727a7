using System.Windows;
using Maps.Common.Services;
using Maps.Common.Services.Logging;
using Maps.Plugins.Interfaces.Services.DialogFactoryService;
using Maps.Plugins.Interfaces.Services.DialogService;
using Maps.Plugins.Interfaces.Services.ViewLookupService;
using Maps.Plugins.Views.Services.DialogService;
using Maps.Plugins.Views.Services.ViewLookupService;

namespace Maps.Plugins.Views.Example
{
	/// <summary>
	/// Does the host's part: registers the services in MapsServices, shows a main window, and then
	/// asks the dialog service for a message box, a string prompt and the prompt's result.
	/// </summary>
	public partial class App : Application
	{
		protected override void OnStartup(StartupEventArgs e)
		{
			base.OnStartup(e);

			MapsServices.RegisterService<ILoggingService>(new TraceLoggingService());
			MapsServices.RegisterService<IViewLookupService>(new ViewLookupService());
			MapsServices.RegisterService<IDialogFactoryService>(new Services.DialogFactoryService.DialogFactoryService());
			MapsServices.RegisterService<IDialogService>(new DialogService());

			MainWindow = new Window { Title = "Maps.Plugins.Views example", Width = 480, Height = 240 };
			MainWindow.ContentRendered += (sender, args) => ShowDialogs();
			MainWindow.Show();
		}

		private static void ShowDialogs()
		{
			var dialogService = MapsServices.GetService<IDialogService>();
			dialogService.ShowMessage("Example", "The dialog service is running.");
			var prompt = dialogService.PromptForString("Example", "Name of the new file:", "report");
			dialogService.ShowMessage("Example", $"The prompt closed with {prompt.Result} and the text \"{prompt.Value}\".");
		}
	}
}
