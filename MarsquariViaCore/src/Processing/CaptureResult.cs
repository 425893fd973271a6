/*
 * Outcome reported when a capture finishes: success, or a failure in the camera's own processing.
 */
namespace Mars.quariVia.Core.Processing
{
	public enum CaptureResult
	{
		Success,
		CameraProcessingFailed
	}
}
