/*
 * Tracks the cameras attached over USB, keyed by each device's SymbolicName. The list is rebuilt
 * at construction and on every device-notify event. Devices are matched on one fixed
 * vendor/product ID pair. A known device that is no longer alive is reopened, and names not seen
 * in a scan are closed and dropped. The cameraFound and cameraReady signals fire only when a
 * previously unknown camera is added.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reactive;
using LibUsbDotNet;
using LibUsbDotNet.DeviceNotify;
using LibUsbDotNet.Main;
using Mars.Common.Logging;
using Mars.quariVia.Core;
using Mars.quariVia.Ps.Camera;

namespace Mars.quariVia.Ps
{
    public class CameraList : CameraListBase
    {
        private readonly Dictionary<string, ICameraInfo> cameras = new Dictionary<string, ICameraInfo>();
        /// <summary>
        /// Opened when the field is initialized, so plug and unplug events start arriving once the
        /// constructor subscribes.
        /// </summary>
        private readonly IDeviceNotifier deviceNotifier = DeviceNotifier.OpenDeviceNotifier();

        public class CantOpenDeviceException : Exception
        {
            public CantOpenDeviceException() : base("Can't open USB device") { }
        }

        public CameraList()
        {
            // USB library errors are only logged.
            UsbDevice.UsbErrorEvent += UsbDevice_UsbErrorEvent;
            deviceNotifier.OnDeviceNotify += deviceNotifier_OnDeviceNotify;                
            // Runs an initial scan; its exceptions propagate out of the constructor.
            Update();
        }

        void UsbDevice_UsbErrorEvent(object sender, UsbError e)
        {
            Log.ErrorFormat("Usb error: {0}, decription: {1}, error code: {2}, win32 error code: {3}", e.ToString(), e.Description, e.ErrorCode, e.Win32ErrorNumber);
        }

        private void deviceNotifier_OnDeviceNotify(object sender, DeviceNotifyEventArgs e)
        {
            Update(); 
        }

        /// <summary>
        /// Logs and rethrows, so a failed scan also propagates out of the notifier callback.
        /// </summary>
        private void Update()
        {
            try
            {
                DoUpdate();
            }
            catch (Exception exception)
            {
                Log.ErrorFormat("CameraList update exception: {0}, {1}", exception.Message, exception.StackTrace);
                throw;
            }
        }

        private UsbDevice OpenDevice(UsbRegistry r)
        {
            UsbDevice d;
            // A false return from Open becomes CantOpenDeviceException, which DoUpdate uses to
            // skip that device.
            if (!r.Open(out d)) throw new CantOpenDeviceException();
            return d;
        }

        private void DoUpdate()
        {
            bool cameraFound = false;
            // Starts with every known name. Names seen in this scan are removed, and those left
            // over are closed and dropped after the loop.
            HashSet<string> camNames = new HashSet<string>(cameras.Keys);
            UsbRegDeviceList allDevices = UsbDevice.AllDevices;
            for (int i = 0; i < allDevices.Count; ++i)
            {
                // Only devices with this exact vendor/product ID pair are considered.
                if (allDevices[i].Vid == 0x04A9 && allDevices[i].Pid == 0x3041)
                {
                    string currentCamName = allDevices[i].DeviceProperties["SymbolicName"].ToString();
                    if (cameras.ContainsKey(currentCamName))
                    {
                        // If a known device is no longer alive it is closed and reopened. If
                        // reopening fails, continue skips the Remove below, so its name stays in
                        // camNames and the entry is closed and removed after the loop.
                        if (!((CameraInfo)cameras[currentCamName]).Device.UsbRegistryInfo.IsAlive)
                        {
                            try { ((CameraInfo)cameras[currentCamName]).Device.Close(); } catch { }
                            try { cameras[currentCamName] = new CameraInfo(OpenDevice(allDevices[i]), currentCamName); }
                            catch (CantOpenDeviceException) { continue; }
                        }
                        camNames.Remove(currentCamName);
                    }
                    else
                    {
                        CameraInfo info;
                        // A device that CameraInfo rejects as unknown, or that cannot be opened,
                        // is skipped and not added.
                        try { info = new CameraInfo(OpenDevice(allDevices[i]), currentCamName); }
                        catch (CameraInfo.UnknownDevice) { continue; }
                        catch (CantOpenDeviceException) { continue; }
                        cameraFound = true;
                        cameras[currentCamName] = info;

                        Log.Info("New camera connected");
                        Log.InfoFormat("    {0}", cameras[currentCamName].Name);
                    }
                }
            }

            foreach (string name in camNames)
            {
                try{ ((CameraInfo)cameras[name]).Device.Close(); } catch { }
                cameras.Remove(name);
            }

            // Fires only for newly added cameras; reopening or removing a device sends no signal.
            if (cameraFound)
            {
                this.cameraFound.OnNext(cameraFound);
                cameraReady.OnNext(Unit.Default);
            }
        }

        /// <summary>
        /// Scans the current USB devices directly, without using the cached dictionary.
        /// </summary>
        public static bool IsCamConnected(string cameraID)
        {
            UsbRegDeviceList allUSBDevices = UsbDevice.AllDevices;

            for (int i = 0; i < allUSBDevices.Count; ++i)
                if (allUSBDevices[i].Vid == 0x04A9 && allUSBDevices[i].Pid == 0x3041)
                    if (allUSBDevices[i].DeviceProperties["SymbolicName"].ToString() == cameraID)
                        return true;
            return false;
        }

        public override ReadOnlyCollection<ICameraInfo> Get()
        {
            // ToList copies the values, so the returned list does not change on later scans.
            return cameras.Values.ToList().AsReadOnly();
        }
    }
}
