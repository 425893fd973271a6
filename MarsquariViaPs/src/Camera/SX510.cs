/*
 * Reuses SX400 as is, forwarding the camera info and parameters.
 */
namespace Mars.quariVia.Ps.Camera
{
    class SX510 : SX400
    {
        public SX510(CameraInfo info, ParametersData pd)
            : base(info, pd)
        {
        }
    }
}
