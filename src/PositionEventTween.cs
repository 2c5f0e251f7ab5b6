/*
 * Position event that activates and plays its tweener forward, then optionally a volume tween and
 * an audio source; each optional part is skipped when unassigned.
 */
using UnityEngine;

public class PositionEventTween : PositionEventBase {
	public UITweener posTweener;
	public AudioSource optAudio;
	public TweenVolume optAudioTween;

	public override void RunEvent (){
		base.RunEvent ();
		posTweener.gameObject.SetActive(true);
		posTweener.enabled = true;
		posTweener.PlayForward();
		if(optAudioTween != null){
			optAudioTween.PlayForward();
			optAudioTween.PlayForward();
		}
		if(optAudio != null){
			optAudio.gameObject.SetActive(true);
			optAudio.enabled = true;
			optAudio.Play();
		}
	}
}
