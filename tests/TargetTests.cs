/*
 * Enters single levels and fires arrows at fixed points or named colliders, then checks each
 * target's shot-down state and the round score, ammo and kills on Player.Instance. Fire spawns an
 * arrow from the Projectiles pool with a launch velocity that brings it to the point, spends one
 * ammo as a real shot does, and runs the engine for a set time. KeepRoundGoing places a far copy
 * of a target so that hitting the original does not end the round, and Trigger(null, true) brings
 * a shot target back between shots. Score steps are read as differences in the running RoundScore.
 */
using System.Linq;
using PathologicalGames;
using UnityEngine;
using Xunit;

/// <summary>Each target kind's rules, through an arrow hitting the named collider (job 17, and 22's targets).</summary>
public class TargetTests : GameTest
{
    /// <summary>An arrow from the bow's pool flying to the point, as Bow.Shoot launches one.</summary>
    static Projectile Fire(Vector3 at, bool homing = false, bool onFire = false, float after = 1f)
    {
        Bow bow = Object.FindObjectOfType<Bow>();
        Transform prefab = (homing ? bow.projectile2Prefab : bow.projectile1Prefab).transform;
        Projectile arrow = PoolManager.Pools["Projectiles"].Spawn(prefab, Vector3.zero, Quaternion.identity).GetComponent<Projectile>();
        // Flight time is the straight-line distance over a speed of 50, so a point 15 away is
        // reached after 0.3 s.
        float time = at.magnitude / 50f;
        // Solves at = v·t + ½·g·t² for v, so the arrow leaves the origin and reaches the point
        // after t; for (0, 0, 15) and gravity (0, -9.81, 0) it gives v = (0, 1.47, 50).
        arrow.Init(bow, at / time - Physics.gravity * (time * 0.5f));
        arrow.SetOnFire(onFire);
        // Spending ammo here keeps RoundAmmoLeft as it would be after a real shot.
        Player.Instance.SpendAmmo();
        EngineHost.Run(after);
        return arrow;
    }

    static Vector3 At(string collider) { return GameObject.Find(collider).transform.position; }

    /// <summary>A copy of the target far off keeps the level from being won meanwhile; returns the original.</summary>
    static T KeepRoundGoing<T>() where T : Enemy
    {
        T target = Object.FindObjectOfType<T>();
        // The copy 500 units up stays standing, so the level is not won while the original is hit.
        Object.Instantiate(target, new Vector3(0, 500, 0), Quaternion.identity);
        return target;
    }

    [Fact]
    public void BullseyeScoresByZoneAndHomingArrowsAlwaysScoreHigh()
    {
        Enter("L00");
        Bullseye bullseye = KeepRoundGoing<Bullseye>();
        Fire(new Vector3(0.45f, -0.5f, 15));
        Assert.True(bullseye.isShotDown);
        Assert.Equal(100, Player.Instance.RoundScore);
        // Ammo starts at ROUND_AMMO, 5 by the 0/5 label in the next test, so 5 after a spent arrow
        // means the hit gave it back.
        Assert.Equal(5, Player.Instance.RoundAmmoLeft);

        // Hitting a bullseye already shot down adds no score but plays its impact sound.
        Fire(At("Bullseye_collider2"));
        Assert.Equal(100, Player.Instance.RoundScore);
        Assert.True(bullseye.myImpactAudio.GetComponent<AudioSource>().isPlaying);

        bullseye.Trigger(null, true);
        Fire(At("Bullseye_collider2"));
        // After a reset, collider2 is worth 500, and a homing arrow aimed at the point that first
        // scored 100 also adds 500; each of the three shot-downs counts as a kill.
        Assert.Equal(600, Player.Instance.RoundScore);
        Assert.Equal(5, Player.Instance.RoundAmmoLeft);

        bullseye.Trigger(null, true);
        Fire(new Vector3(0.45f, -0.5f, 15), homing: true);
        Assert.Equal(1100, Player.Instance.RoundScore);
        Assert.Equal(3, Player.Instance.RoundKills);
    }

    [Fact]
    public void AnAwardCountsOnceItReachesTheAmmoLabelAndADrawMayBeginOnIt()
    {
        Enter("L00");
        KeepRoundGoing<Bullseye>();
        // Four arrows aimed far below the target use up all but the last; the fifth hits with only
        // 0.4 s run, so its award of 2 is still on its way.
        for (int i = 1; i < Player.ROUND_AMMO; i++) Fire(new Vector3(0, -20, 15));
        Fire(At("Bullseye_collider2"), after: 0.4f);
        Assert.Equal(2, Player.Instance.AmmoIncoming);
        Assert.Contains("Ammo1Label: 0/5", Show());

        // A draw can begin while ammo reads 0, narrowing the camera's field of view; the award
        // reaches the label within 0.5 s and AmmoIncoming drops to 0.
        Do("press ShootBtn", "wait 0.2");
        Assert.True(Camera.main.fieldOfView < 59f);
        Assert.Contains("Ammo1Label: 2/5", Do("wait 0.5", "show"));
        Assert.Equal(0, Player.Instance.AmmoIncoming);
    }

