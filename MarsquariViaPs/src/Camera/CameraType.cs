/*
 * Supported models, numbered implicitly from 0 in listed order (A495 is 0, SX430 is 25); inserting
 * a member mid-list renumbers every later one.
 */
namespace Mars.quariVia.Ps.Camera
{
    /// <summary>
    /// Supported camera models
    /// </summary>
    public enum CameraType
    {
        A495,
        SX130,
        A800,
        SX150,
        A2200,
        SX40,
        A810,
        A4000,
        SX160,
        SX500,
        A1400,
        SX170,
        SX510,
        G15,
        IXUS145,
        SX400,
        SX520,
        IXUS160,
        SX410,
        IXUS170,
        SX420,
        IXUS175,
        IXUS180,
        IXUS185,
        IXUS190,
        SX430
    }
}
