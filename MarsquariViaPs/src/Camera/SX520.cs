/*
 * Behaves as SX400; its constructor passes info and parameter data up.
 */
namespace Mars.quariVia.Ps.Camera
{
    class SX520 : SX400
    {
        public SX520(CameraInfo info, ParametersData pd)
            : base(info, pd)
        {
        }
    }
}
