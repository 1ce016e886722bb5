/*
 * Runs a bow weapon as an integer state machine with two input paths: a pull/release trigger that
 * tweens draw progress over a fixed time, and a moved trigger whose position Update smooths into
 * draw progress each frame. Update maps the shared drawingProgress (0 to 1) to zoom, crosshair
 * alpha and size, spread angle and launch speed. Shoot reads those values when a release spawns a
 * pooled projectile. StateTimer coroutines advance the timed states, and every caller stops
 * running coroutines first so only one transition is pending. StartRound must run first because it
 * derives the projectile-dependent stats.
 */
using UnityEngine;
using System.Collections;

using DG.Tweening;


public class Bow : Weapon 
{
#region Variables
	
	public RandomSound	drawSounds;
	public RandomSound	releaseSounds;
	
	/// <summary>
	/// Holds one of the STATE_ constants below. Update, the input handlers and StateTimer branch on
	/// it, and it is often copied to the animators' State integer.
	/// </summary>
	protected int		state				= 0;
	public const int	STATE_IDLE			= 0;
	public const int	STATE_DRAWING		= 1;
	public const int	STATE_HOLDING		= 2;
	public const int	STATE_RELEASING		= 3;
	public const int	STATE_CANCELING		= 4;
	
	public const int	STATE_REACHING_FOR_NEW_PROJECTILE		= 5;
	public const int	STATE_PUTTING_NEW_PROJECTILE		= 6;
	public const int	STATE_CANCELING_MANUALLY		= 7;
	public const int	STATE_DRAWING_NO_AMMO		= 10;
	public const int	STATE_DRAWING_MANUALLY		= 20;
	
	/// <summary>
	/// Manual-draw target written by MoveTrigger. Trigger percent 0 to 1 maps to -0.15 to 1, so the
	/// start of the trigger travel stays negative.
	/// </summary>
	[HideInInspector]
	protected float	targetDrawingProgress		= 0f;
	/// <summary>
	/// Smoothed copy of targetDrawingProgress, used only while drawing manually. It can dip below
	/// 0, while drawingProgress is clamped to 0 or more.
	/// </summary>
	protected float	drawingProgressLerp			= 0f;
	/// <summary>
	/// Draw amount in 0..1 that Update turns into zoom, crosshair and speed. Tweens write it on the
	/// timed path, and Update writes it on the manual path.
	/// </summary>
	protected float	drawingProgress				= 0f;
	protected float	drawingFatigue				= 0f;
	/// <summary>
	/// Seconds of manual holding, weighted by how far the bow is drawn. Fatigue begins once this
	/// passes statHoldTime.
	/// </summary>
	protected float	drawingFatigueOffset		= 0f;
	protected float	drawingFatigueBalance		= 0f;
	protected Tweener	drawingTweener;
	protected bool drawn		= false;
	
	
	protected float curDispersionAngle		= 0f;
	protected float curDispersionSize		= 0f;
	protected float minDispersionSize		= 0f;
	protected float maxDispersionSize		= 0f;
	
	//// Attributes
	public float dexterity 	= 1f;
	public float strength	= 1f;
	
	public float statDrawTime						= 1.433f;
	public float statDrawSpeed						= 1f;
	public float statMinDispersionAngle				= 1f;
	public float statMaxDispersionAngle				= 5f;
	public float statHoldTime						= 5f;
	public float statFatigueReleasePercent			= 0.5f;
	public float statFatigueReleaseTime				= 3f;
	public float statProjectileVelocity				= 40f;
	public float statReleaseTime					= 1.467f;
	public float statCancelTime						= 0.15f;
	public float statCancelManuallyTime				= 1f;
	
	
	private Color crosshairColor;

	protected bool triggerMoved = false;
	
	/// <summary>
	/// Set in StartRound and again on a projectile swap by adding the current projectile's
	/// modifiers to the base stats.
	/// </summary>
	private float finalStatDrawTime					= 0f;
	private float finalStatMaxDispersion			= 1f;
	private float finalStatMinDispersion			= 0f;
	private float finalStatProjectileVelocity		= 1f;
	private float lerpedProjectileVelocity			= 1f;
#endregion

#region Methods
	protected override void Awake () 
	{
		base.Awake ();
	}
	
