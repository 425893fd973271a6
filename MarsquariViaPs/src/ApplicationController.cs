/*
 * Runs a single connected Ps camera for the application. ConnectCamera builds a PsCamera, wires
 * its events, pushes the saved settings, starts it and reports the connection. Afterwards, frames
 * and playback start go to the worker, and parameter changes made on the camera itself are copied
 * into the saved settings. CaptureImage triggers a shot and finishes asynchronously on the thread
 * pool through CameraOnCaptureCompleted. The shared camera field is null whenever no camera is
 * connected, and it is cleared only in the Disposed handler.
 */
using System;
using System.Drawing;
using System.Reactive;
using System.Reactive.Concurrency;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using Mars.Common.Exceptions;
using Mars.Common.Logging;
using Mars.Common.Tools;
using Mars.quariVia.Core;
using Mars.quariVia.Core.Processing;
using Mars.quariVia.Core.Protection;
using Mars.quariVia.Ps.Camera;

namespace Mars.quariVia.Ps
{
    public class ApplicationController : ApplicationControllerBase
    {
        public ICameraErrorHandler CameraErrorHandler { get; set; }

        private AbstractCamera camera;
        /// <summary>
        /// Emits after saved settings are pushed to the camera and after the camera changes its own
        /// parameters, so listeners can reread the values.
        /// </summary>
        private readonly Subject<Unit> cameraPropertyChanged = new Subject<Unit>();
        public IObservable<Unit> CameraPropertyChanged
        {
            get { return cameraPropertyChanged; }
        }

        public ApplicationController(Worker worker)
        {
            this.worker = worker;
            // A static event, so a profile switch re-sends settings to whichever camera is
            // connected at the time.
            PSModuleAppSettings.ProfileChanged += ProfileChanged;
            PreviewFrameSize = new Size(320, 240);
        }

        public override void ConnectCamera(ICameraInfo cameraInfo)
        {
            // Connecting the camera that is already connected does nothing.
            if (camera != null && camera.ID == cameraInfo.ID) return;

            try
            {
                // Any previous camera is disposed before the new one is built.
                DisposeCamera();

                // cameraInfo must be a CameraInfo; any other ICameraInfo throws
                // InvalidCastException, which the MarsException catch below does not handle.
                camera = new PsCamera((CameraInfo)cameraInfo);
                // Handlers are attached before the settings are sent and before Start, so
                // camera-side changes and frames from the new camera are not missed.
                SubscribeToCameraEvents();
                SendSavedParamsToCamera();
                Core.Properties.Settings.Default.CameraName = cameraInfo.ID;
                camera.Start();
                OnCameraConnected(camera.DisplayName);
            }
            catch (MarsException)
            {
                // If the camera object was created it is disposed; otherwise the failure is
                // reported directly as a disconnect.
                if (camera != null) DisposeCamera();
                else OnCameraDisconnected();
            }
        }

