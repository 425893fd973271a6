/*
 * Maps key combinations parsed from strings to actions. The main form asks ProcessKey first for
 * every command key.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Mars.Common.Controls;

namespace Mars.quariVia.Core.UI.HotKeys
{
	public class HotKeyManager : IHotKeyManager
	{
		private readonly Dictionary<Keys, Action> actions = new Dictionary<Keys, Action>();

		public void RegisterHotKey(string hotKey, Action action)
		{
			HotKey key = hotKey;
			// A combination with no key is not stored; registering the same keys again replaces
			// the earlier action.
			if (key.Key != Keys.None)
			{
				actions[key.KeyData] = action;
			}
		}

		public void UnregisterHotKey(string hotKey)
		{
			HotKey key = hotKey;
			actions.Remove(key.KeyData);
		}

		public bool ProcessKey(Keys keyData)
		{
			Action action;
			if (!actions.TryGetValue(keyData, out action))
			{
				return false;
			}
			action();
			return true;
		}
	}
}
