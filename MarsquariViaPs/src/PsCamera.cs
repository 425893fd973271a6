/*
 * Runs a camera device on two background threads: a supervisor thread that makes the session,
 * polling, shooting and parameter calls, and a preview thread that turns raw preview bytes into
 * bitmaps. The public actions Capture, SetParam, Pause, UpdateAeAf and
 * EnableCameraChangeNotification only queue command objects on commandQueue, which MainLoop takes
 * between its polling steps, so those calls are applied in order on one thread. Frames pass to the
 * preview thread through the shared rawPreviewImage field and a CmdNewFrame on
 * previewCommandQueue. Shooting and zooming run as sequences of DateTime deadlines that MainLoop
 * steps through without blocking. Start must be called once to begin both threads, and Dispose
 * stops them by queuing CmdHalt to each.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Threading;
using Mars.Common;
using Mars.Common.Logging;
using Mars.Common.Tools;
using Mars.quariVia.Ps.Camera;
using static Mars.quariVia.Ps.Camera.ParametersData;

namespace Mars.quariVia.Ps
{
    public  class PsCamera : AbstractCamera
    {
        /// <summary>
        /// Makes Dispose(bool) run only once. It is volatile because Dispose can come from a
        /// caller, from the thread started by DisposeMe, or from the finalizer.
        /// </summary>
        private volatile bool disposed;
        /// <summary>
        /// These three fields stay empty until MainLoop finishes device init. GetCameraInfo reads
        /// them from other threads, hence volatile.
        /// </summary>
        protected volatile string cameraModel = "";
        protected volatile string firmwareVersion = "";
        protected volatile string moduleVersion = "";

        /// <summary>
        /// Carries no data. MainLoop and PreviewDecodeLoop pick the action by testing the runtime
        /// type with `is`.
        /// </summary>
        protected class CmdMsgBase
        {
        }

        protected class CmdHalt : CmdMsgBase
        {
        }

        protected class CmdNewFrame : CmdMsgBase
        {

        }

        protected class CmdCapture : CmdMsgBase
        {
        }

        /// <summary>
        /// Val is boxed and MainLoop casts it by ModifyId. Zoom_id needs an int, ManualFocus_id a
        /// bool and the other ids handled there a string, or the cast throws on the supervisor
        /// thread.
        /// </summary>
        protected class CmdModifyParam : CmdMsgBase
        {
            public ParametersId ModifyId { get; private set; }
            public object Val { get; private set; }

            public CmdModifyParam(ParametersId id, object val)
            {
                ModifyId = id;
                Val = val;
            }
        }

        protected class CmdUpdateAeAf : CmdMsgBase
        {
        }

        /// <summary>
        /// A Flag of true stops MainLoop from fetching new preview frames until a later command
        /// sets it back to false.
        /// </summary>
        protected class CmdFreezePreview : CmdMsgBase
        {
            public bool Flag { get; private set; }
            public CmdFreezePreview(bool freeze)
            {
                Flag = freeze;
            }
        }

        protected class CmdEnableParamChangeNotification : CmdMsgBase
        {
            public bool Enable { get; private set; }
            public CmdEnableParamChangeNotification(bool enable)
            {
                Enable = enable;
            }
        }

        protected CameraInfo cameraInfo;
        /// <summary>
        /// Written by the supervisor thread and read by the preview thread. prevRawPreviewImage
        /// keeps the last decoded array so that a frame is decoded only when the reference has
        /// changed.
        /// </summary>
        protected byte[] rawPreviewImage;
        protected byte[] prevRawPreviewImage;
        /// <summary>
        /// Set by CmdFreezePreview and also by DoShoot, which freezes the preview for the length of
        /// a shot.
        /// </summary>
        protected bool freezePreview;
        /// <summary>
        /// MainLoop polls this queue with the non-blocking TryGet, while PreviewDecodeLoop waits on
        /// previewCommandQueue with the blocking Get.
        /// </summary>
        protected  CommandQueue<CmdMsgBase> commandQueue = new CommandQueue<CmdMsgBase>();
        protected CommandQueue<CmdMsgBase> previewCommandQueue = new CommandQueue<CmdMsgBase>();
        /// <summary>
        /// Set by Dispose. SupervisorLoop and MainLoop check it on entry, so a loop that begins
        /// after disposal returns at once.
        /// </summary>
        protected volatile bool isHaltMode;
        CamBase theCamera;

        protected Thread supervisorLoopThread;
        protected Thread previewDecodeThread;
        protected ShootingMode[] acceptableCamModes;

        /// <summary>
        /// Lowest accepted module version, 2.1.4, compared part by part with CamPSmVersion in
        /// MainLoop.
        /// </summary>
        private readonly int[] minRequiredPsModuleVer = new[] {2, 1, 4};

        /// <summary>
        /// Only builds the threads and does not start them; Start does that. ParametersData is
        /// filled for the camera type before any device exists, and InitDevice later hands it to
        /// CamBase.MakeCamera.
        /// </summary>
        public PsCamera(CameraInfo info)
        {
            CameraError=CameraError.None;
            ControlRecPause = false;
            supervisorLoopThread = new Thread(SupervisorLoop) { IsBackground = true };
            previewDecodeThread = new Thread(PreviewDecodeLoop) { IsBackground = true };
            // With AppInfo.IsID only AUTO and PROGRAM are accepted; otherwise AV, TV and MANUAL
            // are accepted too. MainLoop ends the session if the camera reports any other mode.
            acceptableCamModes = AppInfo.IsID ? new [] {ShootingMode.AUTO, ShootingMode.PROGRAM} : new[] {ShootingMode.AUTO, ShootingMode.PROGRAM, ShootingMode.AV, ShootingMode.TV, ShootingMode.MANUAL};
            cameraInfo = info;
            ParametersData = CamBase.InitParams(cameraInfo.CameraType);
        }

        /// <summary>
        /// Body of the supervisor thread. It runs MainLoop and turns any exception into a
        /// CameraError followed by disposal.
        /// </summary>
        protected void SupervisorLoop()
        {
            if (isHaltMode)
            {
                return;
            }

            try
            {
                MainLoop();
            }
            catch (CamBase.LowBatteryLevelException)
            {
                Log.Error("Low battery level");
                CameraError = CameraError.LowBatteryLevel;
                DisposeMe();
            }
            catch (Exception e)
            {
                Log.ErrorFormat("Exception in main loop: {0}", e.Message);
                Log.Error(e.StackTrace);
                // After an error, liveness is checked every 500 ms up to 16 times, about 8 s. If
                // the camera drops out, the loop leaves with false and no error is set. If it is
                // still alive after all 16 checks, the failure is reported as FatalError.
                // theCamera.isAlive is used once the device exists, CameraList otherwise.
                bool camIsAlive = true;
                int n = 0;
                while (n < 16 && (camIsAlive = theCamera != null ? theCamera.isAlive() : CameraList.IsCamConnected(cameraInfo.ID)))
                {
                    Thread.Sleep(500);
                    ++n;
                }
                if (camIsAlive)
                {
                    Log.Error("Camera fatal error");
                    CameraError = CameraError.FatalError;
                }

                DisposeMe();
            }
        }

        /// <summary>
        /// Runs Dispose on a new background thread so the calling loop can return at once. Dispose
        /// then joins the loop threads for up to 5 s each, and this new thread is not one of them.
        /// </summary>
        protected void DisposeMe()
        {
            new Thread(() => Dispose(true)) {IsBackground = true}.Start();
        }

        protected void InitDevice()
        {
            theCamera = CamBase.MakeCamera(cameraInfo, ParametersData);
        }

        /// <summary>
        /// Init order: create the device, open the session, check the module version, wait for rec
        /// mode, load params, fetch the camera log, then clear old files. After that it polls until
        /// a CmdHalt arrives or a fatal condition ends the session.
        /// </summary>
        protected void MainLoop()
        {
            if (isHaltMode)
            {
                return;
            }

            InitDevice();

            Log.Info("begin camera init");
            Log.Info("Open session");
            theCamera.OpenSession();

            Log.Info("camera init: load camera version info");
            theCamera.loadCameraVersionsInfo();
            Log.InfoFormat("ps module version: {0}", theCamera.CamPSmVersion);

            // Takes the text before the first space, splits it on dots and pairs each part with 2,
            // 1, 4; Zip stops at the shorter list. Equal leading pairs are skipped and the first
            // differing pair decides. For example, "2.0.9 x" skips (2,2) and stops at (0,1), which
            // is not greater, so OldPSModule is set. "2.2" gives (2,1), which is accepted. "2.1.4"
            // or "2.1" gives null, which is also accepted. A non-numeric part makes int.Parse
            // throw into SupervisorLoop.
            var inferior = theCamera.CamPSmVersion.Split(' ').First().Split('.').Zip(minRequiredPsModuleVer,
                    (s, p) =>
                    {
                        var v = int.Parse(s);
                        return new {cv = v, pv = p, greater = v > p};
                    })
                .SkipWhile(versionPart => versionPart.cv == versionPart.pv)
                .FirstOrDefault();

            if (inferior!=null && !inferior.greater)
            {
                Log.Error("Old ps module version");
                CameraError = CameraError.OldPSModule;
                theCamera.closeSession();
                DisposeMe();
                return;
            }

            Log.Info("camera init: wait for rec mode");
            theCamera.waitForRec();
            Log.Info("camera init: load params");
            theCamera.loadParams();
            // A failed log download is only logged and does not stop init.
            try
            {
                var camLog = theCamera.getCamLog();
                Log.Info("camera log:\n" + camLog);
            }
            catch (CamBase.CamException)
            {
                Log.Error("camera log downloading failed");
            }
            Log.Info("camera init: clear old files");
            theCamera.clearFiles();

            TimeSpan previewTimeout = theCamera.PreviewFrameTimeout;

            cameraModel = cameraInfo.Name;
            firmwareVersion = theCamera.CamFirmwareVersion;
            moduleVersion = theCamera.CamPSmVersion;

            // While a sequence is active, no commands are taken from the queue, so a capture or
            // zoom is never interleaved with other commands. timeForSeqNext is the time after
            // which the next step may run.
            IEnumerator<DateTime> seq = null;
            
            DateTime timeForSeqNext = DateTime.Now;
            DateTime lastUpdAeAfTime = DateTime.Now;
            DateTime lastPreviewTime = DateTime.MinValue;
            BatteryLevel oldBatteryLevel = BatteryLevel.Unknown;
            while (true)
            {
                var msg = seq == null ? commandQueue.TryGet() : null;
                if (msg == null)
                {
                    // This 20 ms sleep sets the polling period for preview, sequence steps and
                    // status refresh.
                    Thread.Sleep(20);

                    if (!freezePreview)
                    {
                        // A preview frame is fetched at most once per previewTimeout.
                        // lastPreviewTime starts at MinValue, so the first frame is fetched on the
                        // first pass.
                        if (DateTime.Now - lastPreviewTime > previewTimeout)
                        {
                            rawPreviewImage = theCamera.getRawLivePreview();
                            previewCommandQueue.Put(new CmdNewFrame());
                            lastPreviewTime = DateTime.Now;                            
                        }
                    }
                    if (seq != null)
                    {
                        if (DateTime.Now > timeForSeqNext)
                        {
                            // MoveNext runs the sequence's next step on this thread, and the time
                            // it yields is the deadline for the step after it.
                            if (!seq.MoveNext())
                            {
                                seq = null;
                            }
                            else
                            {
                                timeForSeqNext = seq.Current;
                            }
                        }
                    }

                    // Runs only between sequences and at most every 2 s: it refreshes params, logs
                    // battery changes, reacts to the camera's shoot button with a 1 s pause, and
                    // ends the session if the shooting mode is not accepted.
                    if (seq == null)
                    {
                        if (DateTime.Now - lastUpdAeAfTime > TimeSpan.FromSeconds(2))
                        {
                            theCamera.updateParams();
                            if (theCamera.Parameters.BatteryLevel_Gui != oldBatteryLevel)
                            {
                                oldBatteryLevel = theCamera.Parameters.BatteryLevel_Gui;
                                Log.InfoFormat("Battery level: {0}",oldBatteryLevel);
                            }
                            if (theCamera.IsShootPressed())
                            { 
                                OnShootButtonPressed();
                                Thread.Sleep(1000);
                            }

                            if (!acceptableCamModes.Contains(theCamera.Parameters.ShootingMode_Camera))
                            {
                                Log.ErrorFormat("Incorrect camera mode: {0}",theCamera.Parameters.ShootingMode_Camera );
                                CameraError = CameraError.IncorrectMode;
                                theCamera.closeSession();
                                DisposeMe();
                                return;
                            }

                            lastUpdAeAfTime = DateTime.Now;
                        }
                    }
                }
                else
                {
                    // Closes the session and leaves the loop; any commands still queued are never
                    // processed.
                    if (msg is CmdHalt)
                    {
                        theCamera.closeSession();
                        return;
                    }

                    // Because commands are taken only while seq is null, a capture never overlaps
                    // another sequence. The first step of DoShoot runs right away.
                    if (msg is CmdCapture)
                    {
                        Log.Debug("Capture msg");
                        seq = DoShoot().GetEnumerator();
                        if (!seq.MoveNext())
                        {
                            seq = null;
                        }
                        else
                        {
                            timeForSeqNext = seq.Current;
                        }
                    }

                    // Stores the new value in the parameter's _Gui property and then applies it to
                    // the device. ExpComp is stored only with ExpAndFlash or ExpOnly support and
                    // FlashComp only with ExpAndFlash, but setParam is still called with the id
                    // either way.
                    if (msg is CmdModifyParam)
                    {
                        var m = (CmdModifyParam)msg;
                        switch (m.ModifyId)
                        {
                            case ParametersId.FlashMode_id:
                                theCamera.Parameters.FlashMode_Gui = (string)m.Val;
                                break;
                            case ParametersId.FocusingZone_id:
                                theCamera.Parameters.FocusingZone_Gui = (string)m.Val;
                                break;
                            case ParametersId.ImageQuality_id:
                                theCamera.Parameters.ImageQuality_Gui = (string)m.Val;
                                break;
                            case ParametersId.ISOSpeed_id:
                                theCamera.Parameters.ISOSpeed_Gui = (string)m.Val;
                                break;
                            case ParametersId.MeteringType_id:
                                theCamera.Parameters.MeteringType_Gui = (string)m.Val;
                                break;
                            case ParametersId.Resolution_id:
                                theCamera.Parameters.Resolution_Gui = (string)m.Val;
                                break;
                            case ParametersId.WhiteBalance_id:
                                theCamera.Parameters.WhiteBalance_Gui = (string)m.Val;
                                break;
                            case ParametersId.Zoom_id:
                                theCamera.Parameters.Zoom_Gui = (int)m.Val;
                                break;
                            case ParametersId.Av_id:
                                theCamera.Parameters.Av_Gui = (string)m.Val;
                                break;
                            case ParametersId.Tv_id:
                                theCamera.Parameters.Tv_Gui = (string)m.Val;
                                break;
                            case ParametersId.ExpComp_id:
                                if (theCamera.Parameters.ManualExpositionType == ManualExpositionSupportLevel.ExpAndFlash ||
                                    theCamera.Parameters.ManualExpositionType == ManualExpositionSupportLevel.ExpOnly)
                                {
                                    theCamera.Parameters.ExpComp_Gui = (string) m.Val;
                                }
                                break;
                            case ParametersId.FlashComp_id:
                                if (theCamera.Parameters.ManualExpositionType == ManualExpositionSupportLevel.ExpAndFlash)
                                {
                                    theCamera.Parameters.FlashComp_Gui = (string) m.Val;
                                }
                                break;
                            case ParametersId.RedEyeComp_id:
                                theCamera.Parameters.RedEyeCorr_Gui = (string) m.Val;
                                break;
                            case ParametersId.RedEyeLamp_id:
                                theCamera.Parameters.RedEyeLamp_Gui=(string)m.Val;
                                break;
                            case ParametersId.FlashPower_id:
                                theCamera.Parameters.FlashPower_Gui = (string) m.Val;
                                break;
                       }
                            
                        // Zoom is applied as a timed sequence like a shot. ManualFocus_id has no
                        // case in the switch above and is handled here with its bool value.
                        if (m.ModifyId == ParametersId.Zoom_id)
                        {
                            seq = theCamera.setZoomFromParam().GetEnumerator();
                            if (!seq.MoveNext())
                            {
                                seq = null;
                            }
                            else
                            {
                                timeForSeqNext = seq.Current;
                            }
                        }
                        else if (m.ModifyId == ParametersId.ManualFocus_id)
                        {
                            theCamera.Parameters.ManualFocus = (bool) m.Val;
                            theCamera.ApplyManualFocus();
                        }
                        else
                        {
                            theCamera.setParam(m.ModifyId);
                        }
                        // Runs after every parameter change while notifications are enabled by
                        // CmdEnableParamChangeNotification.
                        if (cameraChangeNotificationEnabled)
                        {
                            theCamera.Parameters.CameraVoidModification();                            
                        }
                    }

                    if (msg is CmdUpdateAeAf)
                    {
                        theCamera.updateAeAf();
                    }

                    if (msg is CmdFreezePreview)
                    {
                        freezePreview = ((CmdFreezePreview)msg).Flag;
                    }

                    if (msg is CmdEnableParamChangeNotification)
                    {
                        cameraChangeNotificationEnabled = ((CmdEnableParamChangeNotification) msg).Enable;
                        // Enabling also calls CameraVoidModification once immediately, not just
                        // after the next change.
                        if (cameraChangeNotificationEnabled)
                        {
                            theCamera.Parameters.CameraVoidModification();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Goes through the queue so the flag changes on the supervisor thread, in order with the
        /// other commands.
        /// </summary>
        public override void EnableCameraChangeNotification(bool enable)
        {
            commandQueue.Put(new CmdEnableParamChangeNotification(enable));
        }
        
        /// <summary>
        /// Iterator, so nothing runs until MainLoop calls MoveNext, and each part after a yield
        /// runs once the yielded time has passed. It freezes the preview, makes sure the temp
        /// directory exists and passes on shootAllActions' deadlines. It then adds a 300 ms step
        /// before unfreezing and raising OnCaptureCompleted with the file name the callback
        /// reported, or "" if the callback never ran.
        /// </summary>
        protected IEnumerable<DateTime> DoShoot()
        {
            string file_name = "";
            freezePreview = true;
            Action<string> cb = s =>
            {
                file_name = s;
            };
            string tempDir = AppInfo.TempDir;
            Log.Debug("DoShoot: Pre Directory.Exists");
            if (!System.IO.Directory.Exists(tempDir))
            {
                Log.Debug("DoShoot: CreateDirectorys");                
                System.IO.Directory.CreateDirectory(tempDir);
            }

            var sa = theCamera.shootAllActions(tempDir, cb);
            foreach (var dateTime in sa)
            {
                yield return dateTime;
            }
            yield return DateTime.Now + new TimeSpan(0,0,0,0,300);
            freezePreview = false;
            OnCaptureCompleted(file_name, null);
        }

        /// <summary>
        /// Body of the preview thread. It blocks until a message arrives and exits on CmdHalt.
        /// </summary>
        protected void PreviewDecodeLoop()
        {
            while (true)
            {
                var msg = previewCommandQueue.Get();
                if (msg is CmdHalt)
                {
                    break;
                }

                if (msg is CmdNewFrame)
                {
                    try
                    {
                        // This is a reference comparison, so a CmdNewFrame that arrives while the
                        // same array is still in place is skipped without decoding.
                        if (prevRawPreviewImage != rawPreviewImage)
                        {
                            Bitmap bmp = theCamera.convertRawLivePreview(rawPreviewImage, 2.0f);
                            prevRawPreviewImage = rawPreviewImage;
                            OnNewFrame(bmp);
                        }
                    }
                    catch
                    {
                    }
                }
            }
        }

        #region ICamera interface implementation

        public override string DisplayName
        {
            get
            {
                return cameraInfo.Name;
            }
        }

        public override string ID
        {
            get
            {
                return cameraInfo.ID;
            }
        }

        #region Actions

        /// <summary>
        /// Queued only. If a shot or zoom sequence is running, the capture starts after that
        /// sequence ends.
        /// </summary>
        public override void Capture()
        {
            Log.Debug("Camera.Capture");
            commandQueue.Put(new CmdCapture());
        }

        public override void UpdateAeAf()
        {
            commandQueue.Put(new CmdUpdateAeAf());
        }

        #endregion Actions

        public override void SetParam(ParametersId id, Object value)
        {
            commandQueue.Put(new CmdModifyParam(id, value));
        }

        public override void GetCameraInfo(out string camModel, out string firmwareVer, out string moduleVer)
        {
            camModel = cameraModel;
            firmwareVer = firmwareVersion;
            moduleVer = moduleVersion;
        }

        #region Dispose

        public override void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion Dispose

        #region Start & Stop

        /// <summary>
        /// The preview thread starts first so it is waiting for CmdNewFrame before the supervisor
        /// produces frames. Calling Start twice throws ThreadStateException from Thread.Start.
        /// </summary>
        public override void Start()
        {
            previewDecodeThread.Start();
            supervisorLoopThread.Start();
        }

        public override void Stop()
        {
        }

        #endregion Start & Stop

        /// <summary>
        /// Queued, so the freeze takes effect in command order on the supervisor thread.
        /// </summary>
        public override void  Pause(bool pause)
        {
            commandQueue.Put(new CmdFreezePreview(pause));
        }




        #endregion ICamera interface implementation

        /// <summary>
        /// Marks halt mode and queues CmdHalt to both loops, then waits up to 5 s for each thread
        /// before calling Abort. A thread is not joined when it is the current thread, which covers
        /// a call on a loop thread. OnDisposed is raised last.
        /// </summary>
        private void Dispose(bool disposing)
        {
            if (disposed)
            {
                return;
            }
            disposed = true;

            isHaltMode = true;
            commandQueue.Put(new CmdHalt());
            previewCommandQueue.Put(new CmdHalt());

            Action<Thread> dispose = (thread) =>
                {
                    if (thread.IsAlive && Thread.CurrentThread.ManagedThreadId != thread.ManagedThreadId)
                    {
                        if (!thread.Join(5000))
                        {
                            thread.Abort();
                        }
                    }
                };

            dispose(supervisorLoopThread);
            dispose(previewDecodeThread);

            OnDisposed();
        }

        ~PsCamera()
        {
            Dispose(false);
        }
    }

}
