/*
 * When triggered, sets each listed clip's playback speed on its Animation component, then plays
 * that clip by name.
 */
using UnityEngine;

public class PositionEventPlayAnimations : PositionEventBase {

	[System.Serializable]
	public class AnimationItem{
		public Animation animatior;
		public AnimationClip clip;
		public float speed = 1.0f;
	}

	[SerializeField]
	private AnimationItem[] animations;

	public override void RunEvent (){
		base.RunEvent();

		for(int i =0; i < animations.Length; i++){
			animations[i].animatior[animations[i].clip.name].speed = animations[i].speed;
			animations[i].animatior.Play(animations[i].clip.name);
		}
	}
}
