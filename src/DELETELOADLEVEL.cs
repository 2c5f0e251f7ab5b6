/*
 * On start, asks for a bottom banner ad and signs up for ad-network results. A click resets the
 * feature lists, loads scene 1, sets the time values and hides the banner, and each ad result is
 * written to a label.
 */
using UnityEngine;

public class DELETELOADLEVEL : MonoBehaviour, IAdColonyNotification
{
    public UILabel reslabel;
    
    void Start()
    {
        Debug.Log("ATTEMPTING TO LOAD BANNER");
        AdMobController.RequestBanner("bottom");
        AdColonyController.RegisterReceiver(this);
        AdColonyController.Init();
    }

    void OnClick()
    {
        Debug.Log("BANNER REQUESTED");
        
        Debug.Log("CLICKED");
        // The feature lists are static and would otherwise still hold objects from the scene being
        // left.
        FeatureControlBase.ClearSettings();
        Application.LoadLevel(1);
        Time.fixedDeltaTime = 10.0f;
        Time.timeScale = 1.0f;
        Time.fixedDeltaTime = 0.69f;
        
        
        AdMobController.HideBanner();
        
    }
    
      public void OnV4CResult(bool succ, string curname, int amount)
    {
        // Shows the result as success : currency : amount.
        reslabel.text = succ.ToString() + " : " + curname + " : " + amount.ToString();
        
    }
    
}
