using System.Collections.Generic;
using System.Threading;

namespace Mars.Common
{
	/// <summary>Thread-safe first-in first-out queue.</summary>
	public class CommandQueue<T> where T : class
	{
		private readonly Queue<T> items = new Queue<T>();

		public void Put(T item)
		{
			lock (items)
			{
				items.Enqueue(item);
				Monitor.Pulse(items);
			}
		}

		/// <summary>Takes the first item, or null when the queue is empty.</summary>
		public T TryGet()
		{
			lock (items)
			{
				return items.Count > 0 ? items.Dequeue() : null;
			}
		}

		/// <summary>Takes the first item, waiting until one comes.</summary>
		public T Get()
		{
			lock (items)
			{
				while (items.Count == 0)
				{
					Monitor.Wait(items);
				}
				return items.Dequeue();
			}
		}
	}
}