	public override void StartRound ()
	{
		base.StartRound ();
		
		
		finalStatDrawTime = statDrawTime / statDrawSpeed;
		
		finalStatDamage = statDamage + curProjectilePrefab.statDamageModifier;
		finalStatProjectileVelocity = statProjectileVelocity + curProjectilePrefab.statProjectileVelocityModifier;
		finalStatMinDispersion = statMinDispersionAngle + curProjectilePrefab.statMinDispersionAngleModifier;
		finalStatMaxDispersion = statMaxDispersionAngle + curProjectilePrefab.statMaxDispersionAngleModifier;
		
		// Converts the spread angle into a crosshair width at crosshairDistance: sin(a)/sin(90-a)
		// is tan(a) for the half-angle a, doubled for the full width. With no modifiers, 1° gives
		// about 0.0175 times the distance and 5° about 0.0873 times.
		float minA = finalStatMinDispersion * 0.5f;
		float minB = 90 - minA;
		minDispersionSize = crosshairDistance * ((Mathf.Sin(Mathf.Deg2Rad * minA) / Mathf.Sin(Mathf.Deg2Rad * minB)) * 2);
		
		float maxA = finalStatMaxDispersion * 0.5f;
		float maxB = 90 - maxA;
		maxDispersionSize = crosshairDistance * ((Mathf.Sin(Mathf.Deg2Rad * maxA) / Mathf.Sin(Mathf.Deg2Rad * maxB)) * 2);
		
		drawingProgress = drawingFatigue = 0f;
		
		// Starts with no zoom and a nearly transparent crosshair at its widest, which matches an
		// undrawn bow.
		playerController.SetZoom(zoomFactor,0);
		
		crosshairColor = crosshair.color;
		crosshairColor.a = 0.025f;
		
		crosshair.SetSizeAndColor(maxDispersionSize,crosshairColor);
	}
	
	protected override void Update ()
	{
		base.Update();
		
		switch(state)
		{
			// While idle, the triggerPulled and triggerMoved flags are polled each frame, so an
			// input still held starts a draw once the bow returns to idle.
			case STATE_IDLE:
				if(triggerPulled)
					TriggerPulled();
			
				if(triggerMoved)
					StartMovingTrigger();
				break;
			
			// The timed states follow drawingProgress while tweens move it. Releasing keeps the
			// alpha set to 0 at release, while size and speed keep following the tween.
			case STATE_DRAWING:
			case STATE_HOLDING:
			case STATE_RELEASING:
			case STATE_CANCELING:
			case STATE_CANCELING_MANUALLY:
				playerController.SetZoom(zoomFactor,drawingProgress);
			
				if(state != STATE_RELEASING)
				{
					crosshairColor.a = Mathf.Lerp(0.025f,0.95f,drawingProgress);
				}
			
				curDispersionAngle	= Mathf.Lerp(finalStatMaxDispersion,finalStatMinDispersion,drawingProgress);
				curDispersionSize	= Mathf.Lerp(maxDispersionSize,minDispersionSize,drawingProgress);
			
				crosshair.SetAnimatedSizeAndColor(curDispersionSize,crosshairColor);
			
				// Launch speed runs from 15% to 100% of the final velocity. With the default of
				// 40, that is 6 with no draw and 40 at full draw.
				lerpedProjectileVelocity = Mathf.Lerp(finalStatProjectileVelocity * 0.15f,finalStatProjectileVelocity,drawingProgress);
				break;
			
			case STATE_DRAWING_MANUALLY:
			
				// Closes a deltaTime*5 fraction of the remaining gap each frame, so progress eases
				// toward the trigger position instead of jumping.
				drawingProgressLerp = Mathf.Lerp(drawingProgressLerp,targetDrawingProgress,Time.deltaTime * 5f);
			
				// Fatigue timing restarts whenever the previous frame left the bow undrawn.
				if(drawingProgress <= 0f)
					drawingFatigueOffset = 0f;
			
				drawingFatigueOffset += drawingProgressLerp * Time.deltaTime;
				
				// With the defaults (hold 5, release 3, percent 0.5), a full draw held for 6.5 s
				// gives balance 0.5 and eased fatigue 0.25, so progress is capped at 0.75. From 8
				// s on, the cap stays at 0.5.
				drawingFatigueOffset = Mathf.Clamp(drawingFatigueOffset,0f,statHoldTime + statFatigueReleaseTime);
				
				drawingFatigueBalance = Mathf.Clamp01((drawingFatigueOffset - statHoldTime) / statFatigueReleaseTime);
				
				drawingFatigue = DOVirtual.EasedValue(0f, statFatigueReleasePercent, drawingFatigueBalance, Ease.InOutCubic);
				
				drawingProgress = Mathf.Clamp(drawingProgressLerp,0f,1f - drawingFatigue);
				
				playerController.SetZoom(zoomFactor,drawingProgress);

				if(state != STATE_RELEASING)
				{
					crosshairColor.a = Mathf.Lerp(0.025f,0.95f,drawingProgress);
				}
				
				curDispersionAngle	= Mathf.Lerp(finalStatMaxDispersion,finalStatMinDispersion,drawingProgress);
				curDispersionSize	= Mathf.Lerp(maxDispersionSize,minDispersionSize,drawingProgress);
				
				crosshair.SetAnimatedSizeAndColor(curDispersionSize,crosshairColor);
				
				lerpedProjectileVelocity = Mathf.Lerp(finalStatProjectileVelocity * 0.15f,finalStatProjectileVelocity,drawingProgress);
				
				// The animators were frozen in StartMovingTrigger, so the Draw clip is scrubbed to
				// the smoothed trigger position, clamped to 0..1 but not capped by fatigue.
				float s = Mathf.Clamp01(drawingProgressLerp);
				myAnimation.Play("Draw",-1,s);
				bodyAnimation.Play("Draw",-1,s);
				break;
		}
	}
	
