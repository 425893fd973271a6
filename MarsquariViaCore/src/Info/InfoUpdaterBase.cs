using Mars.quariVia.Core.UI;

namespace Mars.quariVia.Core.Info
{
	/// <summary>
	/// Keeps an information text in the main form's status strip up to date
	/// </summary>
	public abstract class InfoUpdaterBase
	{
		public MainForm MainForm { get; set; }

		public abstract void Initialize();

		public void SetText(string text)
		{
			MainForm.InfoText = text;
		}
	}
}
