/*
 * Defines the base for camera drivers used by the Ps controller. Subclasses implement device
 * control (start, stop, pause, capture, parameters) and report results back through protected On*
 * helpers, which raise the public events. The public events are what ApplicationController
 * subscribes to. Disposal is announced through the Disposed event, which carries whatever
 * CameraError the subclass stored before raising it. ParametersData is exposed publicly, but only
 * a subclass can replace it.
 */
using System;
using System.Drawing;
using Mars.Common.Tools;
using Mars.quariVia.Core;
using Mars.quariVia.Ps.Camera;

namespace Mars.quariVia.Ps
{
    public abstract class AbstractCamera : ICamera
    {
        #region Events

        /// <summary>
        /// Each event starts with an empty handler, so raising it never hits a null delegate, even
        /// with no subscribers.
        /// </summary>
        public event EventHandler<CaptureCompletedEventArgs> CaptureCompleted = (s, e) => { };
        public event EventHandler<EventArgs<CameraError>> Disposed = (s, e) => { };
        public event EventHandler ShootButtonPressed = (s, e) => { };
        public event EventHandler<NewFrameEventArgs> NewFrame = (s, e) => { };
        public event EventHandler<PlayingStartedEventArgs> PlayingStarted = (s, e) => { };
        public event EventHandler<PlayingFinishedEventArgs> PlayingFinished = (s, e) => { };

        #endregion Events

        #region Methods
        public abstract void Capture();

		#endregion Methods

		#region Properties

		public abstract string DisplayName { get; }

		public abstract string ID { get; }

		#endregion Properties

        #region Protected fields and methods

        /// <summary>
        /// Set by the subclass before OnDisposed is called, so subscribers receive the reason for
        /// disposal.
        /// </summary>
        protected Mars.quariVia.Ps.Camera.CameraError CameraError { get; set; }
        public Mars.quariVia.Ps.Camera.ParametersData ParametersData { get; protected set; }

        protected AbstractCamera()
        {
        }

        protected void OnCaptureCompleted(string fileName, Exception error)
        {
            CaptureCompleted(this, new CaptureCompletedEventArgs(fileName, error));
        }

        protected void OnDisposed()
        {
            Disposed(this, new EventArgs<CameraError> { Data = CameraError });
        }

        protected void OnShootButtonPressed()
        {
            ShootButtonPressed(this, EventArgs.Empty);
        }

        protected void OnNewFrame(Bitmap frame)
        {
            NewFrame(this, new NewFrameEventArgs { Frame = frame });
        }
        #endregion Protected fields  and methods

        public bool IsRunning { get; set; }

        public bool ControlRecPause { get; set; }

        #region IDisposable implemetation

        public abstract void Dispose();

        #endregion IDisposable implemetation

        #region Device methods
        public abstract void Start();
        public abstract void Stop();
        public abstract void Pause(bool pause);
        public abstract void UpdateAeAf();

        public abstract void SetParam(ParametersData.ParametersId id, object value);
        public abstract void GetCameraInfo(out string camModel, out string firmwareVer, out string moduleVer);

        /// <summary>
        /// Holds the default state (enabled) for subclasses that implement
        /// EnableCameraChangeNotification.
        /// </summary>
        protected bool cameraChangeNotificationEnabled = true;

        public abstract void EnableCameraChangeNotification(bool enable);
        #endregion Device methods
    }
}