    [Fact]
    public void DummyTakesTwoBodyHitsOrOneToTheHeadOrHeart()
    {
        Enter("L01");
        Dummy dummy = KeepRoundGoing<Dummy>();
        // The first body hit leaves the dummy standing and costs an arrow; the second shoots it
        // down for 100 and leaves ammo at 4.
        Fire(new Vector3(-0.2f, -0.6f, 12));
        Assert.False(dummy.isShotDown);
        Assert.Equal(4, Player.Instance.RoundAmmoLeft);
        Fire(new Vector3(-0.2f, -0.6f, 12));
        Assert.True(dummy.isShotDown);
        Assert.Equal(100, Player.Instance.RoundScore);
        Assert.Equal(4, Player.Instance.RoundAmmoLeft);

        dummy.Trigger(null, true);
        // After a reset, collider2 or collider1 each shoots the dummy down with one arrow for 500.
        Fire(At("Dummy_collider2"));
        Assert.Equal(600, Player.Instance.RoundScore);
        Assert.Equal(5, Player.Instance.RoundAmmoLeft);

        dummy.Trigger(null, true);
        Fire(At("Dummy_collider1"));
        Assert.Equal(1100, Player.Instance.RoundScore);
    }

    [Fact]
    public void LitTorchSetsPassingArrowsOnFireAndOnlyABurningArrowBlowsTheSack()
    {
        Enter("L02");
        // The path to the sack passes the lit torch, so the arrow arrives burning, blows the sack
        // for 200, removes it and leaves an Explosion particle system.
        Projectile arrow = Fire(At("Sack"));
        Assert.True(arrow.isOnFire);
        Assert.True(Object.FindObjectOfType<ExplosiveSack>().isShotDown);
        Assert.False(GameObject.Find("Sack"));
        Assert.Equal(200, Player.Instance.RoundScore);
        Assert.Equal(5, Player.Instance.RoundAmmoLeft);
        Assert.NotNull(Object.FindObjectsOfType<ParticleSystem>().FirstOrDefault(p => p.name == "Explosion"));

        Torch torch = Object.FindObjectOfType<Torch>();
        // Neither a handle hit nor a burning arrow at the cloth shoots the torch down; a cold
        // arrow at the cloth does, adding 200 and putting out its flame and fire trigger.
        Fire(At("Torch_Handle"));
        Fire(At("Torch_Cloth"), onFire: true);
        Assert.False(torch.isShotDown);

        Fire(At("Torch_Cloth"));
        Assert.True(torch.isShotDown);
        Assert.Equal(400, Player.Instance.RoundScore);
        Assert.False(torch.onFireEffect.isPlaying);
        Assert.False(torch.setOnFireTrigger.activeSelf);
    }

    [Fact]
    public void ColdArrowsLeaveTheSackButHomingOnesBlowIt()
    {
        Enter("L02");
        Fire(At("Torch_Cloth"));
        ExplosiveSack sack = Object.FindObjectOfType<ExplosiveSack>();
        // With the torch out, an arrow to the sack stays cold and leaves it standing; a homing
        // arrow blows it, and with no copy left the round completes.
        Assert.False(Fire(At("Sack")).isOnFire);
        Assert.False(sack.isShotDown);

        Fire(At("Sack"), homing: true);
        Assert.True(sack.isShotDown);
        Assert.Contains("screen 3 RoundCompleteScreen", Do("wait 2", "show"));
    }

    [Fact]
    public void PumpkinBurstsIntoPiecesAndARenewableOneComesBack()
    {
        Enter("L03");
        Pumpkin pumpkin = KeepRoundGoing<Pumpkin>();
        // The short run lets the pumpkin settle before the shot, which is aimed 0.4 in front of
        // the body's centre.
        EngineHost.Run(0.1f);
        Fire(At("PumpkinBody") + new Vector3(0, 0, -0.4f));
        Assert.Equal(100, Player.Instance.RoundScore);
        Assert.Equal(5, Player.Instance.RoundAmmoLeft);
        Assert.False(pumpkin.pumpkin.activeSelf);
        Rigidbody[] pieces = GameObject.Find("PumpkinParts").GetComponentsInChildren<Rigidbody>();
        // Every piece has fallen below -0.5 after the 1 s run.
        Assert.True(pieces.All(p => p.transform.position.y < -0.5f));

        pumpkin.renewable = true;
        pumpkin.Trigger(null, true);
        Assert.True(pumpkin.pumpkin.activeSelf);
        Fire(At("PumpkinBody"));
        Assert.False(pumpkin.pumpkin.activeSelf);
        // After a second reset and hit, exactly one arrow remains under the hidden pumpkin,
        // counting inactive children.
        Assert.Single(pumpkin.pumpkin.GetComponentsInChildren<Projectile>(true));
        pumpkin.Trigger(null, true);
        Assert.True(pumpkin.pumpkin.activeSelf && pumpkin.isReady);
        Do("wait 3");
        // Three seconds after the reset only one set of pieces is left.
        Assert.Single(Object.FindObjectsOfType<TargetDesintegratorPumpkinPieces>());
    }

