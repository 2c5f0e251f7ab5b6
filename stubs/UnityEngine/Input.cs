// Stand-in for the Unity engine (UnityEngine): Input set by the host, Screen, Debug, Random, the enums Space/KeyCode/TouchPhase, and the UnityEngine.UI namespace.
using System.Collections.Generic;

namespace UnityEngine {

public static class Input {
	static bool held, up;
	static Vector3 mouse;
	internal static HashSet<KeyCode> keys = new HashSet<KeyCode>();
	internal static Touch[] touchList = new Touch[0];

	internal static void Reset() { held = up = false; mouse = Vector3.zero; keys.Clear(); touchList = new Touch[0]; }
	internal static void Set(bool h, Vector3 pos) {
		if (!h && held) up = true;
		held = h;
		mouse = pos;
	}
	internal static void EndFrame() { up = false; keys.Clear(); }

	public static Vector3 mousePosition { get { return mouse; } }
	/// <summary>
	/// Only the left button (0) can ever read as held or released in this stub, unlike Unity, which
	/// also reports buttons 1 and 2.
	/// </summary>
	public static bool GetMouseButton(int button) { return button == 0 && held; }
	public static bool GetMouseButtonUp(int button) { return button == 0 && up; }
	public static bool GetKeyDown(KeyCode key) { return keys.Contains(key); }
	public static int touchCount { get { return touchList.Length; } }
	public static Touch GetTouch(int index) { return touchList[index]; }
}

public struct Touch {
	public int fingerId { get; set; }
	public Vector2 position { get; set; }
	public TouchPhase phase { get; set; }
}

/// <summary>
/// Only two of Unity's five phases, and their numbers differ: Ended is 0 here but 3 in Unity, so
/// code that casts a phase to int will not match Unity.
/// </summary>
public enum TouchPhase { Ended, Canceled }

public enum Space { World, Self }

public enum KeyCode {
	UpArrow = 273
}

public static class Screen {
	public static int width { get; internal set; } = 1280;
	public static int height { get; internal set; } = 720;
}

public static class Debug {
	public static void Log(object message) { EngineHost.LogSink?.Invoke(message + ""); }
	public static void LogWarning(object message) { Log("Warning: " + message); }
	public static void LogWarning(object message, Object context) { LogWarning(message); }
	public static void LogError(object message) { Log("Error: " + message); }
	public static void LogError(object message, Object context) { LogError(message); }
	// as Unity's console shows an exception thrown by a script: type, message, the script's frames
	public static void LogException(System.Exception e) {
		string st = string.Join("\n", System.Array.FindAll((e.StackTrace ?? "").Split('\n'), l => !l.Contains("System.Reflection.") && !l.Contains("InvokeStub_")));
		Log(e.GetType().Name + ": " + e.Message + "\n" + st.TrimEnd());
	}
}

public static class Random {
	/// <summary>
	/// The fixed seed repeats one sequence every run, unlike Unity, which seeds its generator
	/// differently each time the player starts.
	/// </summary>
	static System.Random rng = new System.Random(1);
	internal static void Reset() { rng = new System.Random(1); }   // the same sequence after every EngineHost.Reset

	public static float Range(float min, float max) { return min + (float)rng.NextDouble() * (max - min); }
	public static int Range(int min, int max) { return max <= min ? min : rng.Next(min, max); }
	[System.Obsolete] public static float RandomRange(float min, float max) { return Range(min, max); }
}

}

namespace UnityEngine.UI {
	internal static class Placeholder { }   // src only writes `using UnityEngine.UI;`
}
