/*
 * Sets a material's _Offset float to elapsed time multiplied by offsetSpeed every frame.
 */
using UnityEngine;

public class HeatTexture : MonoBehaviour
{
    public Renderer myrend = null;
    
    public float offsetSpeed = 1.0f;
	// Update is called once per frame
	void Update () 
    {
        myrend.material.SetFloat("_Offset", Time.time * offsetSpeed);
	}
    
    
    float curAmp_ = 1.0f;
    float curPeriod_ = 1.0f;
    
    /// <summary>
    /// Returns a sine wave between min and max. For example, min 2 and max 6 give amp 2 and a
    /// center of 4, so the result moves between 2 and 6.
    /// </summary>
    float SinRangeModulate(float min, float max, float speed)
    {
        float amp = (max - min) / 2.0f;
        float result = (amp * Mathf.Sin(Time.time * speed)) + (min + amp);
        return result;
    }
}
