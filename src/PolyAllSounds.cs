using UnityEngine;
using System.Collections.Generic;

// Pauses every playing sound (around a video ad) and plays them again afterwards.
public static class PolyAllSounds
{
	private static List<AudioSource> paused = new List<AudioSource>();
	
	public static void SaveStatesAndPauseSounds()
	{
		foreach(AudioSource source in Object.FindObjectsOfType(typeof(AudioSource)))
		{
			// Already paused sources are not playing, so a second call adds no duplicates.
			if(source.isPlaying)
			{
				source.Pause();
				paused.Add(source);
			}
		}
	}
	
	public static void Resume()
	{
		foreach(AudioSource source in paused)
		{
			// Sources destroyed meanwhile compare equal to null.
			if(source != null)
				source.Play();
		}
		paused.Clear();
	}
}
