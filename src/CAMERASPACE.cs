/// <summary>
/// Names the two camera spaces: orthographic and perspective.
/// </summary>
public enum CAMERASPACE
{
	ORTHO,
	PERSP
}
