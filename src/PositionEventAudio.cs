using UnityEngine;

public class PositionEventAudio : PositionEventBase {

	[SerializeField]
	private AudioSource asource;

	//this class is the same as the base position event class,
	//except the audio source is used to call 'play'

	public override void RunEvent (){
		base.RunEvent ();
		asource.Play();
	}
}
