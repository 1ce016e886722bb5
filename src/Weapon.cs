using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Base for the player's weapons: the trigger, the two arrow types and the stats a round starts
/// from. Bow adds the drawing state machine on top.
/// </summary>
public class Weapon : Character
{
#region Variables
	public PlayerController playerController;
	public Crosshair crosshair;
	public Trajectory myTrajectory;
	public Animator myAnimation;
	public Animator bodyAnimation;
	public AudioSource myAudioSource;

	public Projectile projectile1Prefab;
	public Projectile projectile2Prefab;
	public Transform dummyProjectile1;
	public Transform dummyProjectile2;

	public float statDamage				= 1f;
	public float crosshairDistance		= 10f;
	public float zoomFactor				= 1.5f;

	[HideInInspector]
	public float finalStatDamage		= 0f;
	protected Projectile curProjectilePrefab;
	protected bool triggerPulled		= false;
	protected bool readyToUse			= false;
	protected List<Projectile> projectileList = new List<Projectile>();
#endregion

#region Methods
	/// <summary>
	/// Ready to shoot with the first arrow type in hand.
	/// </summary>
	public override void StartRound()
	{
		base.StartRound();

		readyToUse = true;
		curProjectilePrefab = projectile1Prefab;

		if (dummyProjectile1 != null)
			dummyProjectile1.gameObject.SetActive(true);
		if (dummyProjectile2 != null)
			dummyProjectile2.gameObject.SetActive(false);

		finalStatDamage = statDamage + curProjectilePrefab.statDamageModifier;
	}

	public virtual void TriggerPulled()
	{
		triggerPulled = true;
	}

	public virtual void TriggerReleased()
	{
		triggerPulled = false;
	}

	public virtual void StartMovingTrigger()
	{
	}

	public virtual void MoveTrigger(float percent)
	{
	}

	public virtual void StopMovingTrigger()
	{
	}

	public virtual void ChangeProjectile()
	{
	}

	/// <summary>
	/// A held trigger no longer counts, so the weapon does not draw again by itself.
	/// </summary>
	public virtual void CancelShot()
	{
		triggerPulled = false;
	}
#endregion
}
