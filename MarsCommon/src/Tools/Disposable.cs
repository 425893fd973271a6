/*
 * Wraps an action as IDisposable; Interlocked.Exchange clears the action as it is taken, so
 * repeated or concurrent Dispose calls run it at most once.
 */
using System;
using System.Threading;

namespace Mars.Common.Tools
{
	/// <summary>Runs an action when disposed, once.</summary>
	public class Disposable : IDisposable
	{
		private Action onDispose;

		public Disposable(Action onDispose)
		{
			this.onDispose = onDispose;
		}

		public void Dispose()
		{
			Action action = Interlocked.Exchange(ref onDispose, null);
			if (action != null)
			{
				action();
			}
		}
	}
}
