/*
 * Acts as A2200; its constructor just passes both arguments up.
 */
namespace Mars.quariVia.Ps.Camera
{
    class SX150 : A2200
    {
        public SX150(CameraInfo info, ParametersData pd)
            : base(info, pd)
        {
        }
    }
}
