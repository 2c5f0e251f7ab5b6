/*
 * Applies a feature flag by turning the listed scripts on or off, while the object stays active.
 */
using UnityEngine;

public class FeatureScript : FeatureControlBase 
{
    [SerializeField]
    private MonoBehaviour[] scripts = null;
    
    protected override void WorkSetting(bool value)
    {
        for(int i = 0; i < scripts.Length; i++)
        {
            scripts[i].enabled = value;
        }
    }
}
