/*
 * Behaves as SX400; the constructor only forwards info and parameters.
 */
namespace Mars.quariVia.Ps.Camera
{
    class SX170 : SX400
    {
        public SX170(CameraInfo info, ParametersData pd)
            : base(info, pd)
        {
        }
    }
}
