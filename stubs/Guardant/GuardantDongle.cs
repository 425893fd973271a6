// Stand-in for the Guardant licence dongle and its API (a device that cannot be had here).
// It finds no dongle and refuses every check: the program stays in its demo mode.

namespace Guardant
{
	/// <summary>
	/// Licence key found in a Guardant dongle
	/// </summary>
	public class GuardantKey
	{
	}

	public static class GuardantDongle
	{
		/// <summary>
		/// Looks for a dongle plugged in
		/// </summary>
		/// <returns>Its key; null, as no dongle is ever found</returns>
		public static GuardantKey FindKey()
		{
			return null;
		}

		/// <summary>
		/// Asks the dongle to verify the key
		/// </summary>
		/// <returns>False: every check is refused</returns>
		public static bool Verify(GuardantKey key)
		{
			return false;
		}
	}
}
