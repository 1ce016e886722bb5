using UnityEngine;

/// <summary>
/// The archer (tag "Player"): holds the weapon and starts its round, aims the view with the touch
/// joystick or the gyroscope, and zooms the main camera while the weapon is drawn.
/// </summary>
public class PlayerController : MonoBehaviour
{
#region Variables
	public Weapon weapon;
	public CameraJoystickLook look;

	/// <summary>
	/// Full joystick deflection turns the view this many degrees at touch sensitivity 1.
	/// </summary>
	public float maxRotationDistance = 90f;

	private Camera myCamera;
	private float touchSensitivity;
#endregion

#region Properties
	/// <summary>
	/// The look reads its turn distance when it wakes, so a new value counts from the next round.
	/// </summary>
	public float TouchSensitivity
	{
		get { return touchSensitivity; }
		set
		{
			touchSensitivity = value;
			look.rotationDistanceXNormal = look.rotationDistanceYNormal = maxRotationDistance * value;
		}
	}

	public int UseGyro { get; set; }
#endregion

#region Methods
	void Awake()
	{
		myCamera = Camera.main;

		GameManager.Instance.playerController = this;
		TouchSensitivity = Player.Instance.TouchSensitivity;
		UseGyro = Player.Instance.UseGyro;
	}

	void Start()
	{
		GameManager.Instance.StartGame();
	}

	void Update()
	{
		// The gyroscope aims only when chosen and present; the joystick look rests meanwhile.
		bool gyro = UseGyro > 0 && SystemInfo.supportsGyroscope;
		look.enabled = !gyro;

		if (gyro)
		{
			Quaternion attitude = Input.gyro.attitude;
			look.transform.localRotation = Quaternion.Euler(90f, 0f, 0f) * new Quaternion(-attitude.x, -attitude.y, attitude.z, attitude.w);
		}
	}

	public void StartRound()
	{
		weapon.StartRound();
	}

	/// <summary>
	/// Progress 0 shows the look's field of view, zoomed or not; 1 narrows it by the factor.
	/// </summary>
	public void SetZoom(float factor, float progress)
	{
		myCamera.fieldOfView = look.FieldOfView / Mathf.Lerp(1f, factor, progress);
	}
#endregion
}
