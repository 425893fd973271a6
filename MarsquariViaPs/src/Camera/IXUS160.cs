/*
 * Same as SX400; only the constructor, which passes both arguments up.
 */
namespace Mars.quariVia.Ps.Camera
{
    class IXUS160 : SX400
    {
        public IXUS160(CameraInfo info, ParametersData pd)
            : base(info, pd)
        {
        }
    }
}
