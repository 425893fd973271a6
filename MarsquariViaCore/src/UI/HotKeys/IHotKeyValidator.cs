using Mars.Common.Controls;

namespace Mars.quariVia.Core.UI.HotKeys
{
	public interface IHotKeyValidator
	{
		/// <returns>True when the hot key may be used</returns>
		bool Validate(HotKey hotKey);
	}
}
