/*
 * Same as A2200; the constructor hands info and parameters on.
 */
namespace Mars.quariVia.Ps.Camera
{
    class SX40 : A2200
    {
        public SX40(CameraInfo info, ParametersData pd)
            : base(info, pd)
        {
        }
    }
}
