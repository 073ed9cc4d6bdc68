/*
 * A melee weapon with four spin levels that raise hit caps, damage, animation speed, rotation and
 * particle intensity. The special attack plays a spin animation, and that animation's OnSpinUp
 * event raises the level. Each level change refills spinIntensity, which decays every frame and
 * drops one level when it runs out. Hits counted through the weapon collider cap collider use
 * until an animation event resets the count. Every per-level array is indexed by the SpinLevel
 * value, so each needs four entries.
 */
using UnityEngine;

public class WeaponLogicTieredSpinner : WeaponLogicMelee {

    public const string OnSpinUp = "OnSpinUp";
    public const string OnSpinDown = "OnSpinDown";
    public const string OnResetCurrentHits = "OnResetCurrentHits";

    [Header("Spin Data")]
    public SpinLevel spinLevel;
    public int[] maxHitMultipliers;
    public int[] baseMaxHits;
    public float[] spinSpeedMultipliers;
    public float[] spinDamageMultipliers;
    public string[] spinAnimationNames;
    /// <summary>
    /// Hits landed since the last reset; checked against GetMaxHits before the colliders are
    /// enabled.
    /// </summary>
    public int currentHits = 0;

    [Header ("Spin Intensity")]
    public float spinIntensity;
    public float spinIntensityMax;

    [Header ("Spinner FX")]
    public ParticleSystem spinUpFX;
    public ParticleSystem spinDownFX;
    public ParticleSystem spinIntensityFX1;
    public ParticleSystem spinIntensityFX2;
    public ParticleSystem maxIntensityFX;
    /// <summary>
    /// Cached module structs; Unity module structs write through to their particle system, so
    /// setting rateOverTime on them changes the live emission.
    /// </summary>
    public ParticleSystem.MainModule spinIntensityFX1Main;
    public ParticleSystem.MainModule spinIntensityFX2Main;
    public ParticleSystem.MainModule maxIntensityFXMain;
    public ParticleSystem.EmissionModule spinIntensityFX1Emission;
    public ParticleSystem.EmissionModule spinIntensityFX2Emission;
    public ParticleSystem.EmissionModule maxIntensityFXEmission;
    public int[] intensityFXEmissionCount;
    
    [Header ("Spinning Object")]
    public Autorotate rotatingObject;
    public float[] rotationSpeeds;

    [Header ("Collision Objects")]
    public WeaponCollider weaponCollider;

    [Header ("UI")]
    WeaponUIGauge uiGauge;
    WeaponUIText uiText;

    [Header("Audio")]
    public AudioClip sfxSpinUp, sfxSpinDown;
    public WeaponUI weaponUI;
    public float decayRateMultiplier =1f;

    /// <summary>
    /// The cap is the level's multiplier times its base; e.g. Level2 with multiplier 2 and base 3
    /// allows 6 hits. Any value outside the four named levels returns 1.
    /// </summary>
    public int GetMaxHits()
    {
        Debug.Log("Spin Level : " + spinLevel.ToString() + " Max Hits: " + maxHitMultipliers[(int)spinLevel]);
        switch (spinLevel)
        {
            case SpinLevel.NoSpin:
                return maxHitMultipliers[0] * baseMaxHits[0];

            case SpinLevel.Level1:
                return maxHitMultipliers[1] * baseMaxHits[1];

            case SpinLevel.Level2:
                return maxHitMultipliers[2] * baseMaxHits[2];

            case SpinLevel.Level3:
                return maxHitMultipliers[3] * baseMaxHits[3];

            default:
                return 1;
        }
    }

    public float GetDamageMultiplier()
    {
        switch (spinLevel)
        {
            case SpinLevel.NoSpin:
                return spinDamageMultipliers[0];

            case SpinLevel.Level1:
                return spinDamageMultipliers[1];

            case SpinLevel.Level2:
                return spinDamageMultipliers[2];

            case SpinLevel.Level3:
                return spinDamageMultipliers[3];

            default:
                return 1;
        }
    }

