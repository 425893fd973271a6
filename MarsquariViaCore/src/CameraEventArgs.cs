/*
 * Event arguments for camera events: a new frame bitmap, data-free markers for playing started and
 * finished, and a disconnect with a reconnect flag and an optional message.
 */
using System;
using System.Drawing;

namespace Mars.quariVia.Core
{
	public class NewFrameEventArgs : EventArgs
	{
		public Bitmap Frame { get; set; }
	}

	public class PlayingStartedEventArgs : EventArgs
	{
	}

	public class PlayingFinishedEventArgs : EventArgs
	{
	}

	public class CameraDisconnectedEventArgs : EventArgs
	{
		public bool NeedsReconnect { get; set; }

		/// <summary>
		/// Message for the user, or null
		/// </summary>
		public string Message { get; set; }
	}
}
