// Stand-in for the LibUsbDotNet package (not served by NuGet here): the LibUsbDotNet.Main types
// the program uses (device registry and list, error event data, error codes, endpoint ids).
using System;
using System.Collections.Generic;
using LibUsbDotNet.StandIn;

namespace LibUsbDotNet.Main
{
    /// <summary>What the bus knows about one plugged stand-in camera.</summary>
    public class UsbRegistry
    {
        private readonly StandInCamera camera;

        internal UsbRegistry(StandInCamera camera)
        {
            this.camera = camera;
            // Only SymbolicName is set in this stub, whereas LibUsbDotNet fills this dictionary
            // with many more device properties read from the system.
            DeviceProperties = new Dictionary<string, object> { { "SymbolicName", camera.SymbolicName } };
        }

        public int Vid => 0x04A9;   // Canon

        public int Pid => 0x3041;   // PowerShot in PTP mode

        public Dictionary<string, object> DeviceProperties { get; }

        public bool IsAlive => camera.IsPlugged;

        public bool Open(out UsbDevice usbDevice)
        {
            usbDevice = camera.IsPlugged && !camera.HeldByAnotherProgram ? new UsbDevice(camera, this) : null;
            return usbDevice != null;
        }
    }

    public class UsbRegDeviceList
    {
        private readonly List<UsbRegistry> registries;

        internal UsbRegDeviceList(List<UsbRegistry> registries)
        {
            this.registries = registries;
        }

        public int Count => registries.Count;

        public UsbRegistry this[int index] => registries[index];
    }

    public class UsbError : EventArgs
    {
        internal UsbError(ErrorCode errorCode, int win32ErrorNumber, string description)
        {
            ErrorCode = errorCode;
            Win32ErrorNumber = win32ErrorNumber;
            Description = description;
        }

        public string Description { get; }

        public ErrorCode ErrorCode { get; }

        public int Win32ErrorNumber { get; }

        public override string ToString()
        {
            return string.Format("{0} (Win32 error {1}): {2}", ErrorCode, Win32ErrorNumber, Description);
        }
    }

    public enum ErrorCode
    {
        None = 0,
        IoTimedOut,
        DeviceNotFound,
        IoCancelled
    }

    public enum ReadEndpointID
    {
        Ep01 = 0x81
    }

    public enum WriteEndpointID
    {
        Ep02 = 0x02
    }
}
