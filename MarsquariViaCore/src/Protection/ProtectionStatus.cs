using Guardant;

namespace Mars.quariVia.Core.Protection
{
	public static class ProtectionStatus
	{
		static ProtectionStatus()
		{
			GuardantKey = GuardantDongle.FindKey();
		}

		/// <summary>
		/// Licence key found at start, or null (demo mode)
		/// </summary>
		public static GuardantKey GuardantKey { get; private set; }
	}
}
