/*
 * Runs the game without a window through EngineHost and turns typed command lines into engine
 * input. The constructor resets the engine and the game's static fields, sends engine logs and
 * scene loads into one output buffer, and registers the scenes. Start then loads the title. Each
 * Run call parses one line and acts on it: a SendMessage click, a mouse press, drag or release
 * with the NGUI slider set directly, a key, a timed wait, or a tree dump. It steps frames so the
 * effects happen, then returns everything printed since the previous call.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.IO;
using System.Text;
using System.Threading;
using UnityEngine;

// The engine host's part: scenes, the frame loop and a player's typed commands.
public sealed class GameHost {
	static GameHost current;
	readonly StringBuilder output = new StringBuilder();
	Vector3 mouse;
	bool held;
	public bool Quit { get; private set; }

	/// <summary>
	/// Subscribed once, in the static constructor. The handler prints to current, the host made
	/// last, so scene loads reach the newest host.
	/// </summary>
	static GameHost() {
		EngineHost.SceneLoaded += name => current?.Print("scene: " + name);
	}

	/// <summary>
	/// The engine and the static fields are reset before LogSink is set and before any scene is
	/// registered, so nothing from an earlier host leaks in. A null dataDir falls back to
	/// .steelgrit in the user's profile, and the folder is created if missing.
	/// </summary>
	public GameHost(string serverUrl, string dataDir) {
		EngineHost.Reset();
		ResetStatics();
		current = this;
		EngineHost.LogSink = Print;
		dataDir = dataDir ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".steelgrit");
		Directory.CreateDirectory(dataDir);
		EngineHost.SetPersistentDataPath(dataDir);
		WebServiceController.serverURL = serverUrl;
		EngineHost.RegisterScene("title", TitleScene.Build);
		EngineHost.RegisterScene("shipselect", HangarScene.Build);
		EngineHost.RegisterScene("missionselect", MapScene.Build);
		// Level names are built on demand: "level-2-3" gives a builder calling
		// LevelScene.Build("level-2-3"), and any other unregistered name yields null.
		EngineHost.SceneResolver = name => name.StartsWith("level-") ? () => LevelScene.Build(name) : null;
		EngineHost.SetBuildList("title", "shipselect", "missionselect", "level-1-1");
	}

	// A fresh process for the game too: the static fields of the game's types back to their first values
	// (taken at the first call, before any game code ran; collections are copied).
	static Dictionary<FieldInfo, object> firstValues;

	/// <summary>
	/// The first call records every static field in the game's assembly that is neither const nor
	/// readonly, after RunClassConstructor has made sure its initializers ran. Later calls only
	/// write copies of those records back. Generic type definitions, interfaces and types whose
	/// names contain '&lt;' are skipped.
	/// </summary>
	public static void ResetStatics() {
		if (firstValues != null) {
			// A copy goes back each time, so changes the game makes to a collection during a
			// session leave the record intact for the next reset.
			foreach (KeyValuePair<FieldInfo, object> f in firstValues)
				f.Key.SetValue(null, Copy(f.Value));
			return;
		}
		firstValues = new Dictionary<FieldInfo, object>();
		foreach (Type t in typeof(SteelData).Assembly.GetTypes()) {
			if (t.IsGenericTypeDefinition || t.IsInterface || t.Name.Contains('<'))
				continue;
			RuntimeHelpers.RunClassConstructor(t.TypeHandle);
			foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				if (!f.IsLiteral && !f.IsInitOnly)
					firstValues[f] = Copy(f.GetValue(null));
		}
	}

	/// <summary>
	/// Arrays are cloned and generic collections are rebuilt through their constructor that takes a
	/// collection. Both copies are shallow and share their elements. Any other value, non-generic
	/// collections included, comes back as the same reference.
	/// </summary>
	static object Copy(object v) {
		if (v is Array a)
			return a.Clone();
		return v is System.Collections.ICollection && v.GetType().IsGenericType ? Activator.CreateInstance(v.GetType(), v) : v;
	}

	public void Start() {
		EngineHost.LoadScene("title");
	}

	public void Print(string line) {
		output.AppendLine(line);
	}

	// Everything printed since the last call.
	public string TakeOutput() {
		string s = output.ToString();
		output.Clear();
		return s;
	}

	public void Frames(int n) {
		for (int i = 0; i < n; i++)
			EngineHost.Step();
	}

	// The active object "NAME", "PARENT/NAME" (the end of its path), or "NAME#N" (the Nth of that name, from 1).
	public GameObject Find(string name) {
		// "Gun#2" gives n = 2 and name "Gun", returning the second active match in AllObjects
		// order. A '#' at index 0, or one followed by a non-number, stays part of the name.
		// "Gun#0" never brings n down to zero, so it returns null.
		int n = 1, hash = name.LastIndexOf('#');
		if (hash > 0 && int.TryParse(name.Substring(hash + 1), out int nth)) {
			n = nth;
			name = name.Substring(0, hash);
		}
		foreach (GameObject go in EngineHost.AllObjects())
			if (go.activeInHierarchy && Matches(go, name) && --n == 0)
				return go;
		return null;
	}

	/// <summary>
	/// Compares the parts from the last one upward through the parents, so "HUD/CoinLabel" matches
	/// a CoinLabel whose parent is HUD, whatever lies above. A path longer than the object's chain
	/// of parents fails on a null parent.
	/// </summary>
	static bool Matches(GameObject go, string name) {
		Transform t = go.transform;
		string[] parts = name.Split('/');
		for (int i = parts.Length - 1; i >= 0; i--, t = t.parent)
			if (t == null || t.gameObject.name != parts[i])
				return false;
		return true;
	}

	public string Run(string line) {
		string[] w = line.Trim().Split((char[])null, 2, StringSplitOptions.RemoveEmptyEntries);
		string arg = w.Length > 1 ? w[1].Trim() : "";
		try {
			switch (w.Length == 0 ? "" : w[0]) {
			case "":
				break;
			case "click":
				GameObject go = Find(arg);
				if (go == null) {
					Print("no active object " + arg);
					break;
				}
				Print("click " + arg);
				go.SendMessage("OnClick");
				Frames(1);
				break;
			case "press":
				held = true;
				mouse = Point(arg);
				slider = SliderAt(mouse);
				Slide();
				EngineHost.SetMouse(true, mouse);
				Frames(1);
				break;
			case "drag":
				Vector3 from = mouse, to = Point(arg);
				// Six evenly spaced steps, one frame each: from (0, 0) to (60, 0) the mouse sits
				// at x 10, 20 and so on up to 60. Without an earlier press, held is false and the
				// mouse moves with the button up.
				for (int i = 1; i <= 6; i++) {
					mouse = Vector3.Lerp(from, to, i / 6f);
					Slide();
					EngineHost.SetMouse(held, mouse);
					Frames(1);
				}
				break;
			case "release":
				held = false;
				slider = null;
				EngineHost.SetMouse(false, mouse);
				Frames(1);
				break;
			case "key":
				if (!Enum.TryParse(arg, true, out KeyCode key)) {
					Print("no key " + arg);
					break;
				}
				EngineHost.KeyDown(key);
				Frames(1);
				break;
			case "wait":
				// Seconds become rounded frames: with a frame time of 0.02, "wait 1" steps 50
				// times, and a negative time steps none.
				int n = (int)Math.Round(float.Parse(arg, CultureInfo.InvariantCulture) / EngineHost.FrameTime);
				for (int i = 0; i < n; i++) {
					EngineHost.Step();
					Thread.Sleep(1);
				}
				break;
			case "show":
				Show();
				break;
			case "quit":
				Quit = true;
				break;
			default:
				Print("unknown command: " + line.Trim() + " (click NAME, press X Y, drag X Y, release, key NAME, wait SECONDS, show, quit)");
				break;
			}
		} catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException) {
			Print("bad command: " + line.Trim() + " (" + e.Message + ")");
		} catch (Exception e) {
			Print("error: " + (e is TargetInvocationException && e.InnerException != null ? e.InnerException : e));
		}
		return TakeOutput();
	}

	// NGUI's UICamera sends a press and its drag to the slider under the finger (200 x 40 around its centre):
	// the value follows the finger's x across the slider
	UISlider slider;

	/// <summary>
	/// Returns the first active slider in AllObjects order whose screen centre lies within 100 px
	/// horizontally and 20 px vertically of p.
	/// </summary>
	static UISlider SliderAt(Vector3 p) {
		foreach (GameObject go in EngineHost.AllObjects()) {
			UISlider s = go.activeInHierarchy ? go.GetComponent<UISlider>() : null;
			Vector3 c = s != null ? UIScreen(go.transform) : Vector3.zero;
			if (s != null && Math.Abs(p.x - c.x) <= 100 && Math.Abs(p.y - c.y) <= 20)
				return s;
		}
		return null;
	}

	/// <summary>
	/// Maps the finger across the 200 px: x at the centre minus 100 gives 0, the centre gives 0.5
	/// and the centre plus 100 gives 1. Beyond the edges the formula goes below 0 or above 1.
	/// </summary>
	void Slide() {
		if (slider != null)
			slider.value = (mouse.x - UIScreen(slider.transform).x + 100) / 200f;
	}

	static Vector3 UIScreen(Transform t) {
		Camera cam = null;
		for (Transform p = t; p != null && cam == null; p = p.parent)
			cam = p.GetComponent<Camera>();
		return cam != null ? cam.WorldToScreenPoint(t.position) : t.position;
	}

	static Vector3 Point(string arg) {
		string[] p = arg.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		return new Vector3(float.Parse(p[0], CultureInfo.InvariantCulture), float.Parse(p[1], CultureInfo.InvariantCulture), 0);
	}

	// The active objects as a tree, with screen positions through the camera above them (else Camera.main for
	// objects outside the UI, else world positions), label texts and [button] where a click does something.
	void Show() {
		Print("scene " + EngineHost.CurrentScene + ":");
		foreach (GameObject go in EngineHost.AllObjects())
			if (go.transform.parent == null)
				Show(go.transform, 1, null, false);
	}

	/// <summary>
	/// An object inactive in itself hides its whole subtree. Once a UIWidget or UIPanel appears on
	/// the way down, ui stays set for the descendants, so below it only a camera above gives screen
	/// positions, else world ones. An object's own camera is used for its children, not for itself.
	/// </summary>
	void Show(Transform t, int depth, Camera cam, bool ui) {
		GameObject go = t.gameObject;
		if (!go.activeSelf)
			return;
		ui |= go.GetComponent<UIWidget>() != null || go.GetComponent<UIPanel>() != null;
		Camera c = cam ?? (ui ? null : Camera.main);
		Vector3 v = t.position;
		StringBuilder s = new StringBuilder(new string(' ', 2 * depth)).Append(go.name).Append(' ');
		s.Append(c != null ? string.Format(CultureInfo.InvariantCulture, "({0:0}, {1:0})", (v = c.WorldToScreenPoint(v)).x, v.y)
			: string.Format(CultureInfo.InvariantCulture, "world ({0:0.##}, {1:0.##}, {2:0.##})", v.x, v.y, v.z));
		UILabel label = go.GetComponent<UILabel>();
		if (label != null)
			s.Append(" \"").Append(label.text).Append('"');
		UISlider slider = go.GetComponent<UISlider>();
		if (slider != null)
			s.Append(string.Format(CultureInfo.InvariantCulture, " value {0:0.##}", slider.value));
		UI2DSprite image = go.GetComponent<UI2DSprite>();
		if (image != null && image.sprite2D != null)
			s.Append(" image ").Append(image.sprite2D.name);
		foreach (MonoBehaviour m in go.GetComponents<MonoBehaviour>())
			if (m.GetType().GetMethod("OnClick", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic) != null) {
				s.Append(" [button]");
				break;
			}
		Print(s.ToString());
		Camera own = go.GetComponent<Camera>();
		foreach (Transform child in t)
			Show(child, depth + 1, own ?? cam, ui);
	}
}
