// Stand-in for the Unity engine (UnityEngine): the player loop. Scenes, frames, messages by name, coroutines, destroys and level loads, driven by the host.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine {

public static class EngineHost {
	public const float FrameTime = 1f / 60f;
	public static Action<string> LogSink = Console.WriteLine;
	public static event Action<string> SceneLoaded;
	public static Func<string, Action> SceneResolver;
	public static string CurrentScene { get; private set; }

	internal static List<GameObject> all = new List<GameObject>();
	internal static List<string> buildList = new List<string>();
	internal static string pendingLoad;
	static Dictionary<string, Action> scenes = new Dictionary<string, Action>();
	static List<AsyncOperation> additive = new List<AsyncOperation>();
	static List<Object> pendingDestroy = new List<Object>();
	static List<Component> pendingWake = new List<Component>();
	static int deferDepth;
	static List<Coroutine> coroutines = new List<Coroutine>();
	static List<Behaviour> frame = new List<Behaviour>();

	public static void Reset() {
		foreach (GameObject g in all) {
			g.destroyed = true;
			foreach (Component c in g.comps) c.destroyed = true;
		}
		all.Clear(); pendingDestroy.Clear(); pendingWake.Clear(); coroutines.Clear(); additive.Clear();
		deferDepth = 0; pendingLoad = null; CurrentScene = null; SceneResolver = null;
		scenes.Clear(); buildList.Clear();
		Time.Reset(); Input.Reset(); Random.Reset();
		Screen.width = 1280; Screen.height = 720;
	}

	public static void RegisterScene(string name, Action build) { scenes[name] = build; }
	public static void SetBuildList(params string[] names) { buildList = new List<string>(names); }
	public static void SetPersistentDataPath(string path) { Application.dataDir = path; }
	public static void SetMouse(bool held, Vector3 position) { Input.Set(held, position); }
	public static void KeyDown(KeyCode key) { Input.keys.Add(key); }

	public static IEnumerable<GameObject> AllObjects() {
		foreach (GameObject g in all.ToArray())
			if (!g.destroyed) yield return g;
	}

	// load now: destroy all but DontDestroyOnLoad objects, build, wake
	public static void LoadScene(string name) {
		Action build = Builder(name);
		if (build == null) return;
		foreach (GameObject g in all.ToArray())
			if (!g.destroyed && !g.persistent && (object)g.transform.parent == null) DestroyNow(g);
		all.RemoveAll(g => g.destroyed);
		Build(name, build);
	}

	static Action Builder(string name) {
		Action b;
		if (name != null && (scenes.TryGetValue(name, out b) || (SceneResolver != null && (b = SceneResolver(name)) != null))) return b;
		Debug.LogError("Level '" + name + "' (-1) couldn't be loaded because it has not been added to the build settings.");
		return null;
	}

	static void Build(string name, Action build, bool additive = false) {
		if (!additive) CurrentScene = name;
		BeginDefer();
		try { build(); }
		finally { EndDefer(); }
		SceneLoaded?.Invoke(name);
	}

	internal static AsyncOperation LoadAdditive(string name) {
		AsyncOperation op = new AsyncOperation { scene = name };
		additive.Add(op);
		return op;
	}

	public static void Step() {
		Time.Advance();
		frame.Clear();
		foreach (GameObject g in all)
			foreach (Component c in g.comps)
				if (c is Behaviour b) frame.Add(b);
		foreach (Behaviour b in frame)
			if (b is MonoBehaviour m && !m.started && m.enabledSent && !m.destroyed) {
				m.started = true;
				Run(m, m.msgs.Start);
			}
		foreach (Behaviour b in frame)
			if (b.enabledSent && !b.destroyed) {
				if (b is MonoBehaviour m) { if (m.started) Run(m, m.msgs.Update); }
				else b.Tick();
			}
		RunCoroutines();
		foreach (Behaviour b in frame)
			if (b is MonoBehaviour m && m.started && m.enabledSent && !m.destroyed) Run(m, m.msgs.LateUpdate);
		frame.Clear();
		Object[] dead = pendingDestroy.ToArray();
		pendingDestroy.Clear();
		foreach (Object o in dead) DestroyNow(o);
		all.RemoveAll(g => g.destroyed);
		if (pendingLoad != null) {
			string n = pendingLoad;
			pendingLoad = null;
			LoadScene(n);
		}
		AsyncOperation[] ops = additive.ToArray();
		additive.Clear();
		foreach (AsyncOperation op in ops) {
			Action b = Builder(op.scene);
			if (b != null) Build(op.scene, b, true);
			op.isDone = true;
		}
		Input.EndFrame();
	}

	// ---- messages, found by name on the runtime type, most-derived first, any access level
	internal sealed class Msgs { public MethodInfo Awake, OnEnable, Start, Update, LateUpdate, OnDisable; }
	/// <summary>
	/// The loop itself sends only these six messages; FixedUpdate, OnDestroy, OnGUI and other Unity
	/// messages run only when sent by name.
	/// </summary>
	static Dictionary<Type, Msgs> msgs = new Dictionary<Type, Msgs>();
	static Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();

