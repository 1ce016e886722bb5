/*
 * A pumpkin that arms itself in Start and dies from any single hit while ready, giving 1 ammo and
 * 100 points. TakeDamage stores the hit point in explPos before calling Die, which uses it as the
 * centre of the break-apart effect, so the hit has to be recorded first. With renewable set,
 * Trigger shows the pumpkin again and Die hands the spawned pieces to
 * TargetDesintegratorPumpkinPieces; otherwise Die pushes the pieces apart itself.
 */
using UnityEngine;
using DG.Tweening;
using PathologicalGames;

public class Pumpkin : Enemy
{
    public GameObject pumpkin;
    public GameObject pumpkinPartsPrefab;
    public ParticleSystem particleSystemPrefab;
    public bool renewable;

    private Rigidbody[] parts;
    private Vector3 explPos;
 
    protected override void Awake()
    {
        base.Awake();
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

        if (renewable)
        {
            pumpkin.SetActive(true);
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
        
        if (renewable)
        {
            // Looked up before the pumpkin is deactivated further down, because
            // GetComponentInChildren skips inactive objects by default.
            Projectile projectilePartialyIn = pumpkin.GetComponentInChildren<Projectile>();
            if (projectilePartialyIn)
            {
                PoolManager.Pools["Projectiles"].Despawn(projectilePartialyIn.transform);
            }
            
            Transform desintegratedPumpkin = PoolManager.Pools["Particles"].Spawn(pumpkinPartsPrefab.transform, myTransform.position, myTransform.rotation);
            TargetDesintegratorPumpkinPieces partsDesintegrator = desintegratedPumpkin.GetComponent<TargetDesintegratorPumpkinPieces>();
            partsDesintegrator.Init(explPos);
        }
        else
        {
            Transform desintegratedPumpkin = PoolManager.Pools["Particles"].Spawn(pumpkinPartsPrefab.transform, myTransform.position, myTransform.rotation);
            
            parts = desintegratedPumpkin.transform.GetComponentsInChildren<Rigidbody>();
            
            for(int i = parts.Length-1; i >= 0; i--)
            {
                // Impulse of 3 centred on the hit point with a 0.5 radius, so only pieces within
                // half a unit of it are pushed.
                parts[i].AddExplosionForce(3, explPos, 0.5f, 0, ForceMode.Impulse);
            }
        }

        pumpkin.SetActive(false);

        // Adds -90 degrees about X to the pumpkin's rotation for the burst effect.
        Quaternion rotation = Quaternion.Euler(myTransform.rotation.eulerAngles + new Vector3(-90, 0, 0));
        PoolManager.Pools["Particles"].Spawn(particleSystemPrefab, myTransform.position, rotation);
    }

    protected override void Update()
    {
        base.Update();
    }
}
