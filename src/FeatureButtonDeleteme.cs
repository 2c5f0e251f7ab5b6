/*
 * When the up arrow is pressed, flips every feature setting, saves each one to preferences, then
 * reapplies the settings to all tracked feature objects.
 */
using UnityEngine;

public class FeatureButtonDeleteme : MonoBehaviour 
{
    private bool reloaded = false;
	void Awake () 
    {
        reloaded = false;
	}
    
    public void Update()
    {
        if(Input.GetKeyDown(KeyCode.UpArrow))
        {
            for(int i = 0; i < FeatureControlBase.featureSettings.Count; i++)
            {
                FeatureControlBase.featureSettings[i].isEnabled = !FeatureControlBase.featureSettings[i].isEnabled;
                // This must be saved before ReInit, because CheckSettings reads the value back
                // from preferences and not from isEnabled.
                PolyPrefs.SetBool(FeatureControlBase.featureSettings[i].prefsID, FeatureControlBase.featureSettings[i].isEnabled);
            }
            FeatureControlBase.ReInit();
        }
    }
}
