/*
 * Shows the crosshair either by scaling its transform directly or by holding its "Scale" animation
 * still at a chosen point. Awake freezes that animation at its start so the setters alone move it.
 */
using UnityEngine;

public class Crosshair : MonoBehaviour
{
	public Color color
	{
		get { return myMaterial.color; }
	}

	private Transform myTransform;
	private Material myMaterial;


	private Animation myAnimation;
	private AnimationState myAnimationState;

	// Use this for initialization
	void Awake ()
	{
		myTransform = GetComponent<Transform>();
		// The shared material is used, so a color change applies to every renderer sharing it.
		myMaterial = GetComponent<Renderer>().sharedMaterial;

		myAnimation = GetComponent<Animation>();
		myAnimationState = myAnimation["Scale"];

		myAnimationState.normalizedTime = 0;
		myAnimationState.speed = 0;
		myAnimationState.enabled = true;
		myAnimationState.weight = 1;
		myAnimation.Sample();
	}

	public void SetSizeAndColor(float size, Color color)
	{
		myTransform.localScale = new Vector3(size, size, 1);

		myMaterial.color = color;
	}

	public void SetAnimatedSizeAndColor(float size, Color color)
	{
		if(size > 1)
		{
			myAnimationState.normalizedTime = 0;
			myTransform.localScale = new Vector3(size, size, 1);
		}
		else
		{
			// Sizes up to 1 pick a frame of the frozen clip instead; for example size 0.75 gives
			// normalized time 0.25.
			myAnimationState.normalizedTime = 1 - size;
			myTransform.localScale = Vector3.one;
		}

		
		myMaterial.color = color;
	}
}
