// Which camera CameraHandler zooms.
public enum CameraHandlerCameraType
{
	OrthographicCamera,
	OrthographicTopCamera,
	Perspective
}
