/*
 * A ToolStripMenuItem built from text, image and click handler, adding nothing to the base class.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Mars.Common.Controls
{
	public class MenuItemAdapter : ToolStripMenuItem
	{
		public MenuItemAdapter(string text, Image image, EventHandler onClick) : base(text, image, onClick)
		{
		}
	}
}
