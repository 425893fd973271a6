using System;

namespace Mars.quariVia.Core
{
	/// <summary>
	/// How an IService class is registered
	/// </summary>
	[AttributeUsage(AttributeTargets.Class)]
	public class ServiceMetaAttribute : Attribute
	{
		public ServiceMetaAttribute()
		{
			PropertiesAutowired = true;
		}

		/// <summary>
		/// Registered also as itself
		/// </summary>
		public bool RegisterSelf { get; set; }

		/// <summary>
		/// Its public properties are set from the container
		/// </summary>
		public bool PropertiesAutowired { get; set; }
	}
}
