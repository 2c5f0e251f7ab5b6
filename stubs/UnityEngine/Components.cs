// Stand-in for the Unity engine (UnityEngine): state-only components and assets (audio, animation, particles, renderers,
// materials, textures, sprites, meshes, colliders). Nothing is drawn or heard; legacy Animation sends its clips' events.
using System;
using System.Collections.Generic;

namespace UnityEngine {

public sealed class AudioClip : Object {
	public float length { get; set; }
	AudioClip() { }
	/// <summary>
	/// Unity's AudioClip.Create also takes the sample count, channels and frequency, and the length
	/// follows from them; here every clip is 1 second long.
	/// </summary>
	public static AudioClip Create(string name) { return new AudioClip { name = name, length = 1f }; }
}

public class AudioSource : Behaviour {
	public AudioClip clip;
	public float volume = 1f;
	public bool loop;
	[NonSerialized] float played = -1f;

	// playing until Stop or Pause, or until a clip with a length ends (not looping); audio runs in real time
	public bool isPlaying { get { return played >= 0f; } }
	public void Play() { if (isActiveAndEnabled) played = 0f; }
	public void Stop() { played = -1f; }
	/// <summary>
	/// Pause forgets the position here, like Stop; Unity keeps it so that UnPause can resume.
	/// </summary>
	public void Pause() { played = -1f; }

	internal override void Tick() {
		if (played < 0f) return;
		played += EngineHost.FrameTime;
		if (!loop && clip != null && clip.length > 0f && played >= clip.length) played = -1f;
	}
}

public class AnimationEvent {
	public string functionName;
	public float time;
}

public class AnimationClip : Object {
	[NonSerialized] internal List<AnimationEvent> events = new List<AnimationEvent>();
	public float length { get; set; }
	public void AddEvent(AnimationEvent evt) { events.Add(evt); }
	internal float End { get { float e = length; foreach (AnimationEvent v in events) e = Math.Max(e, v.time); return e; } }
}

[Serializable]
public class AnimationState {
	public string name;
	public AnimationClip clip;
	public float speed = 1f, time;
}

// Legacy animation: Play runs the clip over scaled time and sends each event's functionName to this object at its time.
public class Animation : Behaviour {
	public AnimationClip clip;
	List<AnimationState> states = new List<AnimationState>();
	[NonSerialized] AnimationState playing;

	public bool isPlaying { get { return playing != null; } }

	public AnimationState this[string name] {
		get {
			foreach (AnimationState s in states)
				if (s.name == name) return s;
			AnimationState n = new AnimationState { name = name, clip = clip != null && clip.name == name ? clip : null };
			states.Add(n);
			return n;
		}
	}

	public void AddClip(AnimationClip clip, string newName) {
		AnimationState s = this[newName];
		s.clip = clip;
	}

	public bool Play() { return clip != null && Play(clip.name); }
	public bool Play(string animation) {
		AnimationState s = this[animation];
		if (s.clip == null && clip != null && clip.name == animation) s.clip = clip;
		if (s.clip == null) return false;
		s.time = 0f;
		playing = s;
		Fire(-1f, 0f);
		return true;
	}
	public void Stop() { playing = null; }

	internal override void Tick() {
		if (playing == null) return;
		float from = playing.time;
		playing.time += Time.deltaTime * playing.speed;
		AnimationState s = playing;
		bool end = s.time >= s.clip.End;
		Fire(from, s.time);
		if (end && playing == s) playing = null;
	}

