/*
 * Runs a one-shot expanding blast. Init caches the renderer's material and its starting colour, so
 * it must run before Use. Use restarts progress, hides the sprite and plays the sound. Each Update
 * then grows the collider radius and sprite scale together while fading the alpha, and deactivates
 * both objects once progress reaches 1.
 */
using UnityEngine;

public class SuperWeaponCon : MonoBehaviour
{
	public PolySCollider pscollider;
	public AudioSource soundeffectAS;
	
	public float radiusOfEffect = 1.0f;
	public float timeToMaxRadius = 1.0f;
	public float radiusToTextureConst = 1.0f;
	
	float timeStep;
	float t;
	
	public Transform spriteToScale;
	public Renderer texRenderer;
	Material mat;
	Color origColor = Color.white;
	
	Color ctopass = Color.white;
	Vector3 scToPass = Vector3.zero;

	public void Init()
	{
		mat = texRenderer.material;
		origColor = mat.GetColor("_Color");
		pscollider.Init();
	}
	
	public void Use()
	{
		gameObject.SetActive(true);
		
		t = 0;
		// Progress t runs from 0 to 1. With timeToMaxRadius 2, timeStep is 0.5, so after one
		// second the radius is half of radiusOfEffect.
		timeStep = 1.0f/timeToMaxRadius;
		
		scToPass = Vector3.zero;
		spriteToScale.localScale = scToPass;
		mat.SetColor("_Color", origColor);
		spriteToScale.gameObject.SetActive(true);
		
		soundeffectAS.Play();
	}
	
	void Update()
	{
		t += Time.deltaTime * timeStep;
		if(t < 1.0f)
		{
	        pscollider.radius = Mathf.Lerp(0, radiusOfEffect, t);
			
			scToPass.x = pscollider.radius * radiusToTextureConst;
			scToPass.y = scToPass.x;
			scToPass.z = scToPass.x;
			
			spriteToScale.localScale = scToPass;
			
			ctopass = origColor;
			ctopass.a = 1.0f - t;
			
			mat.SetColor("_Color", ctopass);
		}
		else
		{
			gameObject.SetActive(false);
			spriteToScale.gameObject.SetActive(false);
		}
	}
}
