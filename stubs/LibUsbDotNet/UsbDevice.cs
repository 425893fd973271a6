// Stand-in for the LibUsbDotNet package (not served by NuGet here): the USB device, its bulk
// endpoints and its info. Instead of real hardware it talks to the stand-in cameras of
// LibUsbDotNet.StandIn: what the writer sends is handed to the camera, and the containers the
// camera answers with are queued for the reader.
using System;
using System.Collections.Generic;
using System.Threading;
using LibUsbDotNet.Info;
using LibUsbDotNet.Main;
using LibUsbDotNet.StandIn;

namespace LibUsbDotNet
{
    /// <summary>One opened stand-in camera.</summary>
    public class UsbDevice
    {
        private const int Win32DeviceNotConnected = 1167; // ERROR_DEVICE_NOT_CONNECTED

        private readonly StandInCamera camera;
        private readonly object sync = new object();
        private readonly Queue<byte[]> queue = new Queue<byte[]>();
        private int headOffset; // bytes of the head container already read
        private bool closed;

        internal UsbDevice(StandInCamera camera, UsbRegistry registry)
        {
            this.camera = camera;
            UsbRegistryInfo = registry;
            Info = new UsbDeviceInfo(camera.ProductString);
        }

        /// <summary>Raised when a read or write fails because the device is unplugged.</summary>
        public static event EventHandler<UsbError> UsbErrorEvent;

        /// <summary>A fresh list of the registries of the stand-in cameras plugged in now.</summary>
        public static UsbRegDeviceList AllDevices
        {
            // In this stub the list holds only the cameras plugged into StandInUsb, unlike
            // LibUsbDotNet, which enumerates the USB devices on the system.
            get
            {
                var registries = new List<UsbRegistry>();
                foreach (StandInCamera camera in StandInUsb.Cameras)
                    registries.Add(new UsbRegistry(camera));
                return new UsbRegDeviceList(registries);
            }
        }

        public UsbDeviceInfo Info { get; }

        public UsbRegistry UsbRegistryInfo { get; }

        public bool Close()
        {
            lock (sync)
            {
                closed = true;
                queue.Clear();
                headOffset = 0;
                Monitor.PulseAll(sync);
            }
            return true;
        }

        public UsbEndpointReader OpenEndpointReader(ReadEndpointID readEndpointID)
        {
            // In this stub every reader of a device shares one answer queue, whatever endpoint ID
            // is given, unlike LibUsbDotNet, where each endpoint has its own transfers.
            return new UsbEndpointReader(this, (int)readEndpointID);
        }

        public UsbEndpointWriter OpenEndpointWriter(WriteEndpointID writeEndpointID)
        {
            return new UsbEndpointWriter(this, (int)writeEndpointID);
        }

        internal ErrorCode Send(int endpoint, byte[] buffer, out int transferLength)
        {
            transferLength = 0;
            lock (sync)
            {
                if (closed)
                    return ErrorCode.IoCancelled;
            }
            List<byte[]> answers = camera.Execute(buffer);
            if (answers == null)
                return Fail(endpoint, "Write");
            lock (sync)
            {
                if (closed)
                    return ErrorCode.IoCancelled;
                foreach (byte[] answer in answers)
                    queue.Enqueue(answer);
                Monitor.PulseAll(sync);
            }
            transferLength = buffer.Length;
            return ErrorCode.None;
        }

        /// <summary>Hands out the head queued container (or the next part of it); a timeout of 0 or less waits forever.</summary>
        internal ErrorCode Receive(int endpoint, byte[] buffer, int offset, int count, int timeout, out int transferLength)
        {
            transferLength = 0;
            DateTime deadline = DateTime.UtcNow.AddMilliseconds(timeout);
            lock (sync)
            {
                while (camera.IsPlugged)
                {
                    if (closed)
                        return ErrorCode.IoCancelled;
                    if (queue.Count > 0)
                    {
                        byte[] head = queue.Peek();
                        transferLength = Math.Min(count, head.Length - headOffset);
                        Buffer.BlockCopy(head, headOffset, buffer, offset, transferLength);
                        headOffset += transferLength;
                        if (headOffset == head.Length)
                        {
                            queue.Dequeue();
                            headOffset = 0;
                        }
                        return ErrorCode.None;
                    }
                    int left = timeout <= 0 ? 100 : (int)(deadline - DateTime.UtcNow).TotalMilliseconds;
                    if (left <= 0)
                        return ErrorCode.IoTimedOut;
                    Monitor.Wait(sync, Math.Min(left, 100)); // wake now and then to notice an unplug
                }
            }
            return Fail(endpoint, "Read");
        }

        private ErrorCode Fail(int endpoint, string operation)
        {
            string description = string.Format("{0} on endpoint 0x{1:X2} failed: {2} ({3}) is unplugged",
                operation, endpoint, camera.ProductString, camera.SymbolicName);
            UsbErrorEvent?.Invoke(this, new UsbError(ErrorCode.DeviceNotFound, Win32DeviceNotConnected, description));
            return ErrorCode.DeviceNotFound;
        }
    }

    public class UsbEndpointReader
    {
        private readonly UsbDevice device;
        private readonly int endpoint;

        internal UsbEndpointReader(UsbDevice device, int endpoint)
        {
            this.device = device;
            this.endpoint = endpoint;
        }

        public ErrorCode Read(byte[] buffer, int offset, int count, int timeout, out int transferLength)
        {
            return device.Receive(endpoint, buffer, offset, count, timeout, out transferLength);
        }
    }

    public class UsbEndpointWriter
    {
        private readonly UsbDevice device;
        private readonly int endpoint;

        internal UsbEndpointWriter(UsbDevice device, int endpoint)
        {
            this.device = device;
            this.endpoint = endpoint;
        }

        public ErrorCode Write(byte[] buffer, int timeout, out int transferLength)
        {
            // The timeout is ignored in this stub and the write finishes at once, unlike
            // LibUsbDotNet, which uses the timeout to bound the transfer.
            return device.Send(endpoint, buffer, out transferLength);
        }
    }
}

namespace LibUsbDotNet.Info
{
    public class UsbDeviceInfo
    {
        internal UsbDeviceInfo(string productString)
        {
            ProductString = productString;
        }

        public string ProductString { get; }
    }
}
