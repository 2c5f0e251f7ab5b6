/*
 * Relays this object's trigger-enter events to every registered receiver, in registration order; a
 * receiver registered twice gets each event twice.
 */
#region Using Directives

using UnityEngine;
using System.Collections.Generic;

#endregion

public class TriggerForward : MonoBehaviour
{
	[SerializeField] List<ITriggerForward> triggerReceivers_ = new List<ITriggerForward>();
	
	public virtual void RegisterReceiver(ITriggerForward tf)
	{
		triggerReceivers_.Add(tf);
	}
	
	void OnTriggerEnter(Collider c)
	{
		for(int i=0;i<triggerReceivers_.Count;i++)
		{
			triggerReceivers_[i].TriggerForwardEnter(c);
		}
	}
	
	public List<ITriggerForward> TriggerReceivers()
	{
		return triggerReceivers_;
	}
}
