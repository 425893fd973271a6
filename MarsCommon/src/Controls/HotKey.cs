/*
 * Holds a key plus Ctrl, Shift and Alt flags, and converts between a WinForms Keys value and text
 * such as "Ctrl+Shift+F5". The Keys constructor splits the flags out of a combined value, and
 * KeyData merges them back. The implicit string operators let a hot key be stored as text and read
 * back: ToString writes the parts in the order Ctrl, Shift, Alt, key, and the parser reads them.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Mars.Common.Controls
{
	/// <summary>A key with modifiers, written as "Ctrl+Shift+Alt+Key".</summary>
	public class HotKey
	{
		public HotKey()
		{
		}

		public HotKey(Keys keyData)
		{
			Key = keyData & Keys.KeyCode;
			Control = (keyData & Keys.Control) != 0;
			Shift = (keyData & Keys.Shift) != 0;
			Alt = (keyData & Keys.Alt) != 0;
		}

		public bool Alt { get; set; }
		public bool Control { get; set; }
		public bool Shift { get; set; }
		public Keys Key { get; set; }

		public Keys KeyData
		{
			get
			{
				return Key
					| (Control ? Keys.Control : Keys.None)
					| (Shift ? Keys.Shift : Keys.None)
					| (Alt ? Keys.Alt : Keys.None);
			}
		}

		public override string ToString()
		{
			// Without a key the modifiers are not shown, so a hot key with only Ctrl set prints as
			// empty and reads back as no key at all.
			if (Key == Keys.None)
			{
				return string.Empty;
			}
			var parts = new List<string>();
			if (Control)
			{
				parts.Add("Ctrl");
			}
			if (Shift)
			{
				parts.Add("Shift");
			}
			if (Alt)
			{
				parts.Add("Alt");
			}
			parts.Add(Key.ToString());
			return string.Join("+", parts);
		}

		public static implicit operator string(HotKey hotKey)
		{
			return hotKey == null ? null : hotKey.ToString();
		}

		public static implicit operator HotKey(string text)
		{
			var hotKey = new HotKey();
			if (string.IsNullOrEmpty(text))
			{
				return hotKey;
			}
			foreach (string part in text.Split('+'))
			{
				string name = part.Trim();
				switch (name.ToLowerInvariant())
				{
					case "ctrl":
						hotKey.Control = true;
						break;
					case "shift":
						hotKey.Shift = true;
						break;
					case "alt":
						hotKey.Alt = true;
						break;
					default:
						// Any part that is not a modifier is parsed as a Keys name, ignoring case,
						// and the last such part wins; Enum.Parse throws on a name it does not
						// know.
						hotKey.Key = (Keys)Enum.Parse(typeof(Keys), name, true) & Keys.KeyCode;
						break;
				}
			}
			return hotKey;
		}
	}
}
