/*
 * A target that arms itself in Start and can only be destroyed by a burning or homing projectile,
 * which gives 1 ammo and 200 points. Die hides the sack model and spawns an effect from the
 * Particles pool, tilted -90 degrees about X.
 */
using UnityEngine;
using PathologicalGames;

public class ExplosiveSack : Enemy
{
    public GameObject explosiveSack;
    public ParticleSystem particleSystemPrefab;
    protected override void Start()
    {
        base.Start();
        Trigger(this, false);
    }

    public override void TakeDamage(int value, Vector3 hitPos, Vector3 hitNormal, Vector3 hitForce, Rigidbody rb, Projectile projectile, string colliderName)
    {
        if(!isReady || isShotDown)
        {
            if(myImpactAudio)
            {
                myImpactAudio.PlaySound();
            }
            return;
        }

        // Any other projectile leaves it untouched, with no sound or score.
        if(projectile.isOnFire || projectile is HomingProjectile)
        {
            Player.Instance.ReplenishAmmo(1);
            Die(200);
        }

    }

    protected override void Die(int score)
    {
        base.Die(score);

        explosiveSack.SetActive(false);

        Quaternion rotation = Quaternion.Euler(myTransform.rotation.eulerAngles + new Vector3(-90, 0, 0));
        PoolManager.Pools["Particles"].Spawn(particleSystemPrefab, myTransform.position, rotation);
    }
}
