/*
 * EventArgs that carry a single value of type T in Data.
 */
namespace Mars.Common.Tools
{
	public class EventArgs<T> : System.EventArgs
	{
		public T Data { get; set; }
	}
}
