/*
 * Settings provider tied to the Ps module ID, which it passes to the shared base provider.
 */
using Mars.Common.Logging;
using Mars.quariVia.Ps.Properties;

namespace Mars.quariVia.Ps
{
    public class PSSettingsProvider : Mars.Common.Profiles.CoreSettingsProvider
    {
        public PSSettingsProvider() :
            base(PSModuleAppSettings.PSModuleId)
        {
        }
    }
}
