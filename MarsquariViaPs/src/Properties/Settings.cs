using System.Configuration;

namespace Mars.quariVia.Ps.Properties
{
    /// <summary>
    /// Settings without a provider of their own are kept by the module's provider too:
    /// Mono's local file provider does not stand saves from the camera thread and the UI thread at once
    /// </summary>
    [SettingsProvider(typeof(PSSettingsProvider))]
    internal sealed partial class Settings
    {
    }
}
