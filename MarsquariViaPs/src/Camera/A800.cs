/*
 * Behaves as A2200: the constructor only passes info and parameter data on.
 */
namespace Mars.quariVia.Ps.Camera
{
    class A800 : A2200
    {
        public A800(CameraInfo info, ParametersData pd)
            : base(info, pd)
        {
        }
    }
}
