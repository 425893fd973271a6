/*
 * Checks a hot key against the shortcut keys of the given menu items. On a clash it shows a
 * warning naming the item and refuses the key.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Mars.Common.Controls;

namespace Mars.quariVia.Core.UI.HotKeys
{
	/// <summary>
	/// Refuses, with a message, a hot key that a menu item already uses
	/// </summary>
	public class MenuHotKeyValidator : IHotKeyValidator, IService
	{
		private readonly List<MenuItemAdapter> menuItems;

		public MenuHotKeyValidator(List<MenuItemAdapter> menuItems)
		{
			this.menuItems = menuItems;
		}

		public bool Validate(HotKey hotKey)
		{
			// A hot key with no key matches no item and is accepted.
			MenuItemAdapter item = menuItems.FirstOrDefault(menuItem => hotKey.Key != Keys.None && menuItem.ShortcutKeys == hotKey.KeyData);
			if (item == null)
			{
				return true;
			}
			// Ampersands that mark mnemonics are removed from the item text shown.
			MessageBox.Show(string.Format("The key {0} is already used by the menu item \"{1}\".", hotKey, item.Text.Replace("&", "")),
				"Hot keys", MessageBoxButtons.OK, MessageBoxIcon.Warning);
			return false;
		}
	}
}
