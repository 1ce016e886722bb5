/*
 * Turns the camera's transform from a touch joystick and animates a two-step zoom of the main
 * camera's field of view. The view keeps a base rotation, and each frame the joystick offset is
 * added to it to give a destination rotation that the transform eases toward. Touch start, touch
 * release and each Zoom call rebase that base rotation so the view does not jump. Zoom flips the
 * state that Update steps through over several frames, and it halves the turn range while zoomed
 * in.
 */
using UnityEngine;

public class CameraJoystickLook : MonoBehaviour
{

	private Camera myCamera;
	private Transform myTransform;
	/// <summary>
	/// Last destination rotation built by Update; touch release and Zoom read it to rebase
	/// lastRotation.
	/// </summary>
	private Quaternion destRotation;

	public TouchJoystick joystick;

	public float rotationDistanceXNormal = 45;
	public float rotationDistanceYNormal = 45;
	/// <summary>
	/// Recomputed in Awake as half the normal ranges, so the initial 45 here is overwritten.
	/// </summary>
	private float rotationDistanceXZoom = 45;
	private float rotationDistanceYZoom = 45;

	private float rotationDistanceX;
	private float rotationDistanceY;

	public float rotSmoothing = 30f;

	/// <summary>
	/// Base Euler rotation that the joystick offset is added to; Awake sets it from the starting
	/// local rotation.
	/// </summary>
	private Vector3 lastRotation = Vector3.zero;

	private bool isTouching;

	private float fov0;
	private float fov1;
	private bool zoomed = false;
	/// <summary>
	/// 1 while zooming in, -1 while zooming out, 0 when idle at either end.
	/// </summary>
	private int zooming = 0;
	private float zoomValue = 0;

	public float zoomTime = 1.15f;
	private float zoomSpeed = 1;

	/// <summary>
	/// The field of view that the zoom has reached, before a drawn weapon narrows it.
	/// </summary>
	public float FieldOfView { get { return Mathf.Lerp(fov0, fov1, zoomValue); } }

	// Use this for initialization
	void Awake ()
	{
		myCamera = Camera.main;
		myTransform = GetComponent<Transform>();

		fov0 = myCamera.fieldOfView;
		// The zoomed view is half the starting field of view, for example 60 to 30.
		fov1 = fov0 * 0.5f;
		// With zoomTime 1.15 the zoom-in takes about 1.15 seconds and the zoom-out, which runs
		// three times faster, about 0.38 seconds.
		zoomSpeed = 1 / zoomTime;

		rotationDistanceXZoom = rotationDistanceXNormal * 0.5f;
		rotationDistanceYZoom = rotationDistanceYNormal * 0.5f;

		rotationDistanceX = rotationDistanceXNormal;
		rotationDistanceY = rotationDistanceYNormal;

		isTouching = false;

		lastRotation = myTransform.localRotation.eulerAngles;
	}

	// Update is called once per frame
	void Update ()
	{
		if(!isTouching && joystick.isDown)
		{
			isTouching = true;
			// Subtract the offset the joystick already has when touched, so on this frame the
			// destination still equals the old base and the view does not snap.
			lastRotation.y -= joystick.position.x * rotationDistanceX;
			lastRotation.x -= -joystick.position.y * rotationDistanceY;
		}
		else if(isTouching && !joystick.isDown)
		{
			isTouching = false;
			// On release, keep whatever orientation was last aimed at as the new base.
			lastRotation = destRotation.eulerAngles;
		}


		Vector3 rotation = lastRotation;
		rotation.y += joystick.position.x * rotationDistanceX;
		rotation.x += -joystick.position.y * rotationDistanceY;

		destRotation = Quaternion.Euler(rotation);

		// Eases by a fraction of deltaTime times rotSmoothing, for example 1/60 × 30 = 0.5 of the
		// remaining turn each frame at 60 fps; Unity's Slerp clamps factors above 1.
		myTransform.localRotation = Quaternion.Slerp(myTransform.localRotation, destRotation, Time.deltaTime * rotSmoothing);

		if(zooming == 1)
		{
			zoomValue += Time.deltaTime * zoomSpeed;

			if(zoomValue > 1)
			{
				zooming = 0;
				zoomValue = 1;
			}

			myCamera.fieldOfView = Mathf.Lerp(fov0, fov1, zoomValue);
		}
		else if(zooming == -1)
		{
			zoomValue -= Time.deltaTime * zoomSpeed * 3;

			if(zoomValue < 0)
			{
				zooming = 0;
				zoomValue = 0;
			}

			myCamera.fieldOfView = Mathf.Lerp(fov0, fov1, zoomValue);
		}
	}

	public void Zoom()
	{
		zoomed = !zoomed;

		if(zoomed && zoomValue < 1)
		{
			zooming = 1;

			
			// Rebase on the current destination, then remove the joystick offset at the new,
			// halved scale, so switching scales keeps the same destination this frame.
			lastRotation = destRotation.eulerAngles;

			rotationDistanceX = rotationDistanceXZoom;
			rotationDistanceY = rotationDistanceYZoom;

			lastRotation.y -= joystick.position.x * rotationDistanceX;
			lastRotation.x -= -joystick.position.y * rotationDistanceY;
		}
		else if(!zoomed && zoomValue > 0)
		{
			zooming = -1;

			lastRotation = destRotation.eulerAngles;

			rotationDistanceX = rotationDistanceXNormal;
			rotationDistanceY = rotationDistanceYNormal;

			lastRotation.y -= joystick.position.x * rotationDistanceX;
			lastRotation.x -= -joystick.position.y * rotationDistanceY;
		}
	}

	public void Restart()
	{
		Application.LoadLevel(0);
	}

}
