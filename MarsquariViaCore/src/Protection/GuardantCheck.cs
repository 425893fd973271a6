using Guardant;
using Mars.Common.Exceptions;

namespace Mars.quariVia.Core.Protection
{
	public static class GuardantCheck
	{
		/// <summary>
		/// Verifies the licence key with the dongle; stops the operation when it is refused
		/// </summary>
		public static void HandleStrict()
		{
			if (!GuardantDongle.Verify(ProtectionStatus.GuardantKey))
			{
				throw new MarsException("The licence key was refused");
			}
		}
	}
}