    /// <summary>
    /// Inclusive: an intensity exactly equal to neededSpin passes.
    /// </summary>
    public bool CanActivateCollider(float neededSpin)
    {
        if (spinIntensity >= neededSpin)
        {
            return true;
        }          
        return false;
    }

    /// <summary>
    /// Drops straight to NoSpin without spin-down effects or sound; the UI is not redrawn here.
    /// </summary>
    public override void Refresh()
    {
        ForceSpinLevelTo(0);
        spinIntensity = 0;
    }
    public override void Initialize(WeaponBase baseWeapon)
    {
        base.Initialize(baseWeapon);
        
        BindSpecialControls();

        // The modules must be cached before AdjustSpinIntensityFX writes emission rates through
        // them.
        spinIntensityFX1Main = spinIntensityFX1.main;
        spinIntensityFX2Main = spinIntensityFX2.main;
        maxIntensityFXMain = maxIntensityFX.main;
        spinIntensityFX1Emission = spinIntensityFX1.emission;
        spinIntensityFX2Emission = spinIntensityFX2.emission;
        maxIntensityFXEmission = maxIntensityFX.emission;

        spinIntensityFX1.Play();
        spinIntensityFX2.Play();
        maxIntensityFX.Play();
        
        AdjustSpinIntensityFX();

        // Every damaging connect counts toward currentHits.
        weaponCollider.onAttackConnectWithDamage += OnAttackConnectWithDamage;
        uiGauge = weaponUI.GetElement<WeaponUIGauge>();
        uiText = weaponUI.GetElement<WeaponUIText>();
        UpdateUI();
    }

    void BindHitResets()
    {
        GetComponent<WeaponControl>().onBackAttack += ResetCurrentHits;
        GetComponent<WeaponControl>().onForwardAttack += ResetCurrentHits;
        GetComponent<WeaponControl>().onNeutralAttack += ResetCurrentHits;
        GetComponent<WeaponControl>().onRightAttack += ResetCurrentHits;
        GetComponent<WeaponControl>().onLeftAttack += ResetCurrentHits;
    }

    public void BindSpecialControls()
    {
        Get<WeaponControl>().onSpecialAttack += Trigger;
    }

    public void Trigger()
    {
        Spin();
    }

    /// <summary>
    /// Blocked while the current animation cannot blend and at Level3. The level rises only later,
    /// when the animation fires OnSpinUp.
    /// </summary>
    void Spin()
    {
        if(!playerAnimation.canBlendAnimations)
        {
            return;
        }
        if(spinLevel == SpinLevel.Level3)
        {
            return;
        }
        PlaySpinAnimation();
    }

    void AdjustSpinIntensityFX()
    {
        // Both intensity systems take the level's emission count. The max-intensity system runs at
        // rate 10 on Level3 and rate 2 on Level2, and is stopped below that.
        int newEmissionCount = intensityFXEmissionCount[(int)spinLevel];

        spinIntensityFX1Emission.rateOverTime = newEmissionCount;
        spinIntensityFX2Emission.rateOverTime = newEmissionCount;

        if (spinLevel == SpinLevel.Level3)
        {
            maxIntensityFXEmission.rateOverTime = 10;               
            maxIntensityFX.Play();
        }else if (spinLevel == SpinLevel.Level2)
        {
            maxIntensityFXEmission.rateOverTime = 2;
            maxIntensityFX.Play();
        }else
        {
            maxIntensityFX.Stop();
        }
    }

    void AdjustRotationSpeed()
    {
        rotatingObject.SetRotateVec(new Vector3(rotationSpeeds[(int)spinLevel], 0, 0));
    }

    void AdjustAnimationSpeed()
    {
        playerAnimation.animator.SetFloat("animSpeed", spinSpeedMultipliers[(int)spinLevel]);
    }

    void ResetAnimationSpeed()
    {
        playerAnimation.animator.SetFloat("animSpeed", 1f);
    }

    /// <summary>
    /// Refills intensity so the new level lasts a full decay span. The UI is left to the next decay
    /// tick to redraw.
    /// </summary>
    public void IncreaseSpinLevel()
    {
        spinLevel++;
        spinIntensity = spinIntensityMax;
        spinUpFX.Play();
        audioSource.PlayOneShot(sfxSpinUp);
        AdjustRotationSpeed();
        AdjustSpinIntensityFX();
    }

