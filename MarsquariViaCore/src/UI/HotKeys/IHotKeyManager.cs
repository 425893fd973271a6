using System;
using System.Windows.Forms;

namespace Mars.quariVia.Core.UI.HotKeys
{
	public interface IHotKeyManager
	{
		/// <param name="hotKey">Key combination such as "Ctrl+Left"</param>
		/// <param name="action">Run when the combination is pressed</param>
		void RegisterHotKey(string hotKey, Action action);

		void UnregisterHotKey(string hotKey);

		/// <returns>True when the keys ran a hot key's action</returns>
		bool ProcessKey(Keys keyData);
	}
}
