using UnityEngine;

// One sound shared by many weapons: plays unless it played within minInterval.
public class PolySharedAudioSource : MonoBehaviour
{
	[SerializeField] AudioSource aSource;
	[SerializeField] float minInterval = 0.1f;

	float nextPlayTime = 0f;

	public void RequestPlay()
	{
		if(Time.time < nextPlayTime)
		{
			return;
		}
		nextPlayTime = Time.time + minInterval;
		aSource.Play();
	}
}
