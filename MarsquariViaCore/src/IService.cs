namespace Mars.quariVia.Core
{
	/// <summary>
	/// A class the application module registers by itself, as its interfaces and as its ServiceMeta says
	/// </summary>
	public interface IService
	{
	}
}
