/*
 * Reuses A4000 unchanged, forwarding camera info and parameter data.
 */
namespace Mars.quariVia.Ps.Camera
{
    class SX160 : A4000
    {
        public SX160(CameraInfo info, ParametersData pd)
            : base(info, pd)
        {
        }
    }
}
