/*
 * Holds a serialized TweenRotation reference and has no behaviour of its own.
 */
using UnityEngine;

public class WeaponMoveRotTween : MonoBehaviour {
	
	[SerializeField]private TweenRotation rotTweener;
}
