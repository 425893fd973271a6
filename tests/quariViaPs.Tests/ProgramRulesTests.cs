/*
 * Checks three rules directly, without the main window: which message the camera error handler
 * picks for each error and exposure support level, how hot keys convert between key data and
 * settings strings, and what saving the module settings writes to the data folder. Only the last
 * test builds a PsRig, for its temporary data folder and default settings.
 */
using System.IO;
using System.Windows.Forms;
using Mars.Common;
using Mars.Common.Controls;
using Mars.quariVia.Ps;
using Mars.quariVia.Ps.Camera;
using Mars.quariVia.Ps.Gui;
using Mars.quariVia.Ps.Gui.Properties;
using Xunit;

namespace quariViaPs.Tests
{
	/// <summary>
	/// The rules the program's jobs rest on
	/// </summary>
	public class ProgramRulesTests
	{
		[Fact]
		public void CameraErrorHandler_ChoosesTheMessageOfEachError()
		{
			// The same handler is reused, so each HandleError call is expected to replace the
			// message left by the one before.
			var handler = new CameraErrorHandler();

			handler.HandleError(CameraError.IncorrectMode, () => ParametersData.ManualExpositionSupportLevel.ExpOnly);
			Assert.Equal(Resources.Camera_IncorrectCameraModeExt, handler.Message);
			// The same error with no manual exposition support is expected to give the shorter
			// message, and an incorrect mode is expected not to ask for a reconnect.
			handler.HandleError(CameraError.IncorrectMode, () => ParametersData.ManualExpositionSupportLevel.None);
			Assert.Equal(Resources.Camera_IncorrectCameraMode, handler.Message);
			Assert.False(handler.NeedsReconnect);

			// CameraError.None is expected to clear the message set by the earlier calls.
			handler.HandleError(CameraError.None, () => ParametersData.ManualExpositionSupportLevel.None);
			Assert.Null(handler.Message);
			Assert.False(handler.NeedsReconnect);
		}

		[Fact]
		public void HotKey_ConvertsFromAndToTheSettingsStrings()
		{
			HotKey hotKey = "Ctrl+Shift+Left";
			Assert.Equal(Keys.Control | Keys.Shift | Keys.Left, hotKey.KeyData);
			Assert.Equal("Ctrl+Shift+Left", (string)new HotKey(Keys.Control | Keys.Shift | Keys.Left));

			// An empty string is expected to give Keys.None and to convert back to an empty
			// string.
			HotKey empty = "";
			Assert.Equal(Keys.None, empty.Key);
			Assert.Equal("", (string)empty);
		}

		[Fact]
		public void SettingsProvider_DoesNotWriteTheSessionOnlySettings()
		{
			// PsRig resets the settings to their defaults inside a fresh temporary data folder, so
			// the saved file starts from a known state.
			using (new PsRig())
			{
				var settings = new PSModuleAppSettings().ModuleSettings;
				settings["CPWhiteBalance"] = "Cloudy";
				settings["CPISOSpeed"] = "ISO 200";
				settings.Save();

				// The white balance value is expected in the file, while the ISO setting's name is
				// expected to be missing from it.
				string saved = File.ReadAllText(Path.Combine(AppInfo.DataDir, "Ps.settings.xml"));
				Assert.Contains("Cloudy", saved);
				Assert.DoesNotContain("CPISOSpeed", saved);
			}
		}
	}
}
