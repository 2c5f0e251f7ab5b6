/*
 * Receiver that a trigger enter is forwarded to, with the entering collider.
 */
using UnityEngine;

public interface ITriggerForward
{
	void TriggerForwardEnter(Collider c);
}