	internal static Msgs MsgsOf(Type t) {
		Msgs m;
		if (!msgs.TryGetValue(t, out m))
			msgs[t] = m = new Msgs { Awake = Find(t, "Awake", 0), OnEnable = Find(t, "OnEnable", 0), Start = Find(t, "Start", 0),
				Update = Find(t, "Update", 0), LateUpdate = Find(t, "LateUpdate", 0), OnDisable = Find(t, "OnDisable", 0) };
		return m;
	}

	internal static MethodInfo Find(Type t, string name, int argc) {
		MethodInfo found;
		if (methods.TryGetValue((t, name, argc), out found)) return found;
		for (Type x = t; x != null && found == null; x = x.BaseType)
			foreach (MethodInfo mi in x.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				if (mi.Name == name && !mi.IsGenericMethodDefinition && mi.GetParameters().Length == argc) { found = mi; break; }
		return methods[(t, name, argc)] = found;
	}

	internal static void Run(Component c, MethodInfo m, object[] args = null) {
		if (m == null) return;
		object r;
		try { r = m.Invoke(c, args); }
		catch (TargetInvocationException e) { Debug.LogException(e.InnerException); return; }
		catch (ArgumentException e) { Debug.LogError(e.Message); return; }
		if (r is IEnumerator e2 && c is MonoBehaviour mb) mb.StartCoroutine(e2);
	}

	/// <summary>
	/// A name that no component defines is ignored here; Unity's SendMessage requires a receiver by
	/// default and logs an error.
	/// </summary>
	internal static void Send(GameObject g, string name, bool hasArg, object arg) {
		foreach (Component c in g.comps.ToArray()) {
			if (c.destroyed) continue;
			MethodInfo m = hasArg ? Find(c.GetType(), name, 1) : null;
			if (m != null) Run(c, m, new[] { arg });
			else Run(c, Find(c.GetType(), name, 0));
		}
	}

	// ---- waking: Awake once, OnEnable on each activation; deferred while a scene or a copy is built
	internal static void BeginDefer() { deferDepth++; }
	internal static void EndDefer() {
		if (--deferDepth > 0) return;
		List<Component> list = pendingWake;
		pendingWake = new List<Component>();
		foreach (Component c in list) c.deferred = false;
		foreach (Component c in list)
			if (!c.destroyed && c.go.activeInHierarchy) Wake(c);
	}

	internal static void Added(Component c) {
		c.msgs = MsgsOf(c.GetType());
		if (deferDepth > 0) { c.deferred = true; pendingWake.Add(c); }
		else if (c.go.activeInHierarchy) Wake(c);
	}

	static void Wake(Component c) {
		if (!c.awoken) { c.awoken = true; Run(c, c.msgs.Awake); }
		if (c is Behaviour b && b.on && !b.enabledSent && !c.destroyed && c.go.activeInHierarchy) {
			b.enabledSent = true;
			Run(c, c.msgs.OnEnable);
		}
	}

	internal static void EnabledChanged(Behaviour b) {
		if (b.deferred || !b.awoken || b.destroyed) return;
		if (b.on) Wake(b);
		else Disable(b, false);
	}

	static void Disable(Component c, bool stopCoroutines) {
		if (c is Behaviour b && b.enabledSent) { b.enabledSent = false; Run(c, c.msgs.OnDisable); }
		if (stopCoroutines && c is MonoBehaviour m) StopCoroutines(m);
	}

	// g's activeInHierarchy became `on`
	internal static void ActiveChanged(GameObject g, bool on) {
		foreach (Component c in g.comps.ToArray()) {
			if (c.destroyed || c.deferred) continue;
			if (on) { if (!g.activeInHierarchy) return; Wake(c); }
			else Disable(c, true);
		}
		foreach (Transform t in g.transform.children.ToArray())
			if (t.gameObject.active) ActiveChanged(t.gameObject, on);
	}

	// ---- destroy
	internal static void Destroy(Object o) {
		if (o != null && !pendingDestroy.Contains(o)) pendingDestroy.Add(o);
	}

	internal static void DestroyNow(Object o) {
		if (o == null) return;
		if (o is GameObject g) {
			if (g.activeInHierarchy) ActiveChanged(g, false);
			Transform p = g.transform.parent;
			Kill(g);
			if ((object)p != null) p.children.Remove(g.transform);
		}
		else if (o is Component c) {
			// Destroying a Transform is silently ignored here; Unity refuses it too, but logs an
			// error.
			if (c is Transform) return;
			Disable(c, true);
			c.go.comps.Remove(c);
			c.destroyed = true;
		}
		else o.destroyed = true;
	}

	static void Kill(GameObject g) {
		foreach (Component c in g.comps.ToArray())
			if (c is MonoBehaviour m) StopCoroutines(m);
		foreach (Transform t in g.transform.children.ToArray()) Kill(t.gameObject);
		foreach (Component c in g.comps) c.destroyed = true;
		g.destroyed = true;
	}

	// ---- coroutines
	internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator e) {
		if (e == null) throw new NullReferenceException("routine is null");
		if (owner.destroyed || !owner.go.activeInHierarchy) {
			Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
			return null;
		}
		Coroutine co = new Coroutine { owner = owner };
		co.stack.Add(e);
		coroutines.Add(co);
		Advance(co);
		return co;
	}