	public override void StartMovingTrigger()
	{		
		// Set before the checks, so while the flag stays true Update calls this again on every
		// idle frame.
		triggerMoved = true;
		
		// Ammo counts as available if some remains this round or more is incoming.
		if(Player.Instance.RoundAmmoLeft > 0 || Player.Instance.AmmoIncoming > 0)
		{
			// The non-negative target means the trigger must pass about 13% of its travel
			// (0.15/1.15) before a manual draw starts.
			if(readyToUse && state == STATE_IDLE && targetDrawingProgress >= 0f)
			{
				state = STATE_DRAWING_MANUALLY;
				readyToUse = false;
			
				StopAllCoroutines();
				myAudioSource.Stop();
				drawSounds.PlaySound();
			
				drawingProgressLerp= drawingProgress = drawingFatigue = 0f;
				drawingFatigueOffset = 0f;
			
				if(drawingTweener != null)
					drawingTweener.Kill();
				
				myAnimation.SetInteger("State",state);
				bodyAnimation.SetInteger("State",state);
				// Speed 0 freezes both animators, and Update positions the Draw clip itself.
				myAnimation.speed = 0f;
				bodyAnimation.speed = 0f;
			
				// Trajectory
				if(curProjectilePrefab == projectile2Prefab)
					myTrajectory.StartTrajectory(projectileDummy);
			}
		}
		else if(state == STATE_IDLE)
		{
			// Paired with NoMoreAmmoShot(-1) when the input ends in STATE_DRAWING_NO_AMMO.
			Player.Instance.NoMoreAmmoShot(1);
			state = STATE_DRAWING_NO_AMMO;
		}
	}
	
	public override void MoveTrigger(float percent)
	{
		// Example: percent 0.5 gives 0.575 - 0.15 = 0.425, and percent 1 gives exactly 1.
		targetDrawingProgress = (percent * (1f + 0.15f)) - 0.15f;
	}
	
