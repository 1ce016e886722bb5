using UnityEngine;
using System.Linq;

/// <summary>
/// The aiming line of the second arrow type: while shown it looks along the arrow's dummy and picks
/// the standing target there as the aim target that the homing arrow flies to.
/// </summary>
public class Trajectory : MonoBehaviour
{
#region Variables
	public float range = 100f;

	private Transform origin;
	private Transform aimTarget;
	private bool visible = false;
#endregion

#region Properties
	public Transform AimTarget
	{
		get { return aimTarget; }
	}

	public bool Visible
	{
		get { return visible; }
	}
#endregion

#region Methods
	public void StartTrajectory(Transform origin)
	{
		this.origin = origin;
		aimTarget = null;
		visible = true;
	}

	/// <summary>
	/// The arrow has taken the aim target by now.
	/// </summary>
	public void Shoot()
	{
		visible = false;
		aimTarget = null;
	}

	public void Cancel()
	{
		visible = false;
		aimTarget = null;
	}

	void Update()
	{
		if (!visible)
			return;

		aimTarget = null;
		foreach (RaycastHit hit in Physics.RaycastAll(origin.position, origin.forward, range).OrderBy(h => h.distance))
		{
			if (hit.collider.isTrigger)
				continue;

			Enemy enemy = hit.collider.GetComponentInParent<Enemy>();
			if (enemy && enemy.isReady && !enemy.isShotDown)
				aimTarget = hit.collider.transform;
			break;
		}
	}
#endregion
}