	internal static void StopCoroutines(MonoBehaviour owner) {
		foreach (Coroutine co in coroutines)
			if (co.owner == (object)owner) co.done = true;
	}

	static void Advance(Coroutine co) {
		while (!co.done) {
			IEnumerator top = co.stack[co.stack.Count - 1];
			bool more;
			try { more = top.MoveNext(); }
			catch (Exception ex) { Debug.LogException(ex); co.done = true; return; }
			if (co.done) return;
			if (!more) {
				co.stack.RemoveAt(co.stack.Count - 1);
				if (co.stack.Count == 0) co.done = true;
				continue;
			}
			object y = top.Current;
			if (y is IEnumerator sub && !(y is CustomYieldInstruction)) { co.stack.Add(sub); continue; }
			co.wait = y;
			co.frame = Time.frameCount;
			if (y is WaitForSeconds w) co.until = Time.now + w.seconds - 1e-6;
			return;
		}
	}

	static bool Ready(Coroutine co) {
		switch (co.wait) {
			case WaitForSeconds _: return Time.now >= co.until;
			case CustomYieldInstruction c: return !c.keepWaiting;
			case AsyncOperation a: return a.isDone;
			case Coroutine c2: return c2.done;
			default: return true;
		}
	}

	static void RunCoroutines() {
		foreach (Coroutine co in coroutines.ToArray()) {
			if (co.done || co.frame >= Time.frameCount) continue;
			if (co.owner.destroyed || !co.owner.go.activeInHierarchy) { co.done = true; continue; }
			if (Ready(co)) Advance(co);
		}
		coroutines.RemoveAll(c => c.done);
	}
}

public static class Time {
	internal static double now;
	static float scale = 1f;
	public static float time { get { return (float)now; } }
	public static float deltaTime { get; private set; }
	public static float timeScale { get { return scale; } set { scale = Math.Max(0f, value); } }
	public static float fixedDeltaTime { get; set; }
	public static int frameCount { get; private set; }

	internal static void Reset() { now = 0; scale = 1f; fixedDeltaTime = 0.02f; frameCount = 0; deltaTime = EngineHost.FrameTime; }
	/// <summary>
	/// Every frame lasts exactly 1/60 s times timeScale; Unity measures the real duration of each
	/// frame instead.
	/// </summary>
	internal static void Advance() {
		frameCount++;
		deltaTime = EngineHost.FrameTime * scale;
		now += (double)EngineHost.FrameTime * scale;
	}
	static Time() { Reset(); }
}

public static class Application {
	internal static string dataDir = ".";
	/// <summary>
	/// This is the current directory until the host sets it; Unity gives a per-user,
	/// per-application folder.
	/// </summary>
	public static string persistentDataPath { get { return dataDir; } }

	// deferred to the end of the frame; a later call in the same frame wins
	public static void LoadLevel(string name) { EngineHost.pendingLoad = name; }
	public static void LoadLevel(int index) {
		string n = Level(index);
		if (n != null) EngineHost.pendingLoad = n;
	}
	/// <summary>
	/// The scene is built at the end of the current Step, and the operation is done then; in Unity
	/// an async load usually spans several frames.
	/// </summary>
	public static AsyncOperation LoadLevelAdditiveAsync(int index) {
		string n = Level(index);
		return n == null ? new AsyncOperation { isDone = true } : EngineHost.LoadAdditive(n);
	}
	static string Level(int i) {
		if (i >= 0 && i < EngineHost.buildList.Count) return EngineHost.buildList[i];
		Debug.LogError("Level '" + i + "' couldn't be loaded because it has not been added to the build settings.");
		return null;
	}
}

public class YieldInstruction { }

public class AsyncOperation : YieldInstruction {
	internal string scene;
	public bool isDone { get; internal set; }
}

public sealed class WaitForSeconds : YieldInstruction {
	internal float seconds;
	public WaitForSeconds(float seconds) { this.seconds = seconds; }
}

/// <summary>
/// Unlike Unity's, this class does not implement IEnumerator, so it can be yielded from a coroutine
/// but not iterated or started on its own.
/// </summary>
public abstract class CustomYieldInstruction {
	public abstract bool keepWaiting { get; }
}

public sealed class Coroutine : YieldInstruction {
	internal MonoBehaviour owner;
	internal List<IEnumerator> stack = new List<IEnumerator>();
	internal object wait;
	internal double until;
	internal int frame;
	internal bool done;
}

public static class Resources {
	/// <summary>
	/// Nothing is unloaded, and the returned operation is already done; Unity frees unreferenced
	/// assets over the following frames.
	/// </summary>
	public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation { isDone = true }; }
}

}
