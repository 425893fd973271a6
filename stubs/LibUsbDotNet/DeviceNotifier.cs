// Stand-in for the LibUsbDotNet package (not served by NuGet here): device arrival/removal
// notification. Every notifier opened is told, synchronously on the caller's thread, when
// LibUsbDotNet.StandIn.StandInUsb plugs or unplugs a stand-in camera.
using System;
using LibUsbDotNet.StandIn;

namespace LibUsbDotNet.DeviceNotify
{
    public static class DeviceNotifier
    {
        public static IDeviceNotifier OpenDeviceNotifier()
        {
            var notifier = new StandInNotifier();
            StandInUsb.AddNotifier(notifier);
            return notifier;
        }
    }

    public interface IDeviceNotifier
    {
        event EventHandler<DeviceNotifyEventArgs> OnDeviceNotify;
    }

    public class DeviceNotifyEventArgs : EventArgs
    {
        internal DeviceNotifyEventArgs()
        {
        }
    }

    internal class StandInNotifier : IDeviceNotifier
    {
        public event EventHandler<DeviceNotifyEventArgs> OnDeviceNotify;

        internal void Raise()
        {
            OnDeviceNotify?.Invoke(this, new DeviceNotifyEventArgs());
        }
    }
}
