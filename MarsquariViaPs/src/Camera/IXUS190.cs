/*
 * Reuses IXUS185 as is, passing info and parameters to its constructor.
 */
namespace Mars.quariVia.Ps.Camera
{
    class IXUS190 : IXUS185
    {
        public IXUS190(CameraInfo info, ParametersData pd)
            : base(info, pd)
        {
        }
    }
}
