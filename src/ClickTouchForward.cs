/*
 * Keeps a list of receivers and, when this object's collider is clicked, calls ClickTouched on
 * each one in the order they registered.
 */
using UnityEngine;
using System.Collections.Generic;

public class ClickTouchForward : MonoBehaviour
{
    List<IClickTouchForward> receivers = new List<IClickTouchForward>();
    public void RegisterReceiver(IClickTouchForward rec)
    {
        // Duplicates are not checked, so a receiver registered twice is called twice.
        receivers.Add(rec);    
    }

    void OnMouseDown()
    {
        for (int i = 0; i < receivers.Count; i++)
        {
            receivers[i].ClickTouched();
        }
    }
}
