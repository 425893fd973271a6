/*
 * Device types an application can declare; PPI is the only one.
 */
namespace Mars.Common
{
	public enum DeviceType
	{
		PPI
	}
}