        /// <summary>
        /// Send to camera Mars core and Ps saved settings
        /// </summary>
        private void SendSavedParamsToCamera()
        {
            camera.ControlRecPause = Ps.Properties.Settings.Default.ControlRecPause;

            // Change notifications are off while the saved values are sent. The Disposable turns
            // them back on when the block is left, even if SetParam throws.
            camera.EnableCameraChangeNotification(false);
            using (new Disposable(() => camera.EnableCameraChangeNotification(true)))
            {
                // Blank saved values are not sent. Zoom is the exception and is always sent.
                if (Ps.Properties.Settings.Default.CPISOSpeed != "") camera.SetParam(ParametersData.ParametersId.ISOSpeed_id, Ps.Properties.Settings.Default.CPISOSpeed);
                if (Ps.Properties.Settings.Default.CPFocusingZone != "") camera.SetParam(ParametersData.ParametersId.FocusingZone_id, Ps.Properties.Settings.Default.CPFocusingZone);
                if (Ps.Properties.Settings.Default.CPExpComp != "") camera.SetParam(ParametersData.ParametersId.ExpComp_id, Ps.Properties.Settings.Default.CPExpComp);
                if (Ps.Properties.Settings.Default.CPFlashComp != "") camera.SetParam(ParametersData.ParametersId.FlashComp_id, Ps.Properties.Settings.Default.CPFlashComp);
                camera.SetParam(ParametersData.ParametersId.Zoom_id, Ps.Properties.Settings.Default.CPZoom);
                if (Ps.Properties.Settings.Default.CPMeteringType != "") camera.SetParam(ParametersData.ParametersId.MeteringType_id, Ps.Properties.Settings.Default.CPMeteringType);
                if (Ps.Properties.Settings.Default.CPResolution != "") camera.SetParam(ParametersData.ParametersId.Resolution_id, Ps.Properties.Settings.Default.CPResolution);
                if (Ps.Properties.Settings.Default.CPImageQuality != "") camera.SetParam(ParametersData.ParametersId.ImageQuality_id, Ps.Properties.Settings.Default.CPImageQuality);
                if (Ps.Properties.Settings.Default.CPWhiteBalance != "") camera.SetParam(ParametersData.ParametersId.WhiteBalance_id, Ps.Properties.Settings.Default.CPWhiteBalance);
                if (Ps.Properties.Settings.Default.CPFlashMode != "") camera.SetParam(ParametersData.ParametersId.FlashMode_id, Ps.Properties.Settings.Default.CPFlashMode);
                if (Ps.Properties.Settings.Default.CPAV != "") camera.SetParam(ParametersData.ParametersId.Av_id, Ps.Properties.Settings.Default.CPAV);
                if (Ps.Properties.Settings.Default.CPTV != "") camera.SetParam(ParametersData.ParametersId.Tv_id, Ps.Properties.Settings.Default.CPTV);
                // One saved red-eye value drives both the compensation and the lamp parameters.
                if (Ps.Properties.Settings.Default.CPRedEyeCorr != "") 
                {
                    camera.SetParam(ParametersData.ParametersId.RedEyeComp_id, Ps.Properties.Settings.Default.CPRedEyeCorr);
                    camera.SetParam(ParametersData.ParametersId.RedEyeLamp_id, Ps.Properties.Settings.Default.CPRedEyeCorr);
                }
                if (Ps.Properties.Settings.Default.CPFlashPower != "") camera.SetParam(ParametersData.ParametersId.FlashPower_id, Ps.Properties.Settings.Default.CPFlashPower);

                cameraPropertyChanged.OnNext(Unit.Default);
            }
        }

        private void SubscribeToCameraEvents()
        {
            // These two handlers are lambdas, so they cannot be removed with -=.
            // UnsubscribeFromCameraEvents detaches only the three named handlers.
            camera.PlayingStarted += (s, e) => worker.CameraPlayingStarted();
            camera.NewFrame += (s, e) => worker.CameraNextFrame(e.Frame);
            camera.Disposed += CameraDisposed;
            camera.ShootButtonPressed += CameraShootButtonPressed;
            camera.ParametersData.PropertyChangedByCamera += PropertyChangedByCamera;
        }

        private void UnsubscribeFromCameraEvents()
        {
            camera.Disposed -= CameraDisposed;
            camera.ShootButtonPressed -= CameraShootButtonPressed;
            camera.ParametersData.PropertyChangedByCamera -= PropertyChangedByCamera;
        }

        /// <summary>
        /// Parameter in camera changed by camera self - physical button (mode dial, zoom, esp), protection
        /// </summary>
        private void PropertyChangedByCamera(object sender, EventArgs eventArgs)
        {
            // Copies every GUI-facing parameter value into the saved settings, saves them, and
            // then notifies listeners.
            Ps.Properties.Settings.Default.CPZoom = camera.ParametersData.Zoom_Gui;
            Ps.Properties.Settings.Default.CPMeteringType = camera.ParametersData.MeteringType_Gui;
            Ps.Properties.Settings.Default.CPImageQuality = camera.ParametersData.ImageQuality_Gui;
            Ps.Properties.Settings.Default.CPWhiteBalance = camera.ParametersData.WhiteBalance_Gui;
            Ps.Properties.Settings.Default.CPISOSpeed = camera.ParametersData.ISOSpeed_Gui;
            Ps.Properties.Settings.Default.CPFocusingZone = camera.ParametersData.FocusingZone_Gui;
            Ps.Properties.Settings.Default.CPFlashMode = camera.ParametersData.FlashMode_Gui;
            Ps.Properties.Settings.Default.CPRedEyeCorr = camera.ParametersData.RedEyeCorr_Gui;
            // A getter that throws here leaves the previously saved value unchanged, and the
            // remaining values are still copied.
            try { Ps.Properties.Settings.Default.CPResolution = camera.ParametersData.Resolution_Gui; } catch { }
            try { Ps.Properties.Settings.Default.CPAV = camera.ParametersData.Av_Gui; } catch { }
            try { Ps.Properties.Settings.Default.CPTV = camera.ParametersData.Tv_Gui; } catch { }
            try { Ps.Properties.Settings.Default.CPExpComp = camera.ParametersData.ExpComp_Gui; } catch { }
            try { Ps.Properties.Settings.Default.CPFlashComp = camera.ParametersData.FlashComp_Gui; } catch { }
            try { Ps.Properties.Settings.Default.CPFlashPower = camera.ParametersData.FlashPower_Gui; } catch { }
            Ps.Properties.Settings.Default.Save();
            cameraPropertyChanged.OnNext(Unit.Default);
        }

