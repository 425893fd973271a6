/*
 * Settings provider that binds the core provider to the PS GUI module id.
 */
using Mars.Common.Profiles;

namespace Mars.quariVia.Ps.Gui
{
	public class PSGuiSettingsProvider : CoreSettingsProvider
	{
		public PSGuiSettingsProvider() : base(PSGuiModuleAppSettings.PSGuiModuleId)
		{
		}
	}
}
