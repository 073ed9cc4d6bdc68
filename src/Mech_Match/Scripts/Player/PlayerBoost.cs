/*
 * Tracks a boost meter that drains on quick boosts and sustained boosting and refills in
 * FixedUpdate. Every change goes through UpdateValue, which raises OnValueChanged and triggers
 * Overload at zero or below. An overload blocks boosting until Update has counted past
 * overloadDuration, and then Reset refills the meter to maxValue. The cancel variants also start a
 * regen delay, which RegenDelayUpdate counts down only while PlayerMovement is Neutral.
 */
using UnityEngine;

public class PlayerBoost : MonoBehaviour
{

	[Header("Base Values")]
	public float maxValue;

	public float drain;

	public float regenRate;

	[Header("QuickBoost")]
	public float quickBoostDrain;

	public float quickBoostDamagedCancelMultiplier;

	public float quickBoostAttackCancelMultiplier;

	[Header("Overload")]
	public ParticleSystem overloadFX;

	public float overloadDuration;

	public float cooldownDuration;

	[HideInInspector]
	public bool canRegenOverload = true;

	[Header("Boost Regen Delay")]
	public float regenDelayLeft;

	public float regenDelayMax;

	public System.Action<float> OnValueChanged;

	public System.Action OnValueZero;

	float currentValue;

	float overloadTimer;

	bool overloaded;

	public bool canRegen;

	PlayerMovement playerMovement;
	PlayerPhysics playerPhysics;
	BoosterParticle playerParticle;



	public float Current
	{
		get {return currentValue;}
		private set {currentValue = value;}
	}

	public float CurrentPercent
	{
		// For example, 30 of 120 gives 0.25, which CurrentPercentString formats as "25%".
		get {return Mathf.Clamp01(currentValue / maxValue);}
	}

	public string CurrentPercentString
	{
		get {return string.Format("{0:0%}", CurrentPercent);}
	}

	public bool Depleted
	{
		get {return Current <= 0;}
	}

	public float OverloadTimer
	{
		get {return overloadTimer;}
		private set {overloadTimer = value;}
	}

	public float OverloadPercent
	{
		get {return Mathf.Clamp01(overloadTimer / overloadDuration);}
	}

	public bool Overloaded
	{
		get {return overloaded;}
		private set {overloaded = value;}
	}

	public bool CanBoost
	{
		// Also false at exactly zero, which keeps FixedUpdate from regenerating an empty meter.
		get {return (!Overloaded && currentValue > 0);}
	}

	void Start()
	{
		// Reset uses none of the cached components, so it is safe to call before they are fetched.
		Reset();
		overloadTimer = 0;
		playerPhysics = Utility.GetComponent<PlayerPhysics>(gameObject);
		playerMovement = Utility.GetComponent<PlayerMovement>(gameObject);
		playerParticle = Utility.GetComponent<BoosterParticle>(gameObject);
	}

	public void Reset()
	{
		regenDelayLeft = 0;
		Overloaded = false;
		canRegen = true;
		UpdateValue(maxValue);
	}

	public float CalculateResult(float drain)
	{
		// The result is not clamped: 5 - 8 gives -3, which UpdateValue treats as depleted.
		return Current - drain;
	}

	public void UpdateValue(float value)
	{
		Current = value;

		if (OnValueChanged != null)
			OnValueChanged(Current);

		// Runs on every depleted update, restarting the overload timer each time.
		if (Depleted)
			Overload();
	}

	public void ApplyDrain(float drain)
	{
		UpdateValue(CalculateResult(drain));
	}

	public void QuickBoost()
	{
		if (!CanBoost)
			return;

		ApplyDrain(quickBoostDrain);
	}

	public void QuickBoostDamagedCancel()
	{
		if (!CanBoost)
			return;

		ApplyDrain(quickBoostDrain * quickBoostDamagedCancelMultiplier);

		StartCooldown();
	}

	public void QuickBoostAttackCancel()
	{
		if (!CanBoost)
			return;

		ApplyDrain(quickBoostDrain * quickBoostAttackCancelMultiplier);

		StartCooldown();
	}

	public void LoopBoost()
	{
		if (!CanBoost)
			return;

		// drain is a per-second rate, scaled here by frame time.
		ApplyDrain(drain * Time.deltaTime);
	}

	public void StartCooldown()
	{
		regenDelayLeft = regenDelayMax;
		canRegen = false;

		if (OnValueChanged != null)
			OnValueChanged(Current);
	}

	public void ApplyBonus(float multiplier)
	{
		// A non-negative multiplier scales only maxValue, so 100 × 1.5 gives 150 while Current is
		// unchanged. A negative one zeroes both drains and leaves the maximum as it is.
		if (multiplier >= 0)
		{
			maxValue = maxValue * multiplier;
		}else{
			drain = 0;
			quickBoostDrain = 0;
		}
	}

	public void ApplyBonus(float absoluteBonus, float relativeBonus)
	{
		// For example, max 100 with relative 0.15 and absolute 2.5 gives 117.5, floored to 117.
		// Current is set directly, without raising OnValueChanged.
		float i = maxValue;
		i = maxValue * (1 + relativeBonus);
		i += absoluteBonus;
		i = Mathf.Floor(i);
		maxValue = i;
		Current = maxValue;
	}

	void Overload()
	{
		Overloaded = true;
		OverloadTimer = 0;
		overloadFX.Play();

		if (OnValueZero != null)
			OnValueZero();
	}

	void Update()
	{
		if (!Overloaded)
			return;

		// The timer advances only while canRegenOverload is true, so clearing that flag holds the
		// overload indefinitely.
		if (OverloadTimer <= overloadDuration){
			if(canRegenOverload){
				OverloadTimer += Time.deltaTime;
			}
		}
		else
		{
			Overloaded = false;
			Reset();
		}

		// Raised every frame while overloaded, though Current stays the same until the refill.
		if (OnValueChanged != null)
			OnValueChanged(Current);
	}

	void RegenDelayUpdate()
	{
		if (!canRegen)
		{
			// The countdown pauses whenever movement is not Neutral.
			// PlayerAnimation.EnableAnimation is one place that sets Neutral.
			if (playerMovement.movementState != PlayerMovement.MovementState.Neutral)
				return;
			
			regenDelayLeft -= Time.deltaTime;

			if (regenDelayLeft <= 0)
				canRegen = true;
		}
	}

	void FixedUpdate()
	{
		RegenDelayUpdate();

		if (!CanBoost)
			return;

		if (!canRegen)
			return;
		
		if (playerPhysics.boosting)
			return;

		// Inside FixedUpdate, Time.deltaTime is the fixed step: regenRate 20 with a 0.02 s step
		// adds 0.4 per step, clamped to maxValue.
		float f = Current + Time.deltaTime * regenRate;
		f = Mathf.Clamp(f, 0, maxValue);

		UpdateValue(f);
	}
}
