/*
 * Base for camera controllers. Subclasses connect, pause, resume and stop a camera and start
 * captures, and report what happens through the protected On* methods, which raise the public
 * events. Initialize takes the preview-resizing and demo-text processors from the worker and
 * passes PreviewFrameSize to the resizer. Every event starts with an empty handler, so raising it
 * never needs a null check.
 */
using System;
using System.Drawing;
using Mars.Common.Tools;
using Mars.quariVia.Core.Processing;

namespace Mars.quariVia.Core
{
	/// <summary>
	/// Drives the connected camera and hands its frames and shots to the worker
	/// </summary>
	public abstract class ApplicationControllerBase
	{
		protected Worker worker;
		protected PreviewResizingProcessor previewResizingProcessor;
		protected DemoTextProcessor demoTextProcessor;

		public event EventHandler<EventArgs<string>> CameraConnected = (s, e) => { };
		public event EventHandler<CameraDisconnectedEventArgs> CameraDisconnected = (s, e) => { };
		public event EventHandler ImageCaptureRequested = (s, e) => { };
		public event EventHandler<EventArgs<string>> ImageCaptured = (s, e) => { };
		public event EventHandler<EventArgs<CaptureResult>> CaptureCompleted = (s, e) => { };

		/// <summary>
		/// Size the preview frames are resized to
		/// </summary>
		public Size PreviewFrameSize { get; protected set; }

		public virtual void Initialize()
		{
			// worker must be assigned before Initialize, or this line fails.
			previewResizingProcessor = worker.PreviewResizing;
			demoTextProcessor = worker.DemoText;
			// The size is copied once, so PreviewFrameSize must hold its final value before
			// Initialize; a later change does not reach the resizer.
			previewResizingProcessor.FrameSize = PreviewFrameSize;
		}

		public abstract void ConnectCamera(ICameraInfo cameraInfo);

		public abstract string CurrentCameraID { get; }

		public abstract bool IsCameraConnected { get; }

		public abstract void Stop();

		public abstract void Pause();

		public abstract void Resume();

		/// <summary>
		/// Starts a capture
		/// </summary>
		/// <returns>True when nothing is pending, false when CaptureCompleted will follow</returns>
		public abstract bool CaptureImage(ICaptureDestination destination);

		public abstract void UpdateAeAf();

		protected void OnCameraConnected(string cameraName)
		{
			CameraConnected(this, new EventArgs<string> { Data = cameraName });
		}

		protected void OnCameraDisconnected()
		{
			// The plain variant reports a disconnect that needs no reconnect and carries a null
			// message.
			OnCameraDisconnected(false, () => null);
		}

		protected void OnCameraDisconnected(bool needsReconnect, Func<string> message)
		{
			// The message function is called once, here, when the event is raised.
			CameraDisconnected(this, new CameraDisconnectedEventArgs { NeedsReconnect = needsReconnect, Message = message() });
		}

		protected void OnImageCaptureRequested()
		{
			ImageCaptureRequested(this, EventArgs.Empty);
		}

		protected void OnImageCaptured(string fileName)
		{
			ImageCaptured(this, new EventArgs<string> { Data = fileName });
		}

		protected void OnCaptureCompleted(CaptureResult result)
		{
			CaptureCompleted(this, new EventArgs<CaptureResult> { Data = result });
		}
	}
}
