/*
 * Base camera description whose ID and Name only subclasses can set.
 */
namespace Mars.quariVia.Core
{
	public abstract class CameraInfoBase : ICameraInfo
	{
		public string ID { get; protected set; }

		public string Name { get; protected set; }
	}
}
