using UnityEngine;

// Music that survives scene loads: one AudioSource on a DontDestroyOnLoad object.
public static class PolyPersistMusic
{
	private static AudioSource source;
	
	public static void PlaySong(AudioClip clip, bool loop)
	{
		if(source == null)
		{
			GameObject go = new GameObject("PolyPersistMusic");
			Object.DontDestroyOnLoad(go);
			source = go.AddComponent<AudioSource>();
		}
		source.loop = loop;
		// the same song keeps playing (scenes hold their own copy of the clip, so compare names)
		if(source.isPlaying && source.clip != null && clip != null && source.clip.name == clip.name)
			return;
		source.clip = clip;
		source.Play();
	}
	
	public static void StopSong(string clipName)
	{
		if(source != null && source.clip != null && source.clip.name == clipName)
			source.Stop();
	}
}
