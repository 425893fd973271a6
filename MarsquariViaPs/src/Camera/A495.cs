/*
 * Adds nothing to A2200; its constructor forwards the camera info and parameters.
 */
namespace Mars.quariVia.Ps.Camera
{
    class A495 : A2200
    {
        public A495(CameraInfo info, ParametersData pd)
            : base(info, pd)
        {
        }
    }
}
