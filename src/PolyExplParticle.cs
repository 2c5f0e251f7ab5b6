/*
 * Animates one explosion piece. Its progress i grows by step per second, and at most once every
 * updateFrequency seconds its scale follows sizeCurve and its position eases from startPos to
 * endPos along velocityCurve. Once i reaches 1 it hides its renderer and disables itself, so
 * reusing it means resetting i and enabling it again.
 */
using UnityEngine;

public class PolyExplParticle : MonoBehaviour
{
	[HideInInspector]
	public AnimationCurve sizeCurve = null;
	[HideInInspector]
	public AnimationCurve alphaCurve = null;
	[HideInInspector]
	public AnimationCurve velocityCurve = null;
	
	[HideInInspector]
	public float step = 0.0f;
	
	[HideInInspector]
	public float i = 0.0f;
	
	public Renderer renderer = null;
	public Transform myT = null;
	[HideInInspector]
	public Material myMat = null;
	[HideInInspector]
	public Transform origParent = null;
	
	[HideInInspector]
	public float randRange = 0.0f;
	
	[HideInInspector]
	public Vector3 forwardPath = Vector3.zero;
	[HideInInspector]
	public Color origColor = Color.white;

	[HideInInspector]
	public Vector3 startPos = Vector3.zero;
	[HideInInspector]
	public Vector3 endPos = Vector3.zero;
	[HideInInspector]
	public Vector3 origScale = Vector3.zero;
	
	[HideInInspector]
	public Vector3 origPos = Vector3.zero;
	
	private float nextUpdate = 0.0f;
	private float nextColorUpdate = 0.0f;
	
	[HideInInspector]
	public float updateFrequency = 0.02f;
	
	private float colorUpdateRate = 0.1f;
	
	[HideInInspector]
	public bool useLocalPosition = false;
	
	private float rotateSpeed = 169.0f;
	
	void Update () 
	{
		// Progress grows every frame, even between transform writes, so the throttle only changes
		// how often the transform is updated; with step 2 the piece finishes in about 0.5 s.
		i += step * Time.deltaTime;
		
		if(nextUpdate < Time.time)
		{
			if(i < 1.0f)
			{
				myT.localScale = origScale * sizeCurve.Evaluate(i);
				// useLocalPosition decides whether the start and end points are treated as
				// relative to the parent or as world coordinates.
				if(useLocalPosition)
				{
					myT.localPosition = Vector3.Lerp(startPos, endPos, velocityCurve.Evaluate(i));
				}
				else
				{
					myT.position = Vector3.Lerp(startPos, endPos, velocityCurve.Evaluate(i));
				}
			}
			else
			{
				renderer.enabled = false;
				enabled = false;
			}
			
			// The next update is timed from now, not from the missed deadline, so updates do not
			// bunch up after a slow frame.
			nextUpdate = Time.time + updateFrequency;
		}
	}
}