    [Fact]
    public void ShieldCountsOnlyItsBodyAndTheHeartScoresMost()
    {
        Enter("L04");
        Shield shield = KeepRoundGoing<Shield>();
        // A shot at this point scores nothing and leaves the shield up; only a hit on its body
        // counts.
        Fire(new Vector3(0, -1.5f, 12));
        Assert.False(shield.isShotDown);
        Assert.Equal(0, Player.Instance.RoundScore);

        Transform part = shield.myRigidbody.transform;
        // Collider1 on the shield body scores 500; the body drops below -0.5 and is hidden by 4.5
        // s.
        Fire(part.Find("Shield_collider1").position);
        Assert.True(shield.isShotDown);
        Assert.Equal(500, Player.Instance.RoundScore);
        Assert.Equal(5, Player.Instance.RoundAmmoLeft);
        Assert.True(part.position.y < -0.5f);
        Do("wait 4.5");
        Assert.False(part.gameObject.activeSelf);

        shield.Trigger(null, true);
        // A hit 0.35 to the side of the body's centre scores 100.
        Fire(shield.myRigidbody.transform.position + new Vector3(0.35f, 0, 0));
        Assert.Equal(600, Player.Instance.RoundScore);
        Assert.Equal(5, Player.Instance.RoundAmmoLeft);
    }

    [Fact]
    public void ChallengeShieldsComeBackTogetherThroughTheActivator()
    {
        Enter("C01");
        ShieldChallenge[] shields = Object.FindObjectsOfType<ShieldChallenge>();
        for (int pair = 1; pair <= 2; pair++)
        {
            Fire(shields[0].myRigidbody.transform.Find("Shield_Collider1").position);
            // Each pair adds 50 then 100, giving 100 and 150 after the first pair and 250 and 300
            // after the second; each pair costs one arrow, and both shields are up again after
            // each pair.
            Assert.Equal(150 * pair - 50, Player.Instance.RoundScore);
            Fire(shields[1].myRigidbody.transform.position + new Vector3(0.35f, 0, 0));
            Assert.Equal(150 * pair, Player.Instance.RoundScore);
            Assert.Equal(5 - pair, Player.Instance.RoundAmmoLeft);
            Assert.All(shields, s => Assert.False(s.isShotDown));
        }
        Assert.Contains("Hits: 4", Show());
    }

    [Fact]
    public void ChallengePumpkinHopsOnItsCurvesAndBursts()
    {
        Enter("C00");
        PumpkinChallenge pumpkin = Object.FindObjectOfType<PumpkinChallenge>();
        float peak = 0;
        // Over 90 frames the pumpkin peaks between 1.5 and 5 and plays its trigger sound.
        for (int i = 0; i < 90; i++)
        {
            EngineHost.Frame();
            peak = Mathf.Max(peak, pumpkin.transform.position.y);
        }
        Assert.InRange(peak, 1.5f, 5f);
        Assert.True(pumpkin.triggerSound.GetComponent<AudioSource>().isPlaying);

        while (pumpkin.transform.position.y > 0.01f) EngineHost.Frame();
        // The shot waits until the pumpkin is back on the ground; once shot down for 100 it stays
        // where it is and its parts are gone 3 s later.
        Fire(At("PumpkinBody") + new Vector3(0, 0.2f, 0));
        Assert.True(pumpkin.isShotDown);
        Assert.Equal(100, Player.Instance.RoundScore);
        float y = pumpkin.transform.position.y;
        Do("wait 3");
        Assert.Equal(y, pumpkin.transform.position.y);
        Assert.False(GameObject.Find("PumpkinParts"));
    }

    [Fact]
    public void RandomTargetMovesAndRenewsTheOtherBullseye()
    {
        Enter("C00");
        Bullseye[] pair = Object.FindObjectsOfType<Bullseye>();
        // Exactly one bullseye of the pair is ready at the start; shooting it readies the other,
        // and 1 s later the shot one has moved behind it.
        Bullseye front = pair.First(b => b.isReady), back = pair.First(b => !b.isReady);
        Vector3 before = front.transform.position;
        Fire(front.transform.position);
        Assert.True(front.isShotDown);
        Assert.True(back.isReady);
        Do("wait 1");
        Assert.NotEqual(before, front.transform.position);
        Assert.True(back.transform.position.z < front.transform.position.z);

        Fire(back.transform.position);
        // Hitting the second one readies the first again, and both count as kills.
        Assert.True(front.isReady && !front.isShotDown);
        Assert.Equal(2, Player.Instance.RoundKills);
    }
}
