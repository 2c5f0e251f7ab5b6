// Stand-in for NGUI (Tasharen's UI library): UITable, which lays out its active children in a grid; written from its callers in src/.
using UnityEngine;

public class UITable : MonoBehaviour {
	public int columns = 0;   // 0: one column
	public Vector2 cellSize = new Vector2(100f, 100f);

	// rows from the top left, one cell each, in child order; x grows right, y down (negative)
	public void Reposition() {
		int cols = columns > 0 ? columns : 1, i = 0;
		foreach (Transform t in transform) {
			if (!t.gameObject.activeSelf) continue;
			t.localPosition = new Vector3((i % cols) * cellSize.x, -(i / cols) * cellSize.y, t.localPosition.z);
			i++;
		}
	}
}
