/*
 * Reuses A2200 unchanged; the constructor forwards info and parameter data.
 */
namespace Mars.quariVia.Ps.Camera
{
    class SX130 : A2200
    {
        public SX130(CameraInfo info, ParametersData pd)
            : base(info, pd)
        {
        }
    }
}