	public override void StopMovingTrigger()
	{
		triggerMoved = false;
		
		// Going to be shot
		if(state == STATE_DRAWING_MANUALLY && targetDrawingProgress > 0.25f)
		{
			// The state is set to CANCELING and the method re-enters, which then takes the cancel
			// branch below.
			if(curProjectilePrefab == projectile2Prefab && myTrajectory.AimTarget == null)
			{
				state = STATE_CANCELING;
				StopMovingTrigger();
				return;
			}
			
			state = STATE_RELEASING;
			myAnimation.SetInteger("State",state);
			myAnimation.speed = dexterity;
			bodyAnimation.SetInteger("State",state);
			bodyAnimation.speed  = dexterity;  
			
			Shoot();
			StopAllCoroutines();
			// The timer shrinks with dexterity (1.467 s at dexterity 2 becomes about 0.73 s), but
			// the progress tween below uses the unscaled statReleaseTime.
			StartCoroutine(StateTimer(statReleaseTime* (1f / dexterity)));
			
			myAudioSource.Stop();
			releaseSounds.PlaySound();
			
			if(drawingTweener != null)
				drawingTweener.Kill();
			
			drawingTweener = DOTween.To(()=>drawingProgress, x=> drawingProgress = x, 0f, statReleaseTime);
			drawingTweener.SetEase(Ease.InOutCubic);
			
			crosshairColor.a = 0f;
		}
		else if(state == STATE_DRAWING_NO_AMMO)
		{
			state = STATE_IDLE;
			Player.Instance.NoMoreAmmoShot(-1);
		}
		else if(state != STATE_CANCELING_MANUALLY && state != STATE_REACHING_FOR_NEW_PROJECTILE && state != STATE_PUTTING_NEW_PROJECTILE)
		{
			state = STATE_CANCELING;
			// Restored at once, so a new draw can begin as soon as the state is idle again.
			readyToUse = true;
			
			myAnimation.SetInteger("State",state);
			myAnimation.speed = dexterity;
			bodyAnimation.SetInteger("State",state);
			bodyAnimation.speed = dexterity;  
			
			myAudioSource.Stop();
			
			StopAllCoroutines();
			StartCoroutine(StateTimer(statCancelTime));
			
			if(myTrajectory.Visible)
				myTrajectory.Cancel();
			
			if(drawingTweener != null)
				drawingTweener.Kill();
				
			drawingTweener = DOTween.To(()=>drawingProgress, x=> drawingProgress = x, 0f, statCancelTime);
			drawingTweener.SetEase(Ease.InOutCubic);
		}
	}

	public override void TriggerPulled()
	{
		base.TriggerPulled();
		
		if(Player.Instance.RoundAmmoLeft > 0 || Player.Instance.AmmoIncoming > 0)
		{
			if(readyToUse && state == STATE_IDLE)
			{
				state = STATE_DRAWING;
				myAnimation.SetInteger("State",state);
				// Animation speed rises with statDrawSpeed*strength while the timer below shrinks
				// by the same factor, so the clip and the timer stay in step.
				myAnimation.speed = statDrawSpeed * strength;
				
				bodyAnimation.SetInteger("State",state);
				bodyAnimation.speed = statDrawSpeed * strength;
				
				readyToUse = false;
				
				StopAllCoroutines();
				StartCoroutine(StateTimer(finalStatDrawTime * (1f / strength)));
				
				myAudioSource.Stop();
				drawSounds.PlaySound();
				
				if(drawingTweener != null)
					drawingTweener.Kill();
				
				// With the defaults, full draw is reached after 1.433 s.
				drawingTweener = DOTween.To(()=>drawingProgress, x=> drawingProgress = x, 1f, finalStatDrawTime * (1f / strength));
				drawingTweener.SetEase(Ease.InOutQuad);
				
				// Trajectory
				if(curProjectilePrefab == projectile2Prefab)
					myTrajectory.StartTrajectory(projectileDummy);
			}
		}
		else if(state == STATE_IDLE)
		{
			Player.Instance.NoMoreAmmoShot(1);
			state = STATE_DRAWING_NO_AMMO;
		}
	}
	
