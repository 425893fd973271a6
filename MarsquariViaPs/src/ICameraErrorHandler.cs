using System;
using Mars.quariVia.Ps.Camera;

namespace Mars.quariVia.Ps
{
    /// <summary>
    /// Tells the user why the camera was disconnected and whether to connect it again
    /// </summary>
    public interface ICameraErrorHandler
    {
        /// <param name="error">Reason of the disconnection</param>
        /// <param name="manualExpositionType">Manual exposition support of the camera; valid only during the call</param>
        void HandleError(CameraError error, Func<ParametersData.ManualExpositionSupportLevel> manualExpositionType);

        /// <summary>
        /// Result of the last HandleError call: whether the camera should be connected again.
        /// </summary>
        bool NeedsReconnect { get; }

        /// <summary>
        /// Text to show to the user for the last handled error.
        /// </summary>
        string Message { get; }
    }
}
