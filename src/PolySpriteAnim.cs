/*
 * Shows frame number (seconds since Play × frameRate) on each Update. Once that number reaches
 * frames.Length, it goes idle (startTime -1), calls AnimationCompleted on each receiver and leaves
 * the last frame showing.
 */
using UnityEngine;
using System.Collections.Generic;
using IEnum;

// Plays its sprite frames once on its SpriteRenderer, then tells its receivers.
public class PolySpriteAnim : MonoBehaviour
{
	[SerializeField] SpriteRenderer spriteRenderer;
	[SerializeField] Sprite[] frames = new Sprite[0];
	[SerializeField] float frameRate = 30f;

	List<IPolySpriteAnim> receivers = new List<IPolySpriteAnim>();
	float startTime = -1;
	int curFrame = -1;

	public void RegisterReceiver(IPolySpriteAnim receiver)
	{
		if(!receivers.Contains(receiver))
		{
			receivers.Add(receiver);
		}
	}

	public void Play()
	{
		startTime = Time.time;
		curFrame = -1;
		Show(0);
	}

	void Update()
	{
		if(startTime < 0)
		{
			return;
		}
		// At frameRate 30, 0.1 s after Play gives frame 3; with 10 frames, the receivers are told
		// at the first Update from about 0.33 s on.
		int f = (int)((Time.time - startTime) * frameRate);
		if(f >= frames.Length)
		{
			startTime = -1;
			for(int i = 0; i < receivers.Count; i++)
			{
				receivers[i].AnimationCompleted(this);
			}
			return;
		}
		Show(f);
	}

	void Show(int f)
	{
		if(f != curFrame && f < frames.Length)
		{
			curFrame = f;
			spriteRenderer.sprite = frames[f];
		}
	}
}