	public override void TriggerReleased()
	{
		base.TriggerReleased();
		
		// Shoots from HOLDING, or from DRAWING once progress passes 0.15. An earlier release
		// cancels instead.
		if((state == STATE_DRAWING && drawingProgress > 0.15f) || state == STATE_HOLDING)
		{
			// The second projectile type needs an aim target, and without one the draw is
			// cancelled.
			if(curProjectilePrefab == projectile2Prefab && myTrajectory.AimTarget == null)
			{
				CancelShot();
				return;
			}

			state = STATE_RELEASING;
			myAnimation.SetInteger("State",state);
			myAnimation.speed = dexterity;
			bodyAnimation.SetInteger("State",state);
			bodyAnimation.speed  = dexterity;  
			
			// Shoot reads the spread and speed Update computed from the current progress, before
			// the tween below starts lowering it.
			Shoot();
			StopAllCoroutines();
			StartCoroutine(StateTimer(statReleaseTime * (1f / dexterity)));
			
			myAudioSource.Stop();
			releaseSounds.PlaySound();
			
			if(drawingTweener != null)
				drawingTweener.Kill();
			
			drawingTweener = DOTween.To(()=>drawingProgress, x=> drawingProgress = x, 0f, statReleaseTime);
			drawingTweener.SetEase(Ease.InOutCubic);
			
			crosshairColor.a = 0f;
		}
		else if(state == STATE_DRAWING_NO_AMMO)
		{
			state = STATE_IDLE;
			Player.Instance.NoMoreAmmoShot(-1);
		}
		else if(state != STATE_CANCELING_MANUALLY && state != STATE_REACHING_FOR_NEW_PROJECTILE && state != STATE_PUTTING_NEW_PROJECTILE)
		{
			state = STATE_CANCELING;
			readyToUse = true;
			
			myAnimation.SetInteger("State",state);
			myAnimation.speed = dexterity;
			bodyAnimation.SetInteger("State",state);
			bodyAnimation.speed = dexterity;  
			
			StopAllCoroutines();
			
			myAudioSource.Stop();
			StartCoroutine(StateTimer(statCancelTime));
			
			if(myTrajectory.Visible)
				myTrajectory.Cancel();
			
			if(drawingTweener != null)
				drawingTweener.Kill();
				
			drawingTweener = DOTween.To(()=>drawingProgress, x=> drawingProgress = x, 0f, statCancelTime);
			drawingTweener.SetEase(Ease.InOutCubic);
		}
	}
	
	public void Shoot()
	{
		Vector3 projAngle = projectileDummy.rotation.eulerAngles;

		// A random yaw within half the current spread either side is applied around the local up
		// axis after the dummy's rotation. For example, a 5° spread gives ±2.5°.
		float projDisp = curDispersionAngle * 0.5f;
		
		Quaternion projQuat = Quaternion.Euler(projAngle) * Quaternion.Euler(0, Random.Range(-projDisp, projDisp), 0);
		// Spawns from the Projectiles pool 0.83 units in front of the dummy.
		Transform projTransform = PathologicalGames.PoolManager.Pools["Projectiles"].Spawn(curProjectilePrefab.transform,projectileDummy.position + projectileDummy.forward * 0.83f,projQuat);
		
		Projectile proj = projTransform.GetComponent<Projectile>();
		proj.Init(this,projTransform.forward * lerpedProjectileVelocity);
		
		projectileList.Add(proj);
		
		Player.Instance.SpendAmmo();
		
		// Trajectory
		if(myTrajectory.Visible)
			myTrajectory.Shoot();
	}
	
	public override void ChangeProjectile()
	{
		// Ignored while the bow is busy or when no second dummy is assigned.
		if(!readyToUse || dummyProjectile2 == null)
			return;
		
		base.ChangeProjectile ();
		
		state = STATE_REACHING_FOR_NEW_PROJECTILE;
		myAnimation.SetInteger("State",state);
		myAnimation.speed = 1f;
		bodyAnimation.SetInteger("State",state);
		bodyAnimation.speed  = 1f;
		
		StopAllCoroutines();
		// After 1 s, StateTimer switches the projectile and starts another 1 s timer before
		// returning to idle.
		StartCoroutine(StateTimer(1f));
	}
	
