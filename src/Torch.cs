/*
 * A torch target that is either lit or unlit, and a shot to its cloth toggles that state. isOnFire
 * holds the state. Die flips it and switches the fire effect and setOnFireTrigger to match, and
 * FlyThroughTrigger sets passing projectiles alight while the torch burns. Start arms the torch,
 * lights it when startTriggered is set and puts it out otherwise.
 */
using UnityEngine;
using System.Collections.Generic;

public class Torch : Enemy
{
    public enum EnemyHitZone
    {
        Body,
        Outer,
        Inner,
    }

    public GameObject setOnFireTrigger;
    public ParticleSystem onFireEffect;
    public bool startTriggered;
    private Dictionary<string, EnemyHitZone> hitZoneDictionary;
    /// <summary>
    /// The current lit state; after Start it changes only when onFireEffect is assigned.
    /// </summary>
    private bool isOnFire;

    protected override void Awake()
    {
        base.Awake();

        FillBodyPartDictionary();
    }

    protected override void Start()
    {
        base.Start();
        Trigger(this, false);

        if (startTriggered)
        {
            if (onFireEffect != null)
            {
                onFireEffect.Play();
            }
            isOnFire = true;

            if (setOnFireTrigger != null)
            {
                setOnFireTrigger.SetActive(true);
            }
        }
        else
        {
            if (onFireEffect != null)
            {
                onFireEffect.Stop();
            }
            isOnFire = false;

            if (setOnFireTrigger != null)
            {
                setOnFireTrigger.SetActive(false);
            }
        }
    }
    
    public void Extinguish()
    {
        // Re-arms through the base Trigger first; an unlit torch, or one without an effect, is
        // otherwise left as it is.
        Trigger(this, false);
        if ( onFireEffect != null && isOnFire)
        {
            isOnFire = false;
            onFireEffect.Stop();
            if (setOnFireTrigger != null)
            {
                setOnFireTrigger.SetActive(false);
            }
        }
    }
   
    public override void TakeDamage(int value, Vector3 hitPos, Vector3 hitNormal, Vector3 hitForce, Rigidbody rb, Projectile projectile, string colliderName)
    {
        if (!isReady || isShotDown)
        {
            if(myImpactAudio)
            {
                myImpactAudio.PlaySound();
            }
            return;
        }

        EnemyHitZone hitZone = hitZoneDictionary[colliderName];

        
        // Only the Inner zone, the Torch_Cloth collider, can kill; Body and Outer hits do nothing.
        if (hitZone == EnemyHitZone.Inner) {
            // The projectile needed depends on startTriggered, not on the current isOnFire. A
            // torch that starts lit needs a plain projectile, one that starts unlit needs a
            // burning one, and a homing projectile always works. Each kill gives 1 ammo and 200
            // points.
            if ((startTriggered && !projectile.isOnFire) || (!startTriggered && projectile.isOnFire) || projectile is HomingProjectile)
            {
                Player.Instance.ReplenishAmmo(1);
                Die(200);
            }
        }
    }

    public override void FlyThroughTrigger(int value, Vector3 hitPos, Vector3 hitNormal, Vector3 hitForce, Rigidbody rb, Projectile projectile, string colliderName)
    {
        if (!isReady || isShotDown)
        {
            return;
        }
        
        // A lit torch sets fire to a projectile that passes through it; a projectile that is
        // already burning is left as it is.
        if (isOnFire && !projectile.isOnFire)
        {
            projectile.SetOnFire(true);
        }
    }

    protected override void Die(int score)
    {
        base.Die(score);

        if (onFireEffect != null)
        {
            // Each death flips the state, so a lit torch goes out and an unlit one catches fire.
            isOnFire = !isOnFire;

            if (isOnFire)
            {
                onFireEffect.Play();
                if (setOnFireTrigger != null)
                {
                    setOnFireTrigger.SetActive(true);
                }
            }
            else
            {
                onFireEffect.Stop();
                if (setOnFireTrigger != null)
                {
                    setOnFireTrigger.SetActive(false);
                }
            }
        }
    }

    private void FillBodyPartDictionary()
    {
        hitZoneDictionary = new Dictionary<string, EnemyHitZone>();
       
        // Three colliders in the hierarchy
        hitZoneDictionary.Add("Torch_Handle", EnemyHitZone.Body);
        hitZoneDictionary.Add("Torch_Cloth", EnemyHitZone.Inner);
        hitZoneDictionary.Add("Torch_Fire", EnemyHitZone.Outer);
    }
}
