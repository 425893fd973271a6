namespace Mars.quariVia.Core.UI
{
	/// <summary>
	/// Window with the camera's settings
	/// </summary>
	public interface ICameraSettingsUI
	{
		void Show();

		void SetLocked(bool locked);
	}
}
