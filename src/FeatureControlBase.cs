/*
 * Switches scene objects on or off from saved feature flags. featureSettings maps feature IDs to
 * preference keys. In Awake, each FeatureControlBase finds the entry that matches its own
 * featureID, applies the stored bool through WorkSetting, and joins featureObjects so that ReInit
 * can apply the value again later. Subclasses override WorkSetting to switch renderers, scripts or
 * shaders instead of the whole object. featureSettings must be filled before Awake runs; if it is
 * not, the object applies nothing and is never added to the list.
 */
using UnityEngine;
using System.Collections.Generic;


public class FeatureSetting
{
    public bool isEnabled = false;
    public string featureID = string.Empty;
    public string prefsID = string.Empty;
}

public class FeatureControlBase : MonoBehaviour
{
    public static List<FeatureSetting> featureSettings = new List<FeatureSetting>();
    protected static List<FeatureControlBase> featureObjects = new List<FeatureControlBase>();

    [SerializeField]
    private string featureID = string.Empty;
    
    private bool addedToList = false;
    private bool startValue = false;
    
    private void Awake()
    {
        CheckSettings();
    }
    
    private void Update()
    {
    }
    
    /// <summary>
    /// By default the whole game object is set active or inactive; ReInit still reaches an inactive
    /// object through the static list.
    /// </summary>
    protected virtual void WorkSetting(bool value)
    {
        gameObject.SetActive(value);
    }

    public static void ReInit()
    {
        for(int i = 0; i < featureObjects.Count; i++)
        {
            featureObjects[i].CheckSettings();
        }
    }

    public static void ClearSettings()
    {
        // Removing the objects also drops references to objects that a scene load destroys.
        featureObjects.Clear();
        featureSettings.Clear();
    }
    
    protected void CheckSettings()
    {
        for(int i = 0; i < featureSettings.Count; i++)
        {
            FeatureSetting setting = featureSettings[i];
            // Only the first setting with this ID is applied, because the break skips any later
            // entries with the same ID.
            if(setting.featureID == featureID)
            {
                // The value is read from preferences through prefsID; isEnabled is not used here.
                WorkSetting(PolyPrefs.GetBool(setting.prefsID));
                
                // addedToList stops repeated ReInit calls from adding the same object to the list
                // again.
                if(!addedToList)
                {
                    featureObjects.Add(this);
                    addedToList = true;
                }
                
                break;
            }
        }
    }
}
