/*
 * A read-only text box that records the last key pressed, with its modifiers, and shows it through
 * HotKey; Back or Delete pressed alone clear it.
 */
using System.Drawing;
using System.Windows.Forms;

namespace Mars.Common.Controls
{
	/// <summary>A text box that takes the key combination pressed in it.</summary>
	public class HotKeyEdit : TextBox
	{
		private HotKey hotKey = new HotKey();

		public HotKeyEdit()
		{
			ReadOnly = true;
			BackColor = SystemColors.Window;
		}

		public HotKey HotKey
		{
			get { return hotKey; }
			set
			{
				hotKey = value ?? new HotKey();
				Text = hotKey.ToString();
			}
		}

		protected override void OnKeyDown(KeyEventArgs e)
		{
			base.OnKeyDown(e);
			e.Handled = true;
			e.SuppressKeyPress = true;
			// Pressing only Shift, Ctrl or Alt (Menu) keeps the current value, so modifiers can be
			// held down before the key is pressed.
			if (e.KeyCode == Keys.ShiftKey || e.KeyCode == Keys.ControlKey || e.KeyCode == Keys.Menu)
			{
				return;
			}
			HotKey = e.KeyData == Keys.Back || e.KeyData == Keys.Delete ? new HotKey() : new HotKey(e.KeyData);
		}
	}
}
