/*
 * A target enemy that dies from its first valid hit and scores by where it was struck. Awake fills
 * a map from collider names to hit zones, and TakeDamage reads that map. Being triggered, either
 * at Start or by an EnemyTrigger, plays the ReadyUp animation, and dying plays Die.
 */
using UnityEngine;
using DG.Tweening;
using System.Collections.Generic;

public class Bullseye : Enemy {

    public enum EnemyHitZone
    {
        Body,
        Outer,
        Inner
    };

    public Rigidbody myRigidbody;
    public bool startTriggered;

    /// <summary>
    /// Keyed by collider name and filled in Awake, so TakeDamage must not run before Awake.
    /// </summary>
    private Dictionary<string, EnemyHitZone> hitZoneDictionary;
    private Animation myAnimation;

	protected override void Awake ()
    {
        base.Awake();

        myAnimation = GetComponent<Animation>();

        FillBodyPartDictionary();
    }
	
    protected override void Start ()
    {
        base.Start();

        if (startTriggered)
        {
            base.Trigger(this);

            if (myAnimation)
            {
                myAnimation.Play("ReadyUp");
            }
        }
	}
	
	public override void Reset ()
    {
        base.Reset();
    }

    public override void Trigger(EnemyTrigger trigger, bool renew = false)
    {
        base.Trigger(trigger, renew);

        if (myAnimation)
        {
            myAnimation.Play("ReadyUp");
        }
    }

    public override void TakeDamage(int value, Vector3 hitPos, Vector3 hitNormal, Vector3 hitForce, Rigidbody rb, Projectile projectile, string colliderName)
    {
        // A hit before the target is ready, or after it is down, only plays the impact sound and
        // scores nothing.
        if (!isReady || isShotDown)
        {
            if (myImpactAudio)
            {
                myImpactAudio.PlaySound();
            }

            return;
        }

        // The collider name must be one of the keys added in FillBodyPartDictionary, because the
        // indexer throws for any other name.
        EnemyHitZone hitZone = hitZoneDictionary[colliderName];

        int points = 0;

        // A homing projectile counts as an inner hit wherever it lands: 500 points and two rounds,
        // against 100 points and one round.
        if (hitZone == EnemyHitZone.Inner || projectile is HomingProjectile)
        {
            points = 500;

            Player.Instance.ReplenishAmmo(2);
        }
        else
        {
            points = 100;

            Player.Instance.ReplenishAmmo(1);
        }

        Die(points);
    }

    protected override void Die(int score)
    {
        base.Die(score);

        if (myAnimation)
        {
            myAnimation.Play("Die");
        }
    }

	protected override void Update ()
    {
        base.Update();

    }

    private void FillBodyPartDictionary()
    {
        hitZoneDictionary = new Dictionary<string, EnemyHitZone>();

        hitZoneDictionary.Add("Bullseye", EnemyHitZone.Body);
        hitZoneDictionary.Add("Bullseye_collider2", EnemyHitZone.Inner);
    }
}
