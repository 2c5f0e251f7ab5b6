// Stand-in for NGUI (Tasharen's UI library): the widgets UIWidget, UILabel, UISprite, UI2DSprite, plus UIAtlas and UIPanel; state only, nothing is drawn. Written from their callers in src/.
using UnityEngine;

public class UIWidget : MonoBehaviour {
	public Color color = Color.white;
	public int width = 100;

	public void MarkAsChanged() { }   // NGUI rebuilds the geometry here; nothing is drawn in this stand-in
}

public class UILabel : UIWidget {
	public string text = "";
}

public class UISprite : UIWidget {
	public UIAtlas atlas;
}

public class UI2DSprite : UIWidget {
	public Sprite sprite2D;
}

public class UIAtlas : MonoBehaviour {
	public Material spriteMaterial;
}

public class UIPanel : MonoBehaviour {
	public float alpha = 1f;
}
