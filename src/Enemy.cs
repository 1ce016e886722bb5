using UnityEngine;

/// <summary>
/// Base for targets: a trigger arms one, each kind's TakeDamage shoots it down by its own rules,
/// and its death scores for the player and triggers the objects it names.
/// </summary>
public class Enemy : EnemyTrigger
{
#region Variables
	public RandomSound myImpactAudio;

	protected Transform myTransform;
	private bool ready		= false;
	private bool shotDown	= false;
#endregion

#region Properties
	public bool isReady
	{
		get { return ready; }
	}

	public bool isShotDown
	{
		get { return shotDown; }
	}
#endregion

#region Methods
	protected virtual void Awake()
	{
		myTransform = GetComponent<Transform>();
	}

	protected virtual void Start()
	{
	}

	protected virtual void Update()
	{
	}

	/// <summary>
	/// Back to standing and unarmed.
	/// </summary>
	public virtual void Reset()
	{
		ready = false;
		shotDown = false;
	}

	/// <summary>
	/// Arms the target; a shot-down one comes back only when the trigger renews it.
	/// </summary>
	public override void Trigger(EnemyTrigger trigger, bool renew = false)
	{
		if (shotDown && !renew)
			return;

		shotDown = false;
		ready = true;
	}

	public virtual void TakeDamage(int value, Vector3 hitPos, Vector3 hitNormal, Vector3 hitForce, Rigidbody rb, Projectile projectile, string colliderName)
	{
	}

	public virtual void FlyThroughTrigger(int value, Vector3 hitPos, Vector3 hitNormal, Vector3 hitForce, Rigidbody rb, Projectile projectile, string colliderName)
	{
	}

	protected virtual void Die(int score)
	{
		shotDown = true;
		Player.Instance.AddKill(score);
		TriggerObjects(this, false);
	}
#endregion
}