	public override void CancelShot()
	{
		// Only an active draw can be cancelled, and other states ignore the call.
		if(state == STATE_HOLDING || state == STATE_DRAWING || state == STATE_DRAWING_MANUALLY)
		{
			base.CancelShot();
			
			// Clearing the move flag and the target keeps Update from starting a new manual draw
			// right after the cancel.
			triggerMoved = false;
			targetDrawingProgress = 0f;
			
			state = STATE_CANCELING_MANUALLY;
			// The animators get the idle value at 0.15 speed, while the script state stays
			// CANCELING_MANUALLY until the timer fires.
			myAnimation.SetInteger("State",STATE_IDLE);
			myAnimation.speed = 0.15f;
			bodyAnimation.SetInteger("State",STATE_IDLE);
			bodyAnimation.speed  = 0.15f;  
			
			StopAllCoroutines();
			
			myAudioSource.Stop();
			StartCoroutine(StateTimer(statCancelManuallyTime));
			
			if(drawingTweener != null)
				drawingTweener.Kill();
				
			drawingTweener = DOTween.To(()=>drawingProgress, x=> drawingProgress = x, 0f, 0.5f);
			drawingTweener.SetEase(Ease.InOutCubic);
			
			// Trajectory
			if(myTrajectory.Visible)
				myTrajectory.Cancel();
		}
	}
	
	/// <summary>
	/// Waits, then acts on whatever the state is at that moment. Because callers stop coroutines
	/// first, an old timer cannot act on a newer state.
	/// </summary>
	private IEnumerator StateTimer(float time)
	{
		yield return new WaitForSeconds(time);
		
		switch(state)
		{
			case STATE_DRAWING:
				state = STATE_HOLDING;
				StartCoroutine(StateTimer(statHoldTime));
				break;
			
			// The state stays HOLDING. Progress eases down to statFatigueReleasePercent over
			// statFatigueReleaseTime and rests there until a release or cancel.
			case STATE_HOLDING:
				state = STATE_HOLDING;
				
				drawingTweener = DOTween.To(()=>drawingProgress, x=> drawingProgress = x, statFatigueReleasePercent, statFatigueReleaseTime);
				drawingTweener.SetEase(Ease.InOutCubic);
				
				break;
			
			case STATE_RELEASING:
				state = STATE_IDLE;
				readyToUse = true;
				break;
			
			case STATE_CANCELING:
				state = STATE_IDLE;
				readyToUse = true;
				break;
			
			case STATE_CANCELING_MANUALLY:
				state = STATE_IDLE;
				readyToUse = true;
				break;
			
			case STATE_REACHING_FOR_NEW_PROJECTILE:
				state = STATE_PUTTING_NEW_PROJECTILE;
				myAnimation.SetInteger("State",state);
				bodyAnimation.SetInteger("State",state);
				StartCoroutine(StateTimer(1f));
				
				// Toggles between the two projectile prefabs and shows the matching dummy.
				if(curProjectilePrefab == projectile1Prefab)
				{
					curProjectilePrefab = projectile2Prefab;
					dummyProjectile1.gameObject.SetActive(false);
					dummyProjectile2.gameObject.SetActive(true);
				}
				else
				{
					curProjectilePrefab = projectile1Prefab;
					dummyProjectile1.gameObject.SetActive(true);
					dummyProjectile2.gameObject.SetActive(false);
				}
				
				// Same derivation as StartRound, so both copies must change together.
				finalStatDamage = statDamage + curProjectilePrefab.statDamageModifier;
				finalStatProjectileVelocity = statProjectileVelocity + curProjectilePrefab.statProjectileVelocityModifier;
				finalStatMinDispersion = statMinDispersionAngle + curProjectilePrefab.statMinDispersionAngleModifier;
				finalStatMaxDispersion = statMaxDispersionAngle + curProjectilePrefab.statMaxDispersionAngleModifier;
				
				float minA = finalStatMinDispersion * 0.5f;
				float minB = 90 - minA;
				minDispersionSize = crosshairDistance * ((Mathf.Sin(Mathf.Deg2Rad * minA) / Mathf.Sin(Mathf.Deg2Rad * minB)) * 2);
				
				float maxA = finalStatMaxDispersion * 0.5f;
				float maxB = 90 - maxA;
				maxDispersionSize = crosshairDistance * ((Mathf.Sin(Mathf.Deg2Rad * maxA) / Mathf.Sin(Mathf.Deg2Rad * maxB)) * 2);
				
				break;
			
			case STATE_PUTTING_NEW_PROJECTILE:				
				state = STATE_IDLE;
				readyToUse = true;
				myAnimation.SetInteger("State",state);
				bodyAnimation.SetInteger("State",state);
				break;
		}
	}
#endregion
}
