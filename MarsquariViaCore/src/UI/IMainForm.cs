using System.Windows.Forms;

namespace Mars.quariVia.Core.UI
{
	public interface IMainForm : IWin32Window
	{
		/// <summary>
		/// Panel holding the live preview; the application adds its controls to it
		/// </summary>
		Panel MainPanel { get; }
	}
}
