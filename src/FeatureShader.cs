/*
 * Applies a feature flag by giving a renderer's material the eye-candy shader when the flag is on
 * and the fallback shader when it is off.
 */
using UnityEngine;

public class FeatureShader : FeatureControlBase 
{
    [SerializeField]
    private Renderer materialRenderer = null;
    
    [SerializeField]
    private Shader eyeCandyShader = null;
    
    [SerializeField]
    private Shader fallbackShader = null;
    
    protected override void WorkSetting(bool value)
    {
        if(value)
        {
            // Renderer.material makes a copy of the material for this renderer, so other objects
            // that share the material keep their shader.
            materialRenderer.material.shader = eyeCandyShader;
        }
        else
        {
            materialRenderer.material.shader = fallbackShader;
        }
    }
}
