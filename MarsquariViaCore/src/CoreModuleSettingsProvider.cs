/*
 * Settings provider fixed to the module id Core, so core settings go to Core.settings.xml.
 */
using Mars.Common.Profiles;

namespace Mars.quariVia.Core
{
	public class CoreModuleSettingsProvider : CoreSettingsProvider
	{
		public const string CoreModuleId = "Core";

		public CoreModuleSettingsProvider() : base(CoreModuleId)
		{
		}
	}
}
