using UnityEngine;

/// <summary>
/// Moves its object along curves from where it stood: positionY lifts it, rotationX, Y and Z turn
/// it, all read at the time since Play.
/// </summary>
public class FollowCurve2 : MonoBehaviour
{
#region Variables
	public AnimationCurve positionY = new AnimationCurve();
	public AnimationCurve rotationX = new AnimationCurve();
	public AnimationCurve rotationY = new AnimationCurve();
	public AnimationCurve rotationZ = new AnimationCurve();

	private Transform myTransform;
	private Vector3 startPosition;
	private Quaternion startRotation;
	private float time		= 0f;
	private bool playing	= false;
#endregion

#region Methods
	void Awake()
	{
		myTransform = GetComponent<Transform>();
		startPosition = myTransform.localPosition;
		startRotation = myTransform.localRotation;
	}

	public void Play()
	{
		time = 0f;
		playing = true;
	}

	public void Stop()
	{
		playing = false;
	}

	void Update()
	{
		if (!playing)
			return;

		time += Time.deltaTime;
		myTransform.localPosition = startPosition + Vector3.up * positionY.Evaluate(time);
		myTransform.localRotation = startRotation * Quaternion.Euler(rotationX.Evaluate(time), rotationY.Evaluate(time), rotationZ.Evaluate(time));
	}
#endregion
}
