namespace Mars.quariVia.Ps.Camera
{
    /// <summary>
    /// Reason the camera was disconnected
    /// </summary>
    public enum CameraError
    {
        /// <summary>
        /// None means no disconnect reason applies; the others name why the camera was dropped.
        /// </summary>
        None,
        LowBatteryLevel,
        FatalError,
        OldPSModule,
        IncorrectMode
    }
}
