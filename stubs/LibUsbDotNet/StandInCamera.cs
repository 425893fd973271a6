// Stand-in camera: a Canon PowerShot running the PSm module, answering the PTP containers the host
// writes to its USB bulk endpoint. All state sits under one lock: the program's camera thread and
// a test thread may touch it at once.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;

namespace LibUsbDotNet.StandIn
{
    public class StandInCamera
    {
        // PTP container types
        private const ushort TypeCommand = 1, TypeData = 2, TypeResponse = 3;

        // PTP operation codes
        private const ushort OpOpenSession = 0x1002, OpCloseSession = 0x1003, OpGetStorageIds = 0x1004,
            OpGetObjectHandles = 0x1007, OpGetObjectInfo = 0x1008, OpGetObject = 0x1009, OpDeleteObject = 0x100B,
            OpGetDevicePropValue = 0x1015, OpPSmGetValue = 0x9998, OpPSmCommand = 0x9999;

        // PTP response codes
        private const ushort RcOk = 0x2001, RcGeneralError = 0x2002, RcSessionNotOpen = 0x2003,
            RcOperationNotSupported = 0x2005, RcInvalidObjectHandle = 0x2009, RcSessionAlreadyOpen = 0x201E;

        // PSm sub-commands of PSmGetValue
        private const uint PsmGetZoom = 0x01, PsmGetEventNumberDataSimple = 0x02, PsmGetPropertyNumberData = 0x03,
            PsmGetCamProperty = 0x04, PsmGetVBat = 0x05, PsmGetMode = 0x06, PsmGetVideoSettings = 0x07,
            PsmGetLiveImage = 0x08;

        // PSm sub-commands of PSmCommand
        private const uint PsmShoot = 0x81, PsmSetProperty = 0x82, PsmUpdateAeAf = 0x83, PsmSetZoom = 0x84,
            PsmEnableKbd = 0x85, PsmEnableLcd = 0x86, PsmGetCamLog = 0x87, PsmManualFocus = 0x88,
            PsmAutoFocus = 0x89, PsmGetPSmVersion = 0x8A, PsmGetCamVersion = 0x8B;

        // Bits of GetEventNumberDataSimple
        private const int EventShootFinished = 2, EventZoomFinished = 8, EventButtonPressed = 16, ButtonShootFull = 32;

        private const int LiveWidth = 360, LiveHeight = 240, ShotWidth = 640, ShotHeight = 480;
        private const uint StorageId = 0x00010001;
        private const ushort FormatText = 0x3004, FormatJpeg = 0x3801;
        private const string CamLogName = "img_0002.jpg";
        private const int LogLines = 20;

        private readonly object sync = new object();
        private readonly Dictionary<uint, int> properties = new Dictionary<uint, int>
        {
            { 0x31, 0x8000 }, { 0x37, 0x8000 }, { 0x38, 0x8000 } // shooting mode AUTO on every model
        };
        private readonly List<StoredObject> objects = new List<StoredObject>();
        private readonly Queue<string> log = new Queue<string>();
        private bool plugged = true, held;
        private bool sessionOpen;
        private string psmVersion = "2.1.5";
        private string firmwareVersion = "GM1.00A";
        private int mode = 1;
        private int batteryRaw = 4000, batteryMax = 4000, batteryMin = 3000;
        private int zoom, events, buttons, aeAfUpdates;
        private uint nextHandle = 1;
        private int nextImageNumber = 100;

        internal StandInCamera(string productString, string symbolicName)
        {
            ProductString = productString;
            SymbolicName = symbolicName;
            Log("Plugged in as {0}", symbolicName);
        }

        public string ProductString { get; }
        public string SymbolicName { get; }
        public bool IsPlugged { get { lock (sync) return plugged; } }
        public string PSmVersion { get { lock (sync) return psmVersion; } set { lock (sync) psmVersion = value; } }
        public int Mode { get { lock (sync) return mode; } set { lock (sync) mode = value; } } // 1 = rec
        public int BatteryRaw { get { lock (sync) return batteryRaw; } set { lock (sync) batteryRaw = value; } }
        public bool HeldByAnotherProgram { get { lock (sync) return held; } set { lock (sync) held = value; } } // it can't be opened
        public int Zoom { get { lock (sync) return zoom; } }
        public int AeAfUpdates { get { lock (sync) return aeAfUpdates; } } // UpdateAEAF commands received
        public int ObjectCount { get { lock (sync) return objects.Count; } }

        public int GetProperty(uint id)
        {
            lock (sync)
                return Property(id);
        }

