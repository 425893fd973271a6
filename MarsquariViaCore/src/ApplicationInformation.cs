/*
 * Immutable record of an application's name, version, one-byte app code, device type and icon,
 * filled once through the constructor.
 */
using System.Drawing;
using Mars.Common;

namespace Mars.quariVia.Core
{
	public class ApplicationInformation
	{
		public ApplicationInformation(string name, string version, byte appCode, DeviceType deviceType, Icon icon)
		{
			Name = name;
			Version = version;
			AppCode = appCode;
			DeviceType = deviceType;
			Icon = icon;
		}

		public string Name { get; private set; }

		public string Version { get; private set; }

		public byte AppCode { get; private set; }

		public DeviceType DeviceType { get; private set; }

		public Icon Icon { get; private set; }
	}
}