    /// <summary>
    /// Has no effect at NoSpin. After a drop, intensity is refilled, so with spinIntensityMax 5 and
    /// decayRateMultiplier 1 each level lasts 5 s and Level3 falls to NoSpin after 15 s.
    /// </summary>
    public void DecreaseSpinLevel()
    {
        if((int)spinLevel <= 0)
        {
            return;
        }
        spinLevel--;
        spinIntensity = spinIntensityMax;
        spinDownFX.Play();
        AdjustRotationSpeed();
        AdjustSpinIntensityFX();
    }

    void ForceSpinLevelTo(int level)
    {
        spinLevel = (SpinLevel)level;
        AdjustRotationSpeed();
        AdjustSpinIntensityFX();
    }

    /// <summary>
    /// The animation index equals the level number, and mirroring is toggled before every spin.
    /// </summary>
    void PlaySpinAnimation()
    {
        int animIndex = 0;
        switch (spinLevel)
        {
            case SpinLevel.NoSpin:
                animIndex = 0;
                break;
            case SpinLevel.Level1:
                animIndex = 1;
                break;

            case SpinLevel.Level2:
                animIndex = 2;
                break;

            case SpinLevel.Level3:
                animIndex = 3;
                break;
        }
        ToggleMirroring();
        playerAnimation.PlayAnimation(spinAnimationNames[animIndex]);
    }

    /// <summary>
    /// There is no decay at NoSpin. At any other level, intensity falls by deltaTime ×
    /// decayRateMultiplier each frame and the UI is redrawn.
    /// </summary>
    void SpinDecay()
    {
        if ((int)spinLevel != 0)
        {
            spinIntensity -= Time.deltaTime * decayRateMultiplier;
            if(spinIntensity <= 0)
            {
                DecreaseSpinLevel();
            }
            
            UpdateUI();
        }
    }

    void Update()
    {
        // Once a combo has started, the reset timer accumulates and returns the combo to its first
        // attack after attackResetTime.
        if(attackIndex > 0)
        {
            resetTimer += Time.deltaTime;
            if(resetTimer >= attackResetTime)
            {
                attackIndex = 0;
            }
        }
        SpinDecay();
    }

    void UpdateUI()
    {
        // The fill is the remaining fraction, e.g. 2.5 of 5 gives 0.5; the text shows the level
        // number 0 to 3.
        uiGauge.imageFill.fillAmount = spinIntensity / spinIntensityMax;
        uiText.SetText(((int)spinLevel).ToString());
    }

    void OnAttackConnectWithDamage(WeaponDamage.Damage damage)
    {
        currentHits++;
    }

    void ResetCurrentHits()
    {
        currentHits = 0;
    }

    public override void OnAnimationEvent(string eventName)
    {
        base.OnAnimationEvent(eventName);
        if (eventName == OnSpinUp)
        {
            IncreaseSpinLevel();
        }

        if (eventName == OnSpinDown)
        {
            DecreaseSpinLevel();
        }

        if (eventName == OnResetCurrentHits)
        {
            ResetCurrentHits();
        }
    }


    /// <summary>
    /// Once the hit cap is reached, the colliders stay off and animation speed is not raised until
    /// currentHits is reset.
    /// </summary>
    public override void EnableColliders()
    {
        if(currentHits >= GetMaxHits())
        {
            return;
        }
        base.EnableColliders();
        AdjustAnimationSpeed();
    }

    /// <summary>
    /// Animation speed returns to 1 whenever the colliders turn off.
    /// </summary>
    public override void DisableColliders()
    {
        base.DisableColliders();
        ResetAnimationSpeed();
    }

    /// <summary>
    /// The explicit values matter because the level is cast to int to index every per-level array.
    /// </summary>
    public enum SpinLevel
    {
        NoSpin = 0,
        Level1 = 1,
        Level2 = 2,
        Level3 = 3
    }
}