        /// <summary>Changes a property as if the camera's own dial or buttons did.</summary>
        public void SetProperty(uint id, int value)
        {
            lock (sync)
            {
                properties[id] = value;
                Log("Property 0x{0:X} set on the camera to {1}", id, value);
            }
        }

        /// <summary>The shoot button pressed fully on the camera (reported by the next event poll).</summary>
        public void PressShootButton()
        {
            lock (sync)
            {
                events |= EventButtonPressed;
                buttons |= ButtonShootFull;
                Log("Shoot button pressed");
            }
        }

        internal void Unplug()
        {
            lock (sync)
            {
                plugged = false;
                sessionOpen = false;
            }
        }

        /// <summary>
        /// Handles one container written by the host and returns the containers to queue for it
        /// (data if any, then the response); null when unplugged.
        /// </summary>
        internal List<byte[]> Execute(byte[] container)
        {
            var answers = new List<byte[]>();
            lock (sync)
            {
                if (!plugged)
                    return null;
                if (container.Length < 12 || BitConverter.ToUInt16(container, 4) != TypeCommand)
                    return answers; // the host never sends a data phase; nothing else to answer
                int length = Math.Min(container.Length, (int)BitConverter.ToUInt32(container, 0));
                ushort code = BitConverter.ToUInt16(container, 6);
                uint transactionId = BitConverter.ToUInt32(container, 8);
                var p = new uint[5]; // missing parameters read 0
                for (int i = 0; i < p.Length && 16 + 4 * i <= length; i++)
                    p[i] = BitConverter.ToUInt32(container, 12 + 4 * i);

                byte[] data;
                ushort response;
                try
                {
                    response = Handle(code, p, out data);
                }
                catch (Exception e)
                {
                    Log("Operation 0x{0:X4} failed: {1}", code, e.Message);
                    response = RcGeneralError;
                    data = null;
                }
                if (data != null)
                    answers.Add(Container(TypeData, code, transactionId, data));
                answers.Add(Container(TypeResponse, response, transactionId, new byte[0]));
            }
            return answers;
        }

        private ushort Handle(ushort code, uint[] p, out byte[] data)
        {
            data = null;
            // In PTP, OpenSession with session ID 0 fails with InvalidParameter; this stub opens a
            // session for any ID, 0 included.
            if (code == OpOpenSession)
            {
                if (sessionOpen)
                    return RcSessionAlreadyOpen;
                sessionOpen = true;
                Log("OpenSession {0}", p[0]);
                return RcOk;
            }
            // PTP answers GetDeviceInfo outside a session; this stub has no GetDeviceInfo, so it
            // answers SessionNotOpen before a session and OperationNotSupported after.
            if (!sessionOpen)
                return RcSessionNotOpen;

            switch (code)
            {
                case OpCloseSession:
                    sessionOpen = false;
                    Log("CloseSession");
                    return RcOk;
                case OpGetStorageIds:
                    data = Ints(1, (int)StorageId);
                    return RcOk;
                // In PTP, GetObjectHandles takes a storage ID, a format code and an association
                // handle to filter by; this stub ignores all three and lists every object.
                case OpGetObjectHandles:
                    var handles = new List<int> { objects.Count };
                    foreach (StoredObject o in objects)
                        handles.Add((int)o.Handle);
                    data = Ints(handles.ToArray());
                    return RcOk;
                case OpGetObjectInfo:
                case OpGetObject:
                // PTP lets DeleteObject take 0xFFFFFFFF to delete all objects; this stub looks
                // that value up as a handle and answers InvalidObjectHandle.
                case OpDeleteObject:
                    StoredObject obj = objects.Find(o => o.Handle == p[0]);
                    if (obj == null)
                        return RcInvalidObjectHandle;
                    if (code == OpGetObjectInfo)
                        data = ObjectInfo(obj);
                    else if (code == OpGetObject)
                        data = obj.Data;
                    else
                    {
                        objects.Remove(obj);
                        Log("DeleteObject {0}", obj.Name);
                    }
                    return RcOk;
                // PTP sends a property value in the datatype its descriptor declares and answers
                // DevicePropNotSupported for an unknown property; this stub always answers a
                // 32-bit integer, 0 when the property is unknown.
                case OpGetDevicePropValue:
                    data = Ints(Property(p[0]));
                    return RcOk;
                case OpPSmGetValue:
                    data = PSmValue(p);
                    return data != null ? RcOk : RcOperationNotSupported;
                case OpPSmCommand:
                    return PSmCommand(p, out data);
                default:
                    return RcOperationNotSupported;
            }
        }

