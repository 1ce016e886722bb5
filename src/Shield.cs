/*
 * A shield target whose breakable piece is a pooled Rigidbody held under myShieldHolder, and only
 * hits on that exact Rigidbody count. The collider name picks Body or Heart for score and ammo.
 * Die reports to the Activator that last triggered it and triggers objectsToTrigger with renew
 * set. The piece is then detached, given physics, pushed by the shot and handed to its
 * desintegrator. A renewable shield spawns a fresh piece when it is triggered again with renew.
 */
using UnityEngine;
using DG.Tweening;
using PathologicalGames;
using System.Collections.Generic;

public class Shield : Enemy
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
        // Without an assigned parent, broken pieces are reparented under this shield's own
        // transform.
        if (myStaticParentForTheShield == null)
        {
            myStaticParentForTheShield = myTransform;
        }

        if (renewable)
        {
            if (myRigidbody == null)
            {
                // Named Shield_Body, the Body key of hitZoneDictionary, and stored as myRigidbody
                // so TakeDamage accepts hits on it.
                Transform cactusPiece  = PoolManager.Pools["Particles"].Spawn(myShieldPartPrefab, myShieldHolder);
                cactusPiece.localPosition = new Vector3(0,0,-0.55f);
                cactusPiece.localRotation = Quaternion.identity;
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
        // When shot down: renewable with renew spawns a new piece and falls through to a full
        // re-arm, renewable without renew only records the trigger and forwards it to the moving
        // mechanism, and a non-renewable shield ignores the call.
        if(isShotDown) // I am DEAD
        {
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
        // A shot-down shield, or a hit on any Rigidbody other than the current piece, only shows
        // the impact effect and sound.
        if(isShotDown || rb != myRigidbody)
        {
            PoolManager.Pools["Particles"].Spawn(impactParticlesPrefab, hitPos, Quaternion.LookRotation(hitNormal));
            if(myImpactAudio)
            {
                myImpactAudio.PlaySound();
            }
            return;
        }

        // colliderName must be Shield_Body or Shield_collider1, otherwise the lookup throws
        // KeyNotFoundException.
        EnemyHitZone hitZone = hitZoneDictionary[colliderName];

        int finalScore = 100;
        // Heart gives 500 points and 2 ammo, and Body gives 100 and 1 ammo; both show the same
        // effect and sound.
        if (hitZone == EnemyHitZone.Heart)
        {
            PoolManager.Pools["Particles"].Spawn(impactParticlesPrefab, hitPos, Quaternion.LookRotation(hitNormal));
            if(myImpactAudio)
            {
                myImpactAudio.PlaySound();
            }
            // Score in the heart x5
            finalScore = 500;
            Player.Instance.ReplenishAmmo(2);
        }
        else
        {
            PoolManager.Pools["Particles"].Spawn(impactParticlesPrefab, hitPos, Quaternion.LookRotation(hitNormal));
            Player.Instance.ReplenishAmmo(1);
            if(myImpactAudio)
            {
                myImpactAudio.PlaySound();
            }
        }

        Die(finalScore);
        
        // Runs after Die: the piece leaves the holder, turns non-kinematic and takes the shot's
        // force as an impulse at the hit point.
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

        if (myTrigger && myTrigger is Activator)
        {
            ((Activator)myTrigger).ObjectToTriggerDied(this);
        }

        // renew is true here, so any renewable Shield among these objects spawns a new piece and
        // re-arms.
        for (int i = 0; i < objectsToTrigger.Length; i++)
        {
            objectsToTrigger[i].Trigger(this, true);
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

        hitZoneDictionary.Add("Shield_collider1", EnemyHitZone.Heart);
    }
}
