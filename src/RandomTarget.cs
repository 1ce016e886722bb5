/*
 * Moves a target to a random spot between two helper objects whenever it is triggered while ammo
 * remains, animating the move with DOTween. Each move resets one of two enemies, alternating
 * between them, and turns the target toward the origin, with a 180° flip on alternate moves.
 */
using UnityEngine;
using DG.Tweening;

public class RandomTarget : EnemyTrigger
{
	public Transform target;

	public Transform minPosHelper;
	public Transform maxPosHelper;

	public Transform heightBar;

	public Transform rotator;

	public Enemy target1;
	public Enemy target2;

	private Vector3 targetPos;
	private Vector3 targetHeight;
	private Vector3 curPos;
	private Vector3 curHeight;

	private bool frontOrBack = true;

	public float relocateTime;
	public Ease relocateEase;

	// Use this for initialization
	void Awake ()
	{
		
	}

	void Start()
	{
	}

	// Update is called once per frame
	void Update ()
	{
		if(Input.GetKeyDown(KeyCode.R))
		{
			Relocate();
		}
	}

	/// <summary>
	/// Relocates only while the player's round ammo plus incoming ammo is above zero.
	/// </summary>
	public override void Trigger(EnemyTrigger trigger, bool renew = false)
	{
		if(Player.Instance.RoundAmmoLeft + Player.Instance.AmmoIncoming > 0)
			Relocate();
	}

	public void Relocate()
	{
		targetPos = new Vector3(Random.Range(minPosHelper.transform.position.x, maxPosHelper.transform.position.x), 0, Random.Range(minPosHelper.transform.position.z, maxPosHelper.transform.position.z));
		// The height is negated before use, so a larger sampled y moves the height bar further
		// down.
		targetHeight = new Vector3(0, -Random.Range(minPosHelper.transform.position.y, maxPosHelper.transform.position.y), 0);

		Quaternion look;

		if(frontOrBack)
		{
			// Alternating moves renew the opposite enemy and flip the facing by 180°, so the side
			// that is reset differs from one move to the next.
			target2.Trigger(null, true);
			look = Quaternion.LookRotation(Vector3.zero - targetPos, rotator.up) * Quaternion.Euler(0, 180, 0);
		}
		else
		{
			target1.Trigger(null, true);
			look = Quaternion.LookRotation(Vector3.zero - targetPos, rotator.up);
		}

		frontOrBack = !frontOrBack;

		Quaternion smallAngle = Quaternion.RotateTowards(rotator.localRotation, look, 180);

		// All three tweens share relocateTime and the ease, and each starts after 0.25 seconds, so
		// the turn, the move and the height change run together.
		rotator.DOLocalRotate(smallAngle.eulerAngles, relocateTime).SetEase(relocateEase).SetDelay(0.25f);
		target.DOLocalMove(targetPos, relocateTime).SetEase(relocateEase).SetDelay(0.25f);
		heightBar.DOLocalMove(targetHeight, relocateTime).SetEase(relocateEase).SetDelay(0.25f);
	}

	
}