        /// <summary>The data PSmGetValue answers with; null for an unknown sub-command.</summary>
        private byte[] PSmValue(uint[] p)
        {
            switch (p[0])
            {
                case PsmGetZoom: return Ints(zoom);
                case PsmGetEventNumberDataSimple:
                    byte[] data = Ints(events, buttons);
                    events = 0;
                    buttons = 0;
                    return data;
                case PsmGetPropertyNumberData: return Ints(Property(p[1]));
                case PsmGetCamProperty: return Ints(0);
                case PsmGetVBat: return Ints(batteryRaw, batteryMax, batteryMin);
                case PsmGetMode: return Ints(mode);
                case PsmGetVideoSettings: return Ints(LiveWidth, LiveHeight, LiveWidth, LiveHeight);
                case PsmGetLiveImage: return LiveImage();
                default: return null;
            }
        }

        private ushort PSmCommand(uint[] p, out byte[] data)
        {
            data = null;
            switch (p[0])
            {
                case PsmShoot:
                    Shoot();
                    break;
                case PsmSetProperty:
                    properties[p[1]] = (int)p[2];
                    Log("SetProperty 0x{0:X} = {1}", p[1], (int)p[2]);
                    break;
                case PsmUpdateAeAf:
                    aeAfUpdates++;
                    break;
                case PsmSetZoom:
                    zoom = (int)p[1];
                    events |= EventZoomFinished;
                    Log("Zoom {0}", zoom);
                    break;
                case PsmEnableKbd:
                case PsmEnableLcd:
                case PsmManualFocus:
                case PsmAutoFocus:
                    Log("PSm command 0x{0:X2}", p[0]);
                    break;
                case PsmGetCamLog:
                    Log("GetCamLog");
                    objects.RemoveAll(o => o.Name == CamLogName);
                    AddObject(CamLogName, FormatText, Encoding.ASCII.GetBytes(string.Join("\r\n", log) + "\r\n"), 0, 0);
                    break;
                case PsmGetPSmVersion:
                    data = Encoding.ASCII.GetBytes(psmVersion + "\0");
                    break;
                case PsmGetCamVersion:
                    data = Encoding.ASCII.GetBytes(firmwareVersion + "\0");
                    break;
                default:
                    return RcOperationNotSupported;
            }
            return RcOk;
        }

        private void Shoot()
        {
            byte[] jpeg;
            using (Bitmap bitmap = Draw(ShotWidth, ShotHeight))
            using (var stream = new MemoryStream())
            {
                bitmap.Save(stream, ImageFormat.Jpeg);
                jpeg = stream.ToArray();
            }
            string name = string.Format("IMG_{0:D4}.JPG", nextImageNumber++);
            AddObject(name, FormatJpeg, jpeg, ShotWidth, ShotHeight);
            events |= EventShootFinished;
            Log("Shoot {0} ({1} bytes)", name, jpeg.Length);
        }

        /// <summary>The live image: 6 bytes per 4 pixels, U Y0 V Y1 Y2 Y3 (U, V signed, of the 4 pixels' average).</summary>
        private byte[] LiveImage()
        {
            const int rowBytes = LiveWidth * 3;
            var bgr = new byte[rowBytes * LiveHeight];
            using (Bitmap bitmap = Draw(LiveWidth, LiveHeight))
            {
                BitmapData bits = bitmap.LockBits(new Rectangle(0, 0, LiveWidth, LiveHeight),
                    ImageLockMode.ReadOnly, PixelFormat.Format24bppRgb);
                for (int y = 0; y < LiveHeight; y++)
                    Marshal.Copy(bits.Scan0 + y * bits.Stride, bgr, y * rowBytes, rowBytes);
                bitmap.UnlockBits(bits);
            }

            var yuv = new byte[LiveWidth * LiveHeight * 6 / 4];
            var luma = new byte[4];
            int at = 0;
            for (int i = 0; i < bgr.Length; i += 12)
            {
                double u = 0, v = 0;
                for (int k = 0; k < 4; k++)
                {
                    int b = bgr[i + 3 * k], g = bgr[i + 3 * k + 1], r = bgr[i + 3 * k + 2];
                    double y = 0.299 * r + 0.587 * g + 0.114 * b; // BT.601
                    luma[k] = (byte)Math.Round(y);
                    u += (b - y) / 1.772 / 4;
                    v += (r - y) / 1.402 / 4;
                }
                yuv[at++] = Chroma(u);
                yuv[at++] = luma[0];
                yuv[at++] = Chroma(v);
                yuv[at++] = luma[1];
                yuv[at++] = luma[2];
                yuv[at++] = luma[3];
            }
            return yuv;
        }

