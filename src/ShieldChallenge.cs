/*
 * Uses the same shield mechanics as Shield, with lower rewards and a narrower Die. Only hits on
 * the current piece's Rigidbody count. The Heart zone, keyed Shield_Collider1, scores 100 and
 * gives 1 ammo, while the Body zone scores 50 and gives no ammo. Die reports only to the Activator
 * that last triggered it. A shot-down renewable shield re-arms only when it is triggered with
 * renew set.
 */
using UnityEngine;
using DG.Tweening;
using PathologicalGames;
using System.Collections.Generic;

public class ShieldChallenge : Enemy
{
    public EnemyTrigger myMovingMechanism;
    public Rigidbody myRigidbody;
    public Transform myShieldHolder;
    public ParticleSystem impactParticlesPrefab;
    public Transform myStaticParentForTheShield;
    public bool renewable;
    public Transform myShieldPartPrefab;

    // Private vars
    private EnemyTrigger myTrigger;
    private Dictionary<string, EnemyHitZone> hitZoneDictionary;
    
    public enum EnemyHitZone
    {
        Body,
        Heart
    }

    protected override void Awake()
    {
        base.Awake();

        FillBodyPartDictionary();
    }

    protected override void Start()
    {
        if (myStaticParentForTheShield == null)
        {
            myStaticParentForTheShield = myTransform;
        }

        if (renewable)
        {
            if (myRigidbody == null)
            {
                Transform cactusPiece  = PoolManager.Pools["Particles"].Spawn(myShieldPartPrefab, myShieldHolder);
                // The first piece sits at local (0, -0.05, -0.45) under the holder, while pieces
                // spawned by a renewing Trigger use (0, 0, -0.55).
                cactusPiece.localPosition = new Vector3(0,-0.05f,-0.45f);
                cactusPiece.localRotation = Quaternion.identity;
                // Matches the Body key, so the zone lookup resolves hits on this piece.
                cactusPiece.name = "Shield_Body";
                myRigidbody = cactusPiece.GetComponent<Rigidbody>();
            }
        }

        // Base Trigger is called directly, so at start myTrigger stays unset and myMovingMechanism
        // is not triggered.
        base.Trigger(this, false);
    }

    public override void Reset()
    {
        base.Reset();
    }

    public override void Trigger(EnemyTrigger trigger, bool renew = false)
    {
        if (isShotDown) // I am DEAD
        {
            // Renewing spawns a new piece, then continues to the full re-arm below.
            if (renewable && renew)
            {
                Transform cactusPiece  = PoolManager.Pools["Particles"].Spawn(myShieldPartPrefab, myShieldHolder);
                cactusPiece.localPosition = new Vector3(0,0,-0.55f);
                cactusPiece.localRotation = Quaternion.identity;
                cactusPiece.name = "Shield_Body";
                myRigidbody = cactusPiece.GetComponent<Rigidbody>();
            }
            else
            {
                // Without renew, a renewable shield only records the trigger and passes it to its
                // moving mechanism while staying shot down; a non-renewable one ignores the call.
                if (renewable)
                {
                    // Keep the reference to the last object to trigger me!
                    // It is safe cause this trigger was called by a MovingMechanism active object
                    myTrigger = trigger;

                    if (myMovingMechanism)
                    {
                        myMovingMechanism.Trigger(trigger, renew);
                    }
                }

                return;
            }
        }

        // Keep the reference to the last object to trigger me!
        // It is safe cause this trigger was called by a MovingMechanism active object
        myTrigger = trigger;

        base.Trigger(trigger, renew);

        if (myMovingMechanism)
        {
            myMovingMechanism.Trigger(trigger, renew);
        }
    }

    public override void TakeDamage(int value, Vector3 hitPos, Vector3 hitNormal, Vector3 hitForce, Rigidbody rb, Projectile projectile, string colliderName)
    {
        // Hits on a shot-down shield or on any other Rigidbody only show the impact effect and
        // sound.
        if(isShotDown || rb != myRigidbody)
        {
            PoolManager.Pools["Particles"].Spawn(impactParticlesPrefab, hitPos, Quaternion.LookRotation(hitNormal));
            if(myImpactAudio)
            {
                myImpactAudio.PlaySound();
            }
            return;
        }

        // colliderName must be Shield_Body or Shield_Collider1; any other name makes the lookup
        // throw KeyNotFoundException.
        EnemyHitZone hitZone = hitZoneDictionary[colliderName];

        int finalScore = 100;
        if (hitZone == EnemyHitZone.Heart)
        {
            PoolManager.Pools["Particles"].Spawn(impactParticlesPrefab, hitPos, Quaternion.LookRotation(hitNormal));
            if(myImpactAudio)
            {
                myImpactAudio.PlaySound();
            }
            // Score in the heart x2
            finalScore = 100;
            Player.Instance.ReplenishAmmo(1);
        }
        else
        {
            PoolManager.Pools["Particles"].Spawn(impactParticlesPrefab, hitPos, Quaternion.LookRotation(hitNormal));
            if(myImpactAudio)
            {
                myImpactAudio.PlaySound();
            }
            finalScore = 50;
        }

        Die(finalScore);
        
        // Runs after Die: the piece is detached, made physical and pushed by the shot at the hit
        // point, then handed to its desintegrator.
        myRigidbody.transform.parent = myStaticParentForTheShield;
        myRigidbody.isKinematic = false;
        myRigidbody.AddForceAtPosition(hitForce, hitPos, ForceMode.Impulse);

        TargetDesintegrator desintegrator = myRigidbody.GetComponent<TargetDesintegrator>();
        if (desintegrator)
        {
            desintegrator.Desintegrate(5);
        }
    }

    protected override void Die(int score)
    {
        base.Die(score);

        // No objectsToTrigger are triggered here, so this shield's death renews nothing.
        if(myTrigger && myTrigger is Activator)
        {
            ((Activator)myTrigger).ObjectToTriggerDied(this);
        }
    }

    protected override void Update()
    {
        base.Update();
    }

    private void FillBodyPartDictionary()
    {
        hitZoneDictionary = new Dictionary<string, EnemyHitZone>();
       
        hitZoneDictionary.Add("Shield_Body", EnemyHitZone.Body);

        hitZoneDictionary.Add("Shield_Collider1", EnemyHitZone.Heart);
    }
}
