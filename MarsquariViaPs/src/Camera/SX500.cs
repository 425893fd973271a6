/*
 * Acts as A4000; only a constructor passing both arguments up.
 */
namespace Mars.quariVia.Ps.Camera
{
    class SX500 : A4000
    {
        public SX500(CameraInfo info, ParametersData pd)
            : base(info, pd)
        {
        }
    }
}