        /// <summary>The scene: sky-blue background and a centred red square that grows with the zoom.</summary>
        private Bitmap Draw(int width, int height)
        {
            int side = Math.Min(height, height * (8 + zoom) / 32); // height * (1 + zoom / 8) / 4
            var bitmap = new Bitmap(width, height, PixelFormat.Format24bppRgb);
            using (Graphics graphics = Graphics.FromImage(bitmap))
            using (var red = new SolidBrush(Color.FromArgb(220, 40, 40)))
            {
                graphics.Clear(Color.FromArgb(90, 160, 230));
                graphics.FillRectangle(red, (width - side) / 2, (height - side) / 2, side, side);
            }
            return bitmap;
        }

        private void AddObject(string name, ushort format, byte[] data, int width, int height)
        {
            objects.Add(new StoredObject
            {
                Handle = nextHandle++,
                Name = name,
                Format = format,
                Data = data,
                Width = width,
                Height = height,
                Captured = DateTime.Now
            });
        }

        private int Property(uint id)
        {
            int value;
            return properties.TryGetValue(id, out value) ? value : 0;
        }

        /// <summary>Appends a line to the log the GetCamLog command stores; keeps the recent lines only.</summary>
        private void Log(string format, params object[] args)
        {
            log.Enqueue(DateTime.Now.ToString("HH:mm:ss ", CultureInfo.InvariantCulture) + string.Format(format, args));
            while (log.Count > LogLines)
                log.Dequeue();
        }

        /// <summary>The standard PTP ObjectInfo dataset.</summary>
        private static byte[] ObjectInfo(StoredObject o)
        {
            using (var stream = new MemoryStream())
            using (var w = new BinaryWriter(stream))
            {
                w.Write(StorageId);
                w.Write(o.Format);
                w.Write((ushort)0);                       // ProtectionStatus
                w.Write((uint)o.Data.Length);             // ObjectCompressedSize
                w.Write((ushort)0);                       // ThumbFormat
                w.Write(0u);                              // ThumbCompressedSize
                w.Write(0u);                              // ThumbPixWidth
                w.Write(0u);                              // ThumbPixHeight
                w.Write((uint)o.Width);                   // ImagePixWidth
                w.Write((uint)o.Height);                  // ImagePixHeight
                w.Write(o.Format == FormatJpeg ? 24u : 0u); // ImageBitDepth
                w.Write(0u);                              // ParentObject
                w.Write((ushort)0);                       // AssociationType
                w.Write(0u);                              // AssociationDesc
                w.Write(0u);                              // SequenceNumber
                string date = o.Captured.ToString("yyyyMMdd'T'HHmmss", CultureInfo.InvariantCulture);
                WritePtpString(w, o.Name);
                WritePtpString(w, date);                  // CaptureDate
                WritePtpString(w, date);                  // ModificationDate
                WritePtpString(w, "");                    // Keywords
                w.Flush();
                return stream.ToArray();
            }
        }

        /// <summary>u8 number of chars including the NUL (0 when empty), then the UTF-16LE chars and the NUL.</summary>
        private static void WritePtpString(BinaryWriter w, string s)
        {
            if (s.Length == 0)
            {
                w.Write((byte)0);
                return;
            }
            w.Write((byte)(s.Length + 1));
            w.Write(Encoding.Unicode.GetBytes(s + "\0"));
        }

        private static byte[] Ints(params int[] values)
        {
            var bytes = new byte[values.Length * 4];
            Buffer.BlockCopy(values, 0, bytes, 0, bytes.Length); // little-endian, as PTP wants
            return bytes;
        }

        private static byte Chroma(double c)
        {
            return (byte)(sbyte)Math.Max(-128, Math.Min(127, Math.Round(c)));
        }

        private static byte[] Container(ushort type, ushort code, uint transactionId, byte[] payload)
        {
            var container = new byte[12 + payload.Length];
            BitConverter.GetBytes(container.Length).CopyTo(container, 0);
            BitConverter.GetBytes(type).CopyTo(container, 4);
            BitConverter.GetBytes(code).CopyTo(container, 6);
            BitConverter.GetBytes(transactionId).CopyTo(container, 8);
            payload.CopyTo(container, 12);
            return container;
        }

        private class StoredObject
        {
            public uint Handle;
            public string Name;
            public ushort Format;
            public byte[] Data;
            public int Width;
            public int Height;
            public DateTime Captured;
        }
    }
}
