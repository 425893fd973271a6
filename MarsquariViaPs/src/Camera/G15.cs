/*
 * Behaves as A4000; the constructor hands info and parameters to it.
 */
namespace Mars.quariVia.Ps.Camera
{
    class G15 : A4000
    {
        public G15(CameraInfo info, ParametersData pd)
            : base(info, pd)
        {
        }
    }
}