        private void DisposeCamera()
        {
            if (camera != null)
            {
                camera.Dispose();
            }      
        }

        private void CameraDisposed(object sender, EventArgs<CameraError> e)
        {
            // Handlers are detached first, then the error is handled while the camera field is
            // still set, and only then is the field cleared.
            UnsubscribeFromCameraEvents();
            // ManualExpositionType is passed as a delegate, so it is read only if the handler asks
            // for it.
            CameraErrorHandler.HandleError(e.Data, () => camera.ParametersData.ManualExpositionType);
            camera = null;
            // Whether to reconnect and the message come from the error handler that was just run;
            // the message is supplied lazily.
            OnCameraDisconnected(CameraErrorHandler.NeedsReconnect, () => CameraErrorHandler.Message);
        }
		
        private void CameraShootButtonPressed(object sender, EventArgs e)
        {
            OnImageCaptureRequested();
        }

		
        public override string CurrentCameraID
        {
            get {
                // Null when no camera is connected.
                if (camera == null) {
                    return null;
                }
                return camera.ID;
            }
        }
		
        public override bool IsCameraConnected
        {
            get { return camera != null; }
        }

        public AbstractCamera Camera { get { return camera; } }
		

        #region Public methods

        public override void Initialize()
        {
            base.Initialize();
            // Preview resizing is switched off after the base setup, which may have enabled it.
            previewResizingProcessor.IsEnabled = false;
        }

        public override void Stop()
        {
            DisposeCamera();
        }
		
        public override void Pause()
        {
            if (camera != null)
            camera.Pause(true);
        }
		
        public override void Resume()
        {
            if (camera != null)
            camera.Pause(false);
        }
		
        public override bool CaptureImage(ICaptureDestination destination)
        {
            // With no camera, true is returned at once and no capture happens. False means a
            // capture was started and its result will arrive asynchronously.
            if (camera == null) 
	        {
	            return true;
	        }

            // The protection check runs only when a protection key is present.
            if (ProtectionStatus.GuardantKey != null) GuardantCheck.HandleStrict();

            // Do not dispose observable, cause it must work there untill image processed (then CameraOnCaptureCompleted is called).
            // After it Resources will be disposed automatically.
            Observable.FromEventPattern<CaptureCompletedEventArgs>(
                h => camera.CaptureCompleted += h, h => camera.CaptureCompleted -= h)
                .Take(1)
                .ObserveOn(Scheduler.ThreadPool)
                .Subscribe(x => CameraOnCaptureCompleted(x.EventArgs, destination)); 

            camera.Capture();

            return false;
        }

        private void CameraOnCaptureCompleted(CaptureCompletedEventArgs e, ICaptureDestination destination)
        {
            try
            {
                // The demo text processor is enabled before OnImageCaptured is raised, so it is
                // active for this image.
                demoTextProcessor.IsEnabled = true; // Demo text processor normally will do it himself, but we set it before it get image captured event.
                OnImageCaptured(e.FileName);

                // The worker processes the saved file for the given destination, and its
                // CaptureResult becomes the completion result.
                CaptureResult result = worker.ProcessCaptured(e.FileName, destination);
                OnCaptureCompleted(result);
            }
            catch (Exception exception)
            {
                // Any exception is logged and reported as CameraProcessingFailed, so the caller
                // always receives a completion.
                Log.ErrorFormat("Error in CameraOnCaptureCompleted: {0}", exception.ToString());
                OnCaptureCompleted(CaptureResult.CameraProcessingFailed);
            }
        }

        public override void UpdateAeAf()
        {
            // Requires a connected camera; camera is used without a null check.
            camera.UpdateAeAf();
        }

        /// <summary>
        /// These members read through camera directly and need a connected camera.
        /// </summary>
        public int MaxZoom { get { return camera.ParametersData.MaxZoom; } }
        public int Zoom { get { return camera.ParametersData.Zoom_Gui; } set { camera.SetParam(ParametersData.ParametersId.Zoom_id, value); } }

        public ParametersData.BatteryLevel BatteryLevel { get { return camera.ParametersData.BatteryLevel_Gui; } }

        private void ProfileChanged(object sender, EventArgs args)
        {
            // Settings are re-sent only when a camera is connected.
            if (camera != null)
            {
                SendSavedParamsToCamera();
            }
        }

        #endregion Public methods
    }
}
