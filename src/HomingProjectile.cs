using UnityEngine;

/// <summary>
/// The second arrow type: it steers to the target that the weapon's trajectory picked.
/// </summary>
public class HomingProjectile : Projectile
{
#region Variables
	private Transform aimTarget;
#endregion

#region Methods
	public override void Init(Weapon weapon, Vector3 velocity)
	{
		base.Init(weapon, velocity);
		aimTarget = weapon.myTrajectory.AimTarget;
	}

	protected override void Update()
	{
		// A target that has gone away is no longer followed; the arrow falls as any other.
		if (flying && aimTarget && aimTarget.gameObject.activeInHierarchy)
			velocity = (aimTarget.position - transform.position).normalized * velocity.magnitude;

		base.Update();
	}
#endregion
}
