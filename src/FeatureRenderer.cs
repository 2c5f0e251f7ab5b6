/*
 * Applies a feature flag by turning the listed renderers on or off, while the object and its
 * scripts stay active.
 */
using UnityEngine;

public class FeatureRenderer : FeatureControlBase 
{
    [SerializeField]
    private Renderer[] renderers;
    
    protected override void WorkSetting(bool value)
    {
        for(int i = 0; i < renderers.Length; i++)
        {
            Renderer renderer = renderers[i];
            renderer.enabled = value;
        }
    }
}
