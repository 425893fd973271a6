/*
 * Exception carrying only a message, thrown by this program's own checks.
 */
using System;

namespace Mars.Common.Exceptions
{
	public class MarsException : Exception
	{
		public MarsException(string message) : base(message)
		{
		}
	}
}
