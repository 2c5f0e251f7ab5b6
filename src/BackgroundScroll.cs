/*
 * Scrolls a renderer's main texture by writing a new offset to its material every frame; Stop and
 * Play disable or re-enable the component, which freezes or resumes the scroll.
 */
using UnityEngine;

public class BackgroundScroll : MonoBehaviour 
{
	public Vector2 offsetSpeeds = Vector2.zero;
	public Vector2 initScale = Vector2.zero;
	
	private Vector2 offsetToPass = Vector2.one;
	
	public Material material;
	public Renderer myRenderer;
	
	public float yDelta;
	
	// Use this for initialization
	void Start () 
	{
		if(myRenderer == null)
            myRenderer = GetComponent<Renderer>();

		material = myRenderer.material;
	}
	
	// Update is called once per frame
	void Update () 
	{
		// The x offset is held at the speed value itself and does not advance over time.
		offsetToPass.x = offsetSpeeds.x;
		// C# % keeps the sign of the dividend, so the y offset stays between -1 and 1. For
		// example, speed -0.3 at time 5 gives -1.5 % -1 = -0.5.
		offsetToPass.y = (Time.time * offsetSpeeds.y + yDelta) % -1.0f;
		material.SetTextureOffset("_MainTex", offsetToPass);
	}
	
	public void Stop()
	{
		enabled = false;
	}
	
	public void Play()
	{
		enabled = true;
	}
}
