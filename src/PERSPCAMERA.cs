/// <summary>
/// Names two perspective camera placements: ground and top.
/// </summary>
public enum PERSPCAMERA
{
	GROUND,
	TOP
}
