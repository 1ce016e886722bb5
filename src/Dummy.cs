/*
 * A target that dies after two body hits or after one head, heart or homing hit. Awake builds a
 * lookup from collider name to hit zone. Trigger re-arms it with two lives and plays ReadyUp,
 * TakeDamage counts hits and gives ammo, and Die plays the death animation after the base
 * handling. Hits while it is not ready or already shot down only play the impact sound.
 */
using UnityEngine;
using System.Collections.Generic;

public class Dummy : Enemy
{
    public enum EnemyHitZone
    {
        Body,
        Heart,
        Head
    }

    public Rigidbody myRigidbody;
    public bool startTriggered;
    private Dictionary<string, EnemyHitZone> hitZoneDictionary;
    private Animation myAnimation;
    /// <summary>
    /// Body hits left; every Trigger resets it to 2, and a head, heart or homing hit sets it to 0.
    /// </summary>
    private int life = 2;

    protected override void Awake()
    {
        base.Awake();

        myAnimation = GetComponent<Animation >();

        FillBodyPartDictionary();
    }

    protected override void Start()
    {
        base.Start();

        if(startTriggered)
        {
            // Calls the base Trigger directly, so the override's reset is skipped; life is already
            // 2 from its initializer.
            base.Trigger(this, false);

            if(myAnimation)
            {
                myAnimation.Play("ReadyUp");
            }
        }
    }

    public override void Reset()
    {
        base.Reset();
    }
    
    public override void Trigger(EnemyTrigger trigger, bool renew = false)
    {
        base.Trigger(trigger, renew);

        if(myAnimation)
        {
            myAnimation.Play("ReadyUp");
        }
        life = 2;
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

        // colliderName must be one of the three keys added in FillBodyPartDictionary, otherwise
        // the lookup throws KeyNotFoundException.
        EnemyHitZone hitZone = hitZoneDictionary[colliderName];

        int finalScore = 100;
        // Example: a first Body hit leaves life at 1 and plays Hit; a second drops it to 0, gives
        // 1 ammo and dies for 100 points, while one Head hit gives 2 ammo and 500.
        if (hitZone == EnemyHitZone.Head || hitZone == EnemyHitZone.Heart || projectile is HomingProjectile)
        {
            finalScore = 500;
            life = 0;
            Player.Instance.ReplenishAmmo(2);
        }
        else
        {
            life -= 1;

            if(life <= 0)
            {
                Player.Instance.ReplenishAmmo(1);
            }
        }

        if(life <= 0)
        {
            Die(finalScore);
        }
        else
        {
            if(myAnimation)
            {
                myAnimation.Play ("Hit");
            }
        }
    }

    protected override void Die(int score)
    {
        base.Die(score);

        if(myAnimation)
        {
            myAnimation.Play ("Die");
        }
    }

    protected override void Update ()
    {
        base.Update();

        // Each press of the A key re-triggers the dummy, restoring both lives.
        if (Input.GetKeyDown(KeyCode.A))
        {
            Trigger (this, false);
        }
    }

    private void FillBodyPartDictionary()
    {
        hitZoneDictionary = new Dictionary<string, EnemyHitZone>();
       
        hitZoneDictionary.Add("Dummy", EnemyHitZone.Body);

        // FML collider name in Dummy_collider1 in the EDITOR >_<
        hitZoneDictionary.Add("Dummy_collider1", EnemyHitZone.Heart);
        
        hitZoneDictionary.Add("Dummy_collider2", EnemyHitZone.Head);
    }
}
