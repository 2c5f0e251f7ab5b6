// Stand-in for the Unity engine (UnityEngine): Object (null-equality of destroyed objects, Instantiate deep-copying a hierarchy, Destroy, DontDestroyOnLoad, FindObjectsOfType).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine {

public class Object {
	internal bool destroyed;
	string nm = "";

	public virtual string name { get { return nm; } set { nm = value; } }

	static bool Dead(Object o) { return (object)o == null || o.destroyed; }
	public static bool operator ==(Object a, Object b) {
		bool an = Dead(a), bn = Dead(b);
		return an || bn ? an && bn : ReferenceEquals(a, b);
	}
	public static bool operator !=(Object a, Object b) { return !(a == b); }
	public static implicit operator bool(Object o) { return !Dead(o); }
	public override bool Equals(object o) { return o is Object ob ? this == ob : o == null && destroyed; }
	public override int GetHashCode() { return base.GetHashCode(); }

	public static void Destroy(Object obj) { EngineHost.Destroy(obj); }

	// the components of that type on active objects
	public static Object[] FindObjectsOfType(Type type) {
		List<Object> l = new List<Object>();
		foreach (GameObject g in EngineHost.AllObjects())
			if (g.activeInHierarchy)
				foreach (Component c in g.GetComponents<Component>())
					if (type.IsInstanceOfType(c)) l.Add(c);
		return l.ToArray();
	}

	public static void DontDestroyOnLoad(Object target) {
		GameObject g = target as GameObject ?? (target as Component)?.gameObject;
		if (g == null) return;
		// A child target marks its root as persistent here, whereas Unity only accepts root
		// objects (or components on them) and logs a warning for a child.
		g.transform.root.gameObject.persistent = true;
	}

	public static T Instantiate<T>(T original) where T : Object { return (T)Instantiate((Object)original); }

	// Copies the original's whole GameObject: components are added as AddComponent does, then their
	// serialized fields are copied, with references into the copied hierarchy pointing at the copies. Awake/OnEnable after.
	public static Object Instantiate(Object original) {
		if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
		GameObject src = original as GameObject ?? (original as Component)?.gameObject;
		Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
		EngineHost.BeginDefer();
		try {
			// The clone keeps the original's parent here, unlike Unity's one-argument Instantiate,
			// which places the clone at the scene root with no parent.
			GameObject copy = Create(src, src.transform.parent, map);
			copy.name = src.name + "(Clone)";
			foreach (KeyValuePair<object, object> kv in new List<KeyValuePair<object, object>>(map))
				if (kv.Key is Component c && !(c is Transform)) {
					if (c is Behaviour b) ((Behaviour)kv.Value).on = b.on;
					CopyFields(c, kv.Value, c.GetType(), map, 0);
				}
		}
		finally { EngineHost.EndDefer(); }
		return (Object)map[original];
	}

	static GameObject Create(GameObject src, Transform parent, Dictionary<object, object> map) {
		GameObject g = new GameObject(src.name);
		g.tag = src.tag;
		g.active = src.active;
		map[src] = g;
		map[src.transform] = g.transform;
		g.transform.SetParent(parent, false);
		g.transform.localPosition = src.transform.localPosition;
		g.transform.localRotation = src.transform.localRotation;
		g.transform.localScale = src.transform.localScale;
		foreach (Component c in src.comps)
			if (!(c is Transform) && !c.destroyed) map[c] = g.AddComponent(c.GetType());
		foreach (Transform t in src.transform.children.ToArray())
			Create(t.gameObject, g.transform, map);
		return g;
	}

	const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

	// Unity's serialized fields: public or [SerializeField], not [NonSerialized]; the engine's own components keep all their state.
	static void CopyFields(object from, object to, Type t, Dictionary<object, object> map, int depth) {
		for (; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(Object) && t != typeof(object); t = t.BaseType) {
			bool engine = t.Assembly == typeof(Object).Assembly;
			foreach (FieldInfo f in t.GetFields(Fields)) {
				if (f.IsDefined(typeof(NonSerializedAttribute), false) || f.IsInitOnly || typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
				if (!engine && !f.IsPublic && !f.IsDefined(typeof(SerializeField), false)) continue;
				f.SetValue(to, Copy(f.GetValue(from), map, depth));
			}
		}
	}

	static object Copy(object v, Dictionary<object, object> map, int depth) {
		if (v == null || v is string || v.GetType().IsValueType) return v;
		if (v is Object o) return map.TryGetValue(o, out object m) ? m : o;
		Type t = v.GetType();
		if (v is Array a) {
			Array n = Array.CreateInstance(t.GetElementType(), a.Length);
			for (int i = 0; i < a.Length; i++) n.SetValue(Copy(a.GetValue(i), map, depth), i);
			return n;
		}
		if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) {
			IList n = (IList)Activator.CreateInstance(t);
			foreach (object e in (IList)v) n.Add(Copy(e, map, depth));
			return n;
		}
		if (t.IsDefined(typeof(SerializableAttribute), false) && depth < 10 && t.Assembly != typeof(object).Assembly) {
			object n = t.GetConstructor(Fields, Type.EmptyTypes) != null ? Activator.CreateInstance(t, true) : System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t);
			CopyFields(v, n, t, map, depth + 1);
			return n;
		}
		// Any other reference, such as a Dictionary or a class without Serializable, ends up
		// shared by the original and the copy; Unity does not serialize such fields, so its clone
		// keeps whatever its own construction gave.
		return v;
	}
}

[AttributeUsage(AttributeTargets.Field)]
public sealed class SerializeField : Attribute { }

[AttributeUsage(AttributeTargets.Field)]
public sealed class HideInInspector : Attribute { }

}
