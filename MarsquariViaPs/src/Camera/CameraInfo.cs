/*
 * Identifies a connected USB device as one of the supported camera models from its product string,
 * and records it. The constructor reads the product string, passes it to DetectCamera, and stores
 * the device, type, name and internal id. Any name without both the required prefix and a known
 * model token ends in UnknownDevice.
 */
using System;

namespace Mars.quariVia.Ps.Camera
{
    public class CameraInfo:Core.CameraInfoBase
    {
        /// <summary>
        /// Set only in the constructor, and only after detection succeeds.
        /// </summary>
        public LibUsbDotNet.UsbDevice Device { get; private set; }
        public CameraType CameraType { get; private set; }
        
        /// <summary>
        /// Checks the required prefix first, then the model tokens in the listed order, and returns
        /// the first match. A string that has a model token but lacks the prefix throws at once.
        /// Some tokens include a suffix that the returned enum name lacks.
        /// </summary>
        private static CameraType DetectCamera(string name)
        {
            // Contains is ordinal and case-sensitive, so a prefix in a different case is rejected.
            // A null name throws NullReferenceException here, and the constructor does not
            // translate it.
            if (!name.Contains("Canon PowerShot"))
            {
                throw new UnknownDevice();
            }

            if (name.Contains("A495"))
            {
                return CameraType.A495;
            }

            if (name.Contains("SX130"))
            {
                return CameraType.SX130;
            }

            if (name.Contains("A800"))
            {
                return CameraType.A800;
            }

            if (name.Contains("SX150"))
            {
                return CameraType.SX150;
            }

            if (name.Contains("A2200"))
            {
                return CameraType.A2200;
            }

            if (name.Contains("SX40HS"))
            {
                return CameraType.SX40;
            }

            if (name.Contains("A810"))
            {
                return CameraType.A810;
            }

            if (name.Contains("A4000"))
            {
                return CameraType.A4000;
            }

            if (name.Contains("SX160"))
            {
                return CameraType.SX160;
            }

            if (name.Contains("SX500"))
            {
                return CameraType.SX500;
            }

            if (name.Contains("A1400"))
            {
                return CameraType.A1400;
            }

            if (name.Contains("SX170"))
            {
                return CameraType.SX170;
            }

            if (name.Contains("SX510"))
            {
                return CameraType.SX510;
            }

            if (name.Contains("G15"))
            {
                return CameraType.G15;
            }

            if (name.Contains("IXUS145"))
            {
                return CameraType.IXUS145;
            }

            if (name.Contains("SX400IS"))
            {
                return CameraType.SX400;
            }

            if (name.Contains("SX520"))
            {
                return CameraType.SX520;
            }

            if (name.Contains("IXUS160"))
            {
                return CameraType.IXUS160;
            }

            if (name.Contains("SX410IS"))
            {
                return CameraType.SX410;
            }

            if (name.Contains("IXUS170"))
            {
                return CameraType.IXUS170;
            }

            if (name.Contains("SX420IS"))
            {
                return CameraType.SX420;
            }

            if (name.Contains("IXUS175"))
            {
                return CameraType.IXUS175;
            }

            if (name.Contains("IXUS180"))
            {
                return CameraType.IXUS180;
            }

            if (name.Contains("IXUS185"))
            {
                return CameraType.IXUS185;
            }

            if (name.Contains("IXUS190"))
            {
                return CameraType.IXUS190;
            }

            if (name.Contains("SX430IS"))
            {
                return CameraType.SX430;
            }


            // Reached when the prefix matches but no model token does.
            throw new UnknownDevice();
        }

        /// <summary>
        /// Detection runs before Device is set, so a failed detection leaves no device stored. Only
        /// KeyNotFoundException is converted to UnknownDevice; an UnknownDevice from DetectCamera
        /// passes through as is.
        /// </summary>
        public CameraInfo(LibUsbDotNet.UsbDevice device, string internalName)
        {
            string name;
            try
            {
                name = device.Info.ProductString;
                CameraType = DetectCamera(name);
                Device = device;
            }
            catch (System.Collections.Generic.KeyNotFoundException)
            {
                throw new UnknownDevice();
            }
            // Name and ID are set only after detection succeeds. ID is the caller's internalName,
            // not a value read from the device.
            this.Name = name;
            this.ID = internalName;
        }

        /// <summary>
        /// Thrown with no message, so catching code can tell only from its type that the device is
        /// unsupported.
        /// </summary>
        public class UnknownDevice : Exception
        {
            public UnknownDevice()
                : base()
            {
            }
        }
    }
}
