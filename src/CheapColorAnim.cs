/*
 * Blends a material color from color1 to color2 over and over, then snaps back to color1; power
 * sets how many blends run per second.
 */
using UnityEngine;

public class CheapColorAnim : MonoBehaviour
{
    public Renderer rend = null;
    private Material mat = null;
    private float toPass = 0.0f;
    
    public Color color1 = Color.white;
    public Color color2 = Color.white;
    
    public float power = 1.0f;
    
    public string matColorVariable = "Color_";
    
	// Use this for initialization
	void Start () 
    {
        // Renderer.material returns an instance of the material, so only this renderer's color
        // changes.
        mat = rend.material;
	}
	
	// Update is called once per frame
	public void LateUpdate () 
    {
        toPass += Time.deltaTime * power;
        // The value resets to 0 and the overshoot is dropped, so with power 2 one blend lasts
        // about 0.5 s.
        if(toPass > 1.0f)
            toPass = 0.0f;

        mat.SetColor(matColorVariable, Color.Lerp(color1, color2, toPass));
	}
}
