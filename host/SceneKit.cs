using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using UnityEngine;

// What a scene file gives Unity: objects, components and their inspector values.
public static class SceneKit {
	const BindingFlags Any = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

	public static GameObject Obj(string name, Transform parent = null, float x = 0, float y = 0, float z = 0) {
		GameObject go = new GameObject(name);
		if (parent != null)
			go.transform.SetParent(parent, false);
		go.transform.localPosition = new Vector3(x, y, z);
		return go;
	}

	public static T Add<T>(string name, Transform parent = null, float x = 0, float y = 0, float z = 0) where T : Component {
		return Obj(name, parent, x, y, z).AddComponent<T>();
	}

	// Sets a field of any access level (searching base types), converting the value to the field's type.
	public static void Set(object target, string field, object value) {
		FieldInfo f = Field(target.GetType(), field);
		f.SetValue(f.IsStatic ? null : target, To(value, f.FieldType));
	}

	// The field of that name and any access level, on the type or a base type.
	public static FieldInfo Field(Type type, string name) {
		for (Type t = type; t != null; t = t.BaseType) {
			FieldInfo f = t.GetField(name, Any);
			if (f != null)
				return f;
		}
		throw new MissingFieldException(type.Name, name);
	}

	static object To(object v, Type to) {
		if (v == null || to.IsInstanceOfType(v))
			return v;
		if (v is GameObject go && typeof(Component).IsAssignableFrom(to))
			return go.GetComponent(to);
		if (v is Component c) {
			if (to == typeof(GameObject))
				return c.gameObject;
			if (typeof(Component).IsAssignableFrom(to))
				return c.GetComponent(to);
		}
		if (v is IEnumerable e && !(v is string)) {
			List<object> items = new List<object>();
			foreach (object o in e)
				items.Add(o);
			if (to.IsArray) {
				Type el = to.GetElementType();
				Array a = Array.CreateInstance(el, items.Count);
				for (int i = 0; i < items.Count; i++)
					a.SetValue(To(items[i], el), i);
				return a;
			}
			if (to.IsGenericType && to.GetGenericTypeDefinition() == typeof(List<>)) {
				Type el = to.GetGenericArguments()[0];
				IList l = (IList)Activator.CreateInstance(to);
				foreach (object o in items)
					l.Add(To(o, el));
				return l;
			}
		}
		if (to.IsEnum)
			return v is string s ? Enum.Parse(to, s) : Enum.ToObject(to, v);
		return Convert.ChangeType(v, to, CultureInfo.InvariantCulture);
	}

	public static AudioClip Clip(string name) { return AudioClip.Create(name); }
	public static Sprite Sprite(string name) { return UnityEngine.Sprite.Create(name); }
	public static Texture2D Texture(string name) {
		Texture2D t = new Texture2D(1, 1);
		t.name = name;
		return t;
	}

	// NGUI's layout: a root with an orthographic UI camera (one unit a pixel, 0,0 at the screen centre); widgets go under the camera.
	public static Transform UI(string name = "UI Root") {
		Camera cam = Add<Camera>("Camera", Obj(name).transform);
		cam.orthographic = true;
		cam.orthographicSize = 360;
		return cam.transform;
	}

	public static UILabel Label(string name, Transform parent, float x, float y, string text) {
		UILabel l = Add<UILabel>(name, parent, x, y);
		l.text = text;
		return l;
	}

	public static UISprite Spr(string name, Transform parent, float x = 0, float y = 0, bool active = true) {
		UISprite s = Add<UISprite>(name, parent, x, y);
		s.gameObject.SetActive(active);
		return s;
	}

	// A button (GenericButtonInterface) with its caption.
	public static GenericButtonInterface Button(string name, Transform parent, float x, float y, string strValue, int intValue = 0, string text = null) {
		GenericButtonInterface b = Add<GenericButtonInterface>(name, parent, x, y);
		Set(b, "strValue", strValue);
		Set(b, "intValue", intValue);
		b.gameObject.AddComponent<UILabel>().text = text ?? name;
		return b;
	}

	// A sound on the object of its owner (an object may hold several).
	public static AudioSource Audio(string name, Transform owner) {
		AudioSource a = owner.gameObject.AddComponent<AudioSource>();
		a.clip = Clip(name);
		return a;
	}

	// A tween that waits for a script to play it; a TweenPosition stays where its object is.
	public static T Tween<T>(GameObject go) where T : UITweener {
		T t = go.AddComponent<T>();
		t.enabled = false;
		t.duration = 0.3f;
		if (t is TweenPosition p)
			p.from = p.to = go.transform.localPosition;
		return t;
	}

	// A PolyGUINotificationBox named by its id, hidden, with title, message, OK ("ok") and Cancel ("cancel").
	public static PolyGUINotificationBox Box(string id, Transform parent, string title, string message, bool showOnStart = false) {
		PolyGUINotificationBox box = Add<PolyGUINotificationBox>(id, parent, 0, 0, -5);
		Transform t = box.transform;
		Set(box, "messageBoxID_", id);
		Set(box, "windowBG_", Spr("Window", t));
		Set(box, "title_", Label("Title", t, 0, 80, title));
		Set(box, "message_", Label("Message", t, 0, 20, message));
		Set(box, "okButton_", Button("OK", t, -80, -80, "ok"));
		Set(box, "cancelButton_", Button("Cancel", t, 80, -80, "cancel"));
		Set(box, "optTweenIns", new[] { Tween<TweenPosition>(box.gameObject) });
		Set(box, "optOkASource", Audio("ok", t));
		Set(box, "optCancelASource", Audio("cancel", t));
		Set(box, "optOpenASource", Audio("open", t));
		Set(box, "showOnStart", showOnStart);
		box.gameObject.SetActive(false);
		return box;
	}
}
