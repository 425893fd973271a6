// Stand-in camera: the USB bus the stand-in cameras are plugged into. On first use it plugs in the
// cameras named by the environment variable PS_STUB_CAMERAS (product strings separated by ';').
using System;
using System.Collections.Generic;
using LibUsbDotNet.DeviceNotify;

namespace LibUsbDotNet.StandIn
{
    public static class StandInUsb
    {
        private static readonly object sync = new object();
        private static readonly List<StandInCamera> cameras = new List<StandInCamera>();
        private static readonly List<StandInNotifier> notifiers = new List<StandInNotifier>();
        private static int plugCount;

        static StandInUsb()
        {
            string names = Environment.GetEnvironmentVariable("PS_STUB_CAMERAS") ?? "";
            foreach (string name in names.Split(';'))
            {
                if (name.Trim().Length > 0)
                    Plug(name.Trim());
            }
        }

        /// <summary>A snapshot of the cameras plugged in now.</summary>
        public static IList<StandInCamera> Cameras
        {
            get
            {
                lock (sync)
                    return new List<StandInCamera>(cameras);
            }
        }

        public static StandInCamera Plug(string productString)
        {
            StandInCamera camera;
            lock (sync)
            {
                plugCount++;
                camera = new StandInCamera(productString, @"\\?\usb#vid_04a9&pid_3041#standin" + plugCount);
                cameras.Add(camera);
            }
            Notify();
            return camera;
        }

        public static void Unplug(StandInCamera camera)
        {
            lock (sync)
            {
                if (!cameras.Remove(camera))
                    return;
                camera.Unplug();
            }
            Notify();
        }

        internal static void AddNotifier(StandInNotifier notifier)
        {
            lock (sync)
                notifiers.Add(notifier);
        }

        private static void Notify()
        {
            StandInNotifier[] all;
            lock (sync)
                all = notifiers.ToArray();
            foreach (StandInNotifier notifier in all)
                notifier.Raise();
        }
    }
}
