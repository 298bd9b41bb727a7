/*
 * Fills named menus with plugin-supplied items from a single IMenuPluginContainer. Menus
 * registered before the container is set are queued and processed when SetMenuPluginContainer
 * runs; later menus are processed at once. Items a menu accepts are remembered per menu so
 * UnprocessMenu can remove them again, and items it rejects are handed back to the container.
 * Shared state is touched only under syncObject.
 */
using System;
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using Fei.Applications.Perseus.Interfaces;
using Maps.Plugins.Interfaces.Controls;
using Maps.Plugins.Views.Controls;

namespace Maps.Plugins.Views
{
	/// <summary>
	/// Provides menu inclusion of plugin (UI) menu items.
	/// </summary>
	public static class PerseusMenuProcessor
	{
		private static object syncObject = new object();
		private static List<MenuBase> menusToBeProcessed = new List<MenuBase>();
		/// <summary>
		/// Items actually inserted into each menu; processing the same menu again appends to its
		/// list.
		/// </summary>
		private static Dictionary<MenuBase, List<IMenuItem>> menuAddedItems = new Dictionary<MenuBase, List<IMenuItem>>();
		private static IMenuPluginContainer menuPluginContainer;

		public static void ProcessMenu(MenuBase menu)
		{
			lock (syncObject)
			{
				if (menuPluginContainer == null)
				{
					menusToBeProcessed.Add(menu);
				}
				else
				{
					DoProcessMenu(menu);
				}
			}
		}

		public static void UnprocessMenu(MenuBase menu)
		{
			lock (syncObject)
			{
				menusToBeProcessed.Remove(menu);
				DoUnprocessMenu(menu);
			}
		}

		public static void SetMenuPluginContainer(IMenuPluginContainer menuPluginContainer)
		{
			lock (syncObject)
			{
				PerseusMenuProcessor.menuPluginContainer = menuPluginContainer;

				foreach (MenuBase menu in menusToBeProcessed)
				{
					DoProcessMenu(menu);
				}
			}
		}

		private static void DoProcessMenu(MenuBase menu)
		{
			if (String.IsNullOrWhiteSpace(menu.Name))
			{
				return;  // menu name (identifying menu id) not supplied
			}

			// Context menus are further identified by their Guid; every other menu is requested
			// with Guid.Empty.
			var items = menuPluginContainer.GetItemsForMenu(menu.Name, (menu is PerseusContextMenu) ? ((PerseusContextMenu)menu).Guid : Guid.Empty);

			if (items != null)
			{
				IList<IMenuItem> addedItems = new List<IMenuItem>();
				IList<IMenuItem> unusedItems = new List<IMenuItem>();

				// add all relevant items
				foreach (var item in items)
				{
					if (menu.AddItem(item.MenuControl, item.MenuItemPath))
					{
						addedItems.Add(item);
					}
					else
					{
						unusedItems.Add(item);
					}
				}

				if (menuAddedItems.ContainsKey(menu))
				{
					menuAddedItems[menu].AddRange(addedItems);
				}
				else
				{
					menuAddedItems.Add(menu, new List<IMenuItem>(addedItems));
				}

				if (unusedItems.Count > 0)
				{
					// Items that AddItem refused, such as duplicates by name or unresolved paths,
					// are released back to the container under the menu's name.
					menuPluginContainer.ReleaseItemsForMenu(menu.Name, unusedItems);
				}
			}
		}

		private static void DoUnprocessMenu(MenuBase menu)
		{
			if (menuAddedItems.ContainsKey(menu))
			{
				var items = menuAddedItems[menu];

				foreach (var item in items)
				{
					menu.RemoveItem(item.MenuControl, item.MenuItemPath);
				}

				menuAddedItems.Remove(menu);
			}
		}
	}
}