	// events with from < time <= to
	void Fire(float from, float to) {
		AnimationState s = playing;
		foreach (AnimationEvent e in s.clip.events.ToArray())
			if (e.time > from && e.time <= to && playing == s && !destroyed) gameObject.SendMessage(e.functionName);
	}
}

public class Animator : Behaviour {
	public float speed = 1f;
	/// <summary>
	/// Does nothing in this stub; Unity's Animator switches to the named state.
	/// </summary>
	public void Play(string stateName) { }
}

public class ParticleSystem : Component {
	public int maxParticles { get; set; } = 1000;
	public bool enableEmission { get; set; } = true;
	/// <summary>
	/// Play and Clear do nothing here; Unity's start emission and remove all particles.
	/// </summary>
	public void Play() { }
	public void Clear() { }
}

public class Renderer : Component {
	[NonSerialized] Material own;
	public bool enabled { get; set; } = true;
	public Material sharedMaterial { get; set; }
	// the renderer's own copy, made on first use
	public Material material {
		get {
			if (own == null) sharedMaterial = own = sharedMaterial != null ? new Material(sharedMaterial) : new Material((Shader)null);
			return own;
		}
		set { own = sharedMaterial = value; }
	}
}

public class SpriteRenderer : Renderer {
	public Color color { get; set; } = Color.white;
	public Sprite sprite { get; set; }
}

public class MeshRenderer : Renderer { }

public class Shader : Object {
	/// <summary>
	/// Always returns a new shader, even for a name no shader has; Unity returns null then.
	/// </summary>
	public static Shader Find(string name) { return new Shader { name = name }; }
}

// a property table
public class Material : Object {
	Dictionary<string, object> props = new Dictionary<string, object>();
	public Shader shader { get; set; }

	public Material(Shader shader) { this.shader = shader; }
	public Material(Material source) {
		name = source.name;
		shader = source.shader;
		props = new Dictionary<string, object>(source.props);
	}

	T Get<T>(string n, T fallback) { object v; return props.TryGetValue(n, out v) && v is T t ? t : fallback; }
	public void SetFloat(string name, float value) { props[name] = value; }
	public void SetColor(string name, Color value) { props[name] = value; }
	public Color GetColor(string name) { return Get(name, Color.white); }
	public void SetTexture(string name, Texture value) { props[name] = value; }
	public Texture GetTexture(string name) { return Get<Texture>(name, null); }
	public void SetTextureOffset(string name, Vector2 offset) { props[name + "_ST.offset"] = offset; }
	public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
	public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
}

public class Texture : Object {
	public int width { get; protected set; }
}

public class Texture2D : Texture {
	/// <summary>
	/// The height is dropped here; Unity's Texture2D keeps it as height.
	/// </summary>
	public Texture2D(int width, int height) { this.width = width; }

	// takes the width from a PNG's IHDR chunk; other data is refused
	public bool LoadImage(byte[] data) {
		// Unity's LoadImage also decodes JPG and sets the height and pixels; here any data that is
		// not PNG returns false.
		if (data == null || data.Length < 24 || data[0] != 0x89 || data[1] != 'P' || data[2] != 'N' || data[3] != 'G'
			|| data[12] != 'I' || data[13] != 'H' || data[14] != 'D' || data[15] != 'R') return false;
		width = data[16] << 24 | data[17] << 16 | data[18] << 8 | data[19];
		return true;
	}
}

public sealed class Sprite : Object {
	Sprite() { }
	public static Sprite Create(string name) { return new Sprite { name = name }; }
}

public sealed class Mesh : Object {
	public Vector3[] vertices { get; set; } = new Vector3[0];
	public Color32[] colors32 { get; set; } = new Color32[0];
	public int vertexCount { get { return vertices.Length; } }
	public void MarkDynamic() { }
}

public class MeshFilter : Component {
	public Mesh sharedMesh;
	[NonSerialized] Mesh own;
	// the filter's own copy of the shared mesh, made on first use
	public Mesh mesh {
		get {
			if (own == null) {
				own = new Mesh { name = sharedMesh?.name ?? "" };
				if (sharedMesh != null) { own.vertices = (Vector3[])sharedMesh.vertices.Clone(); own.colors32 = (Color32[])sharedMesh.colors32.Clone(); }
				sharedMesh = own;
			}
			return own;
		}
		set { own = null; sharedMesh = value; }
	}
}

public class Collider : Component {
	public bool enabled { get; set; } = true;
}

public class SphereCollider : Collider {
	public Vector3 center { get; set; }
	public float radius { get; set; } = 0.5f;
}

}
