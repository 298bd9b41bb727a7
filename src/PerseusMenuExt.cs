/*
 * Places controls into a menu tree by a slash-separated path. The first segment names the menu
 * itself and is dropped. The remaining segments are matched against the Name of nested
 * ItemsControls, and FindCollection returns the collection to work in plus an insert index.
 * AddItem and RemoveItem resolve the path the same way, so a control is removed from the
 * collection it was added to.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace Maps.Plugins.Views
{
	public static class PerseusMenuExt
	{
		/// <summary>
		/// Returns false when the path cannot be resolved or when a Control with the same non-blank
		/// Name is already in the target collection; unnamed items are never treated as duplicates.
		/// </summary>
		public static bool AddItem(this MenuBase menu, Control item, string itemPath)
		{
			List<string> path = itemPath.Split('/').ToList();
			path.RemoveAt(0);  // MenuName
			int index;
			var items = FindCollection(menu.Items, path, out index);

			if (items != null)
			{
				var controls = items.OfType<Control>();

				if (!string.IsNullOrWhiteSpace(item.Name))
				{
					var existing = controls.FirstOrDefault(control => control.Name == item.Name);

					if (existing != null)
					{
						return false;
					}
				}

				// -1 means append; any other index places the item just before the next named
				// separator.
				if (index < 0)
				{
					items.Add(item);
				}
				else
				{
					items.Insert(index, item);
				}

				return true;
			}

			return false;
		}

		public static void RemoveItem(this MenuBase menu, Control item, string itemPath)
		{
			List<string> path = itemPath.Split('/').ToList();
			path.RemoveAt(0);  // MenuName
			int index;
			var items = FindCollection(menu.Items, path, out index);

			if (items != null)
			{
				items.Remove(item);
			}
		}

		/// <summary>
		/// Walks the path and removes each matched segment from the caller's list. If the last
		/// segment names no ItemsControl, it is tried as a group Separator. Example: path
		/// File/Edit, File matches, then separator Edit is at index 3 and the next named separator
		/// is at index 7, so the result is index 7. If no named separator follows, the result is
		/// -1.
		/// </summary>
		private static ItemCollection FindCollection(ItemCollection items, List<string> path, out int insertIndex)
		{
			var currentItems = items;

			while (path.Count > 0)
			{
				string name = path[0];
				bool found = false;

				foreach (var o in currentItems)
				{
					var itemsControl = o as ItemsControl;
					if (itemsControl != null)
					{
						if (itemsControl.Name == name)
						{
							path.RemoveAt(0);
							currentItems = itemsControl.Items;
							found = true;
							break;
						}
					}
				}

				if (!found)
				{
					if (path.Count == 1)
					{
						// try to find group separator
						bool after = false;
						for (int i = 0; i < currentItems.Count; i++)
						{
							var o = currentItems[i];
							var separator = o as Separator;

							if (separator != null)
							{
								if (separator.Name == name)
								{
									after = true;
								}
								else if (!string.IsNullOrWhiteSpace(separator.Name))
								{
									if (after)
									{
										insertIndex = i;
										return currentItems;
									}
								}
							}
						}

						if (after)  // found end group separator?
						{
							insertIndex = -1;
							return currentItems;
						}
					}

					insertIndex = -1;

					return null;  // item not found/relevant
				}
			}

			insertIndex = -1;

			return currentItems;
		}
	}
}
