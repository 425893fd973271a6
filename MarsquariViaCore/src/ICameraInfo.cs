namespace Mars.quariVia.Core
{
	/// <summary>
	/// Camera found by a camera list
	/// </summary>
	public interface ICameraInfo
	{
		string ID { get; }

		string Name { get; }
	}
}
