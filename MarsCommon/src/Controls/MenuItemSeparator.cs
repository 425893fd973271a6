/*
 * A ToolStripSeparator subtype with no members of its own.
 */
using System.Windows.Forms;

namespace Mars.Common.Controls
{
	public class MenuItemSeparator : ToolStripSeparator
	{
	}
}
