using UnityEngine;

// Plays a group of animations together.
public class AnimationGroupController : MonoBehaviour
{
	[SerializeField] Animation[] animations = new Animation[0];

	public void PlayGroup()
	{
		for(int i = 0; i < animations.Length; i++)
		{
			animations[i].Play();
		}
	}
}
