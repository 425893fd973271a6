/*
 * Uses SX400 unchanged, forwarding the camera info and parameter data.
 */
namespace Mars.quariVia.Ps.Camera
{
    class IXUS145 : SX400
    {
        public IXUS145(CameraInfo info, ParametersData pd)
            : base(info, pd)
        {
        }
    }
}
