// Stand-in for the Unity engine: Transform, an object's place in the hierarchy and its local/world pose.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine {
/// <summary>
/// Enumerating yields a snapshot of the children, unlike Unity, whose enumerator reads the live
/// child list by index, so re-parenting inside a foreach skips children there but not here.
/// </summary>
public class Transform : Component, IEnumerable {
	internal List<Transform> children = new List<Transform>();
	internal Transform parentT;
	Vector3 lp = Vector3.zero, ls = Vector3.one;
	Quaternion lr = Quaternion.identity;

	internal Transform() { }

	public Vector3 localPosition { get => lp; set => lp = value; }
	public Quaternion localRotation { get => lr; set => lr = value; }
	public Vector3 localScale { get => ls; set => ls = value; }
	public Vector3 localEulerAngles { get => lr.eulerAngles; set => lr = Quaternion.Euler(value); }

	public Vector3 position {
		get => parentT is null ? lp : parentT.TransformPoint(lp);
		set => lp = parentT is null ? value : parentT.InverseTransformPoint(value);
	}
	public Quaternion rotation {
		get => parentT is null ? lr : parentT.rotation * lr;
		set => lr = parentT is null ? value : Quaternion.Inverse(parentT.rotation) * value;
	}
	public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
	// Parent scales multiplied per axis (exact while rotations keep the axes aligned, as Unity's is approximate too).
	public Vector3 lossyScale => parentT is null ? ls : Vector3.Scale(parentT.lossyScale, ls);

	public Vector3 forward { get => rotation * Vector3.forward; set => rotation = Quaternion.LookRotation(value); }
	public Vector3 right => rotation * Vector3.right;

	public Vector3 TransformPoint(Vector3 p) {
		p = lp + lr * Vector3.Scale(ls, p);
		return parentT is null ? p : parentT.TransformPoint(p);
	}
	public Vector3 InverseTransformPoint(Vector3 p) {
		if (parentT is not null) p = parentT.InverseTransformPoint(p);
		return Unscale(Quaternion.Inverse(lr) * (p - lp), ls);
	}

	static Vector3 Unscale(Vector3 v, Vector3 s) => new Vector3(s.x == 0f ? 0f : v.x / s.x, s.y == 0f ? 0f : v.y / s.y, s.z == 0f ? 0f : v.z / s.z);

	public void Rotate(Vector3 axis, float angle, Space relativeTo) {
		if (relativeTo == Space.Self) lr = lr * Quaternion.AngleAxis(angle, axis);
		else rotation = Quaternion.AngleAxis(angle, axis) * rotation;
	}

	public void LookAt(Vector3 worldPosition) => LookAt(worldPosition, Vector3.up);
	public void LookAt(Vector3 worldPosition, Vector3 worldUp) {
		Vector3 d = worldPosition - position;
		if (d.sqrMagnitude > 1e-12f) rotation = Quaternion.LookRotation(d, worldUp);
	}

	public Transform parent { get => parentT; set => SetParent(value, true); }
	public Transform root => parentT is null ? this : parentT.root;
	public Transform GetChild(int index) => children[index];

	public void SetParent(Transform p, bool worldPositionStays) {
		if (ReferenceEquals(p, parentT)) return;
		for (Transform t = p; t is not null; t = t.parentT)
			if (ReferenceEquals(t, this)) { Debug.LogError("Cannot make a Transform a child of itself or of one of its children"); return; }
		Vector3 wp = position, wsc = lossyScale;
		Quaternion wr = rotation;
		if (parentT is not null) parentT.children.Remove(this);
		parentT = p;
		if (p is not null) p.children.Add(this);
		if (!worldPositionStays) return;
		position = wp;
		rotation = wr;
		ls = p is null ? wsc : Unscale(wsc, p.lossyScale);
	}

	// A copy, so that the loop body may re-parent children.
	public IEnumerator GetEnumerator() => children.ToArray().GetEnumerator();
}
}
