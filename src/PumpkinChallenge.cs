/*
 * A pumpkin that hops in place along generated curves until it is shot. Trigger picks a random
 * jump height and writes a looping vertical curve and three looping rotation curves into the
 * FollowCurve2 component. It starts that component and a coroutine that plays the trigger sound
 * once per jump. Any hit while ready gives 1 ammo and 100 points. Die removes any stuck
 * projectile, hides the pumpkin, scatters pieces from the hit point and stops the curves and the
 * sound loop.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using PathologicalGames;

public class PumpkinChallenge : Enemy
{
    public GameObject pumpkin;
    public GameObject pumpkinPartsPrefab;
    public ParticleSystem particleSystemPrefab;
    public RandomSound triggerSound;

    public float minHeight = 2.0f;
    public float maxHeight = 5.0f;
    /// <summary>
    /// Seconds spent resting on the ground after each landing; added to every jump period.
    /// </summary>
    public float pauseBetweenShots = 1.0f;

    private TargetDesintegratorPumpkinPieces parts;
    private FollowCurve2 myCurves;
    private Vector3 explPos;
 
    protected override void Awake()
    {
        base.Awake();
        myCurves = GetComponent<FollowCurve2>();
    }

    protected override void Start()
    {
        base.Start();
        Trigger(this, false);
    }

    public override void Reset()
    {
        base.Reset();
    }
    
    public override void Trigger(EnemyTrigger trigger, bool renew = false)
    {
        base.Trigger(trigger, renew);

        // Example with height 4: posX is 2, the apex is at time 1, landing is at time 2, and the
        // period is 3 seconds with the default pause.
        float height = Random.Range(minHeight, maxHeight);
        float posX = height/2.0f;
        // Slope from the start to the apex, (1,4) against the X axis, is about 76 degrees. Moving
        // it a quarter of the way to 90 gives about 79.5, whose tangent of about 5.4 becomes the
        // take-off tangent.
        float angleUp = Vector2.Angle(new Vector2(posX*0.5f, height), new Vector2(1.0f, 0.0f));
        angleUp += (90.0f - angleUp) * 0.25f;
        float valueUp = Mathf.Tan(angleUp * Mathf.Deg2Rad);

        // Apex to landing is (-1,4), about 104 degrees, pulled to about 100.5 with a tangent of
        // about -5.4, so the landing mirrors the take-off.
        float angleDown = Vector2.Angle(new Vector2(posX*0.5f, height)-new Vector2(posX, 0.0f), new Vector2(1.0f, 0.0f));
        angleDown += (90.0f - angleDown) * 0.25f;
        float valueDown = Mathf.Tan(angleDown * Mathf.Deg2Rad);

        Keyframe[] keyframesY = new Keyframe[4];
        keyframesY[0] = new Keyframe(0.0f, 0.0f, 0.0f, valueUp);
        keyframesY[1] = new Keyframe(posX * 0.5f, height);
        keyframesY[2] = new Keyframe(posX, 0.0f, valueDown, 0.0f);
        keyframesY[3] = new Keyframe(posX+pauseBetweenShots, 0.0f, 0.0f, 0.0f);
        myCurves.positionY.keys = keyframesY;
        myCurves.positionY.postWrapMode = WrapMode.Loop;

        // Five jumps of three keys fill indexes 0 to 14, and a closing zero key at index 15 lets
        // each rotation curve loop after five jumps.
        Keyframe[] keyframesX = new Keyframe[16];
        Keyframe[] keyframesY2 = new Keyframe[16];
        Keyframe[] keyframesZ = new Keyframe[16];

        float randDegrees;
        int i = 0, pos = 0;
        float frame1 = 0.0f, frame2 = 0.0f;
        float frame3 = 0.0f;

        for (i=0; i<5; i++)
        {
            pos = i*3;
            frame1 = i*(posX+pauseBetweenShots);
            frame2 = frame1+posX;
            // Each spin snaps back to zero 0.1 seconds after landing and stays there until the
            // next jump starts.
            frame3 = frame2+0.1f;

            // Integer overload, so each axis draws its own whole landing angle from 180 to 359
            // degrees.
            randDegrees = Random.Range(180, 360);
            keyframesX[pos] = new Keyframe(frame1, 0.0f);
            keyframesX[pos+1] = new Keyframe(frame2, randDegrees);
            keyframesX[pos+2] = new Keyframe(frame3, 0.0f);

            randDegrees = Random.Range(180, 360);
            keyframesY2[pos] = new Keyframe(frame1, 0.0f);
            keyframesY2[pos+1] = new Keyframe(frame2, randDegrees);
            keyframesY2[pos+2] = new Keyframe(frame3, 0.0f);

            randDegrees = Random.Range(180, 360);
            keyframesZ[pos] = new Keyframe(frame1, 0.0f);
            keyframesZ[pos+1] = new Keyframe(frame2, randDegrees);
            keyframesZ[pos+2] = new Keyframe(frame3, 0.0f);
        }

        pos = i*3;
        frame1 = i*(posX+pauseBetweenShots);
        keyframesX[pos] = new Keyframe(frame1, 0.0f);
        keyframesY2[pos] = new Keyframe(frame1, 0.0f);
        keyframesZ[pos] = new Keyframe(frame1, 0.0f);
        
        myCurves.rotationX.keys = keyframesX;
        myCurves.rotationX.postWrapMode = WrapMode.Loop;
        myCurves.rotationY.keys = keyframesY2;
        myCurves.rotationY.postWrapMode = WrapMode.Loop;
        myCurves.rotationZ.keys = keyframesZ;
        myCurves.rotationZ.postWrapMode = WrapMode.Loop;

        myCurves.Play();

        pumpkin.SetActive(true);

        // Every Trigger call starts another sound loop; only StopAllCoroutines in Die ends them.
        StartCoroutine(SoundTrigger(posX+pauseBetweenShots));
    }

    private IEnumerator SoundTrigger(float time)
    {
        while(true)
        {
            if (triggerSound)
            {
                triggerSound.PlaySound();
            }
            yield return new WaitForSeconds(time);
        }
    }
   
    public override void TakeDamage(int value, Vector3 hitPos, Vector3 hitNormal, Vector3 hitForce, Rigidbody rb, Projectile projectile, string colliderName)
    {
        if (!isReady || isShotDown)
        {
            return;
        }
        explPos = hitPos;

        int finalScore = 100;
        Player.Instance.ReplenishAmmo(1);
        Die(finalScore);
    }

    protected override void Die(int score)
    {
        base.Die(score);
        
        // Found while the pumpkin is still active, since GetComponentInChildren skips inactive
        // objects by default.
        Projectile projectilePartialyIn = pumpkin.GetComponentInChildren<Projectile>();
        if (projectilePartialyIn)
        {
            PoolManager.Pools["Projectiles"].Despawn(projectilePartialyIn.transform);
        }
        
        pumpkin.SetActive(false);
        
        Transform desintegratedPumpkin = PoolManager.Pools["Particles"].Spawn(pumpkinPartsPrefab.transform, myTransform.position, myTransform.rotation);
        TargetDesintegratorPumpkinPieces partsDesintegrator = desintegratedPumpkin.GetComponent<TargetDesintegratorPumpkinPieces>();
        partsDesintegrator.Init(explPos);

        myCurves.Stop();

        PoolManager.Pools["Particles"].Spawn(particleSystemPrefab, myTransform.position, myTransform.rotation);

        StopAllCoroutines();
    }

    protected override void Update()
    {
        base.Update();
    }
}
