// Stand-in for the Unity engine (UnityEngine): GameObject, Component, Behaviour and MonoBehaviour.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine {

public sealed class GameObject : Object {
	internal static GameObject creating;
	internal List<Component> comps = new List<Component>();
	internal bool active = true, persistent;
	Transform t;

	public GameObject() : this("New Game Object") { }
	public GameObject(string name) {
		this.name = name;
		EngineHost.all.Add(this);
		AddComponent(typeof(Transform));
	}

	/// <summary>
	/// Any string is accepted as a tag in this stub, unlike Unity, which throws when the tag is not
	/// defined in the project's tag list.
	/// </summary>
	public string tag { get; set; } = "Untagged";
	public Transform transform { get { return t; } }
	public GameObject gameObject { get { return this; } }
	public bool activeSelf { get { return active; } }
	public bool activeInHierarchy { get { return active && ParentActive; } }
	bool ParentActive { get { Transform p = t.parentT; return p is null || p.gameObject.activeInHierarchy; } }

	public void SetActive(bool value) {
		if (active == value) return;
		active = value;
		if (ParentActive && !destroyed) EngineHost.ActiveChanged(this, value);
	}

	public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
	public Component AddComponent(Type type) {
		GameObject was = creating;
		creating = this;
		Component c;
		try { c = (Component)Activator.CreateInstance(type, true); }
		finally { creating = was; }
		c.go = this;
		if (c is Transform tr && t is null) t = tr;
		comps.Add(c);
		EngineHost.Added(c);
		return c;
	}

	public T GetComponent<T>() {
		foreach (Component c in comps)
			if (c is T x && !c.destroyed) return x;
		return default(T);
	}
	public Component GetComponent(Type type) {
		foreach (Component c in comps)
			if (type.IsInstanceOfType(c) && !c.destroyed) return c;
		return null;
	}
	public T[] GetComponents<T>() {
		List<T> l = new List<T>();
		foreach (Component c in comps)
			if (c is T x && !c.destroyed) l.Add(x);
		return l.ToArray();
	}
	public T[] GetComponentsInChildren<T>(bool includeInactive = false) {
		List<T> l = new List<T>();
		Collect(l, includeInactive);
		return l.ToArray();
	}
	void Collect<T>(List<T> l, bool inactive) {
		if (!inactive && !activeInHierarchy) return;
		l.AddRange(GetComponents<T>());
		foreach (Transform c in t.children) c.gameObject.Collect(l, inactive);
	}

	// calls the method by name on every component of this object (any access level); nobody having it is no error
	public void SendMessage(string methodName) { EngineHost.Send(this, methodName, false, null); }
	/// <summary>
	/// Neither overload reports a missing receiver here, whereas Unity's SendMessage, with its
	/// default RequireReceiver option, logs an error when no component has the method.
	/// </summary>
	public void SendMessage(string methodName, object value) { EngineHost.Send(this, methodName, true, value); }
}

public class Component : Object {
	internal GameObject go;
	internal bool awoken, deferred;
	internal EngineHost.Msgs msgs;

	protected Component() { go = GameObject.creating; }

	public GameObject gameObject { get { return go; } }
	public Transform transform { get { return go.transform; } }
	public override string name { get { return go.name; } set { go.name = value; } }
	public string tag { get { return go.tag; } set { go.tag = value; } }

	public T GetComponent<T>() { return go.GetComponent<T>(); }
	public Component GetComponent(Type type) { return go.GetComponent(type); }
	public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return go.GetComponentsInChildren<T>(includeInactive); }
	public void SendMessage(string methodName, object value) { go.SendMessage(methodName, value); }
}

public class Behaviour : Component {
	internal bool on = true, enabledSent;

	// false sends OnDisable, true OnEnable (on an active object); disabled behaviours get no Update
	public bool enabled {
		get { return on; }
		set { if (on == value) return; on = value; EngineHost.EnabledChanged(this); }
	}
	public bool isActiveAndEnabled { get { return on && go.activeInHierarchy; } }

	internal virtual void Tick() { }   // the frame's Update for the engine's own behaviours
}

public class MonoBehaviour : Behaviour {
	internal bool started;

	public Coroutine StartCoroutine(IEnumerator routine) { return EngineHost.StartCoroutine(this, routine); }
}

}
