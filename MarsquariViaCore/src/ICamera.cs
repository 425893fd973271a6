using System;

namespace Mars.quariVia.Core
{
	/// <summary>
	/// Camera driven by an application controller
	/// </summary>
	public interface ICamera : IDisposable
	{
	}
}
