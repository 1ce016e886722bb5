using UnityEngine;
using System.Linq;
using PathologicalGames;

/// <summary>
/// An arrow in flight: it falls under gravity and asks the ray query what lies along each step.
/// It flies through triggers and sticks in the first solid it hits; either way it tells Player
/// when it has landed.
/// </summary>
public class Projectile : MonoBehaviour
{
#region Variables
	public float statDamageModifier				= 0f;
	public float statProjectileVelocityModifier	= 0f;
	public float statMinDispersionAngleModifier	= 0f;
	public float statMaxDispersionAngleModifier	= 0f;

	public float mass			= 0.05f;
	/// <summary>
	/// An arrow that falls below this height has missed.
	/// </summary>
	public float missHeight		= -5f;
	public GameObject fireEffect;

	protected Weapon weapon;
	protected Vector3 velocity;
	protected bool flying		= false;
	private int damage			= 0;
	private bool onFire			= false;
#endregion

#region Properties
	public bool isOnFire
	{
		get { return onFire; }
	}
#endregion

#region Methods
	public virtual void Init(Weapon weapon, Vector3 velocity)
	{
		this.weapon = weapon;
		this.velocity = velocity;
		damage = Mathf.RoundToInt(weapon.finalStatDamage);
		flying = true;
		SetOnFire(false);
		transform.rotation = Quaternion.LookRotation(velocity);
	}

	public void SetOnFire(bool value)
	{
		onFire = value;
		if (fireEffect != null)
			fireEffect.SetActive(value);
	}

	protected virtual void Update()
	{
		if (!flying)
			return;

		velocity += Physics.gravity * Time.deltaTime;
		Vector3 from = transform.position;
		Vector3 step = velocity * Time.deltaTime;

		foreach (RaycastHit hit in Physics.RaycastAll(from, step, step.magnitude).OrderBy(h => h.distance))
		{
			Enemy target = hit.collider.GetComponentInParent<Enemy>();
			if (hit.collider.isTrigger)
			{
				if (target)
					target.FlyThroughTrigger(damage, hit.point, hit.normal, velocity * mass, hit.rigidbody, this, hit.collider.name);
				continue;
			}

			// Stuck before the target hears of it, so a target that goes away can take the arrow along.
			flying = false;
			transform.position = hit.point;
			transform.parent = hit.collider.transform;
			if (target)
				target.TakeDamage(damage, hit.point, hit.normal, velocity * mass, hit.rigidbody, this, hit.collider.name);
			Player.Instance.ProjectileLanded();
			return;
		}

		transform.position = from + step;
		transform.rotation = Quaternion.LookRotation(velocity);

		if (transform.position.y < missHeight)
		{
			flying = false;
			Player.Instance.ProjectileLanded();
			PoolManager.Pools["Projectiles"].Despawn(transform);
		}
	}
#endregion
}
