using UnityEngine;

// PolyMeshVColor that flashes its shared vertex colour to flashColor and back to the main colour.
public class PolyAnimMeshVColor : PolyMeshVColor
{
	[SerializeField] Color flashColor = Color.white;
	[SerializeField] float duration = 0.2f;

	float startTime = -1;

	public void PlayForward()
	{
		startTime = Time.time;
	}

	void Update()
	{
		if(startTime < 0 || internalMeshID_ < 0)
		{
			return;
		}
		float t = (Time.time - startTime) / duration;
		if(t >= 1f)
		{
			startTime = -1;
			SetColor(mainColor_);
			return;
		}
		// up to the flash colour in the first half, back in the second
		SetColor(Color.Lerp(mainColor_, flashColor, 1f - Mathf.Abs(2f * t - 1f)));
	}
}
