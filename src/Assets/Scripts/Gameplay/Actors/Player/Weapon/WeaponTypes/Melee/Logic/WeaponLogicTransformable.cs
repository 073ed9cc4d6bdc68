/*
 * A weapon made of several mode weapons, one active at a time, that forwards the player's attack
 * inputs, hit callbacks, target and hand slot to the active mode. The special attack plays the
 * transform animation for the current mode. The mode actually changes when that animation fires an
 * OnTransform event. ActivateMode then swaps objects, rebinds controls, plays effects and raises
 * onTransform. Modes with a boost drain can force a change when they are drained.
 */
using UnityEngine;

[RequireComponent(typeof(WeaponBase))]
[RequireComponent(typeof(WeaponColor))]
[RequireComponent(typeof(WeaponControlTransformable))]
public class WeaponLogicTransformable : WeaponLogic
{
    public const string OnTransformEvent = "OnTransformEvent";
    public const string OnTransformBaseEvent = "OnTransformBase";
    public const string OnTransformAltEvent = "OnTransformAlt";

    [Header("Transformable Settings")]
    public WeaponBase baseMode;
    public WeaponBase[] modes;
    public string[] animTransform;
    public ParticleSystem[] transformParticles;

    [Header("Transformable Audio")]
    public AudioSource audioSource;
    public AudioClip transformSFX;
    /// <summary>
    /// Raised after every mode activation; Initialize adds the player's weapon pool sort to it.
    /// </summary>
    public System.Action onTransform;

    [HideInInspector]
    public WeaponBase activeMode;
    /// <summary>
    /// Index of the active mode in modes; ActivateMode reads it, so it must be set before that
    /// call.
    /// </summary>
    protected int activeIndex;
    int nextIndex;

    bool isTransforming;
    bool hasChangedWeapon;
    /// <summary>
    /// When set, the next PlayFX skips the transform sound; PlayFX clears the flag.
    /// </summary>
    bool silenceNextTransform;

    WeaponUITransformable weaponUI;



    public override bool isRanged
    {
        get
        {
            return activeMode.Get<WeaponLogic>().isRanged;
        }
    }

    public override WeaponHandSlot handSlot
    {
        get
        {
            return activeMode.Get<WeaponLogic>().handSlot;
        }

        // Writes the same slot to every mode, so the hand slot survives a later switch.
        set
        {
            foreach (var mode in modes)
            {
                mode.Get<WeaponLogic>().handSlot = value;
            }
        }
    }

    /// <summary>
    /// Compares with modes[0] rather than activeIndex, so mode 0 counts as the untransformed form.
    /// </summary>
    public bool isTransformed
    {
        get
        {
            return activeMode != modes[0];
        }
    }

    public override void Initialize(WeaponBase baseWeapon)
    {
        base.Initialize(baseWeapon);

        // Every mode is set up with the player root, hidden and given its own control bindings,
        // and its boost drain reports to this weapon; mode 0 is shown afterwards.
        for (int i = 0; i < modes.Length; i++)
        {              
            modes[i].Initialize(baseWeapon.playerRoot);
            modes[i].gameObject.SetActive(false);

            WeaponLogic logic = modes[i].Get<WeaponLogic>();

            if (logic != null)
            {
                logic.BindControls();
            }

            var boostDrain = modes[i].Get<WeaponBoostDrain>();
            if(boostDrain!=null)
            {
                boostDrain.OnBoostDrained += OnBoostDrained;
            }
        }

        activeIndex = 0;
        activeMode = modes[activeIndex];
        activeMode.gameObject.SetActive(true);
        // The player's weapon pools are sorted after every transform.
        onTransform += playerWeapon.SortWeaponPools;
        weaponUI = gameObject.GetComponent<WeaponUITransformable>();
        if(weaponUI != null)
        {
            weaponUI.OnTransform();
        }
    }

    public override void BindControls()
    {
        // Clearing first matters because ActivateMode calls this on every switch; without it the
        // handlers would stack and fire once per past switch.
        Get<WeaponControl>().RemoveListeners();
        Get<WeaponControl>().onSpecialAttack += TriggerTransform;
        // Each handler looks up activeMode when the input arrives, so it reaches whichever mode is
        // active at that moment.
        Get<WeaponControl>().onNeutralAttack += delegate { DoAttack(activeMode.Get<WeaponControl>().onNeutralAttack); };
        Get<WeaponControl>().onForwardAttack += delegate { DoAttack(activeMode.Get<WeaponControl>().onForwardAttack); };
        Get<WeaponControl>().onBackAttack += delegate { DoAttack(activeMode.Get<WeaponControl>().onBackAttack); };
        if (shouldMirrorAnimations)
        {
            // Mirrored: a left input goes to the mode's right attack and a right input to its left
            // attack.
            Get<WeaponControl>().onLeftAttack += delegate { DoAttack(activeMode.Get<WeaponControl>().onRightAttack); };
            Get<WeaponControl>().onRightAttack += delegate { DoAttack(activeMode.Get<WeaponControl>().onLeftAttack); };
        }
        else
        {
            Get<WeaponControl>().onLeftAttack += delegate { DoAttack(activeMode.Get<WeaponControl>().onLeftAttack); };
            Get<WeaponControl>().onRightAttack += delegate { DoAttack(activeMode.Get<WeaponControl>().onRightAttack); };
        }
        Get<WeaponControl>().onHoldAttack += delegate { DoAttack(activeMode.Get<WeaponControl>().onHoldAttack); };
        Get<WeaponControl>().onReleaseAttack += delegate { DoAttack(activeMode.Get<WeaponControl>().onReleaseAttack); };
    }

    public virtual void SwitchModes()
    {
        // Cycles forward with wrap; e.g. with 3 modes, index 2 becomes 3 and wraps to 0.
        activeIndex++;
        if (activeIndex >= modes.Length)
        {
            activeIndex = 0;
        }
        if (activeIndex < 0)
        {
            activeIndex = modes.LastIndex();
        }
        ActivateMode(activeIndex);
        if (GlobalTutorialHandler.Instance != null)
        {
            GlobalTutorialHandler.Instance.OnMeleeSpecial();
        }
    }

    public virtual void ForceBaseMode()
    {
        // Already at base: no activation, effects or sound.
        if (activeIndex == 0)
            return;

        activeIndex = 0;
        ActivateMode(0);
    }

    /// <summary>
    /// A single step forward in the cycle, which is the alt mode when there are two modes.
    /// </summary>
    public virtual void ForceAltMode()
    {
        SwitchModes();
    }

    /// <summary>
    /// Only starts the animation; nothing changes until the animation event arrives.
    /// </summary>
    protected virtual void TriggerTransform()
    {
        if(!CanTransform())
        {
            return;
        }
        ForceTriggerTransform();
    }

    protected void ForceTriggerTransform()
    {
        if (!playerAnimation.canBlendAnimations)
            return;

        ToggleMirroring();
        // The animation is chosen by the current mode, so animTransform needs an entry for each
        // mode.
        playerAnimation.PlayAnimation(animTransform[activeIndex]);
    }

    protected void ActivateMode(int newIndex)
    {
        // The outgoing mode drops its target before being hidden; the new mode receives this
        // weapon's lockTarget.
        activeMode.Get<WeaponLogic>().SetTarget(null);

        // All modes are hidden first, then the one at activeIndex is shown.
        foreach (var mode in modes)
        {
            mode.gameObject.SetActive(false);
        }
        
        activeMode = modes[activeIndex];
        activeMode.gameObject.SetActive(true);

        activeMode.Get<WeaponLogic>().SetTarget(lockTarget);

        if(weaponUI != null)
        {
            weaponUI.OnTransform();
        }

        BindControls();
        PlayFX();
        if (onTransform != null)
        {
            onTransform();
        }
    }

    void PlayFX()
    {
        // Particles are optional per index: a missing slot or a null entry plays nothing.
        if (transformParticles.IsValidIndex(activeIndex))
        {
            ParticleSystem newParticle = transformParticles[activeIndex];
            if (newParticle != null)
            {
                newParticle.Play();
            }           
        }
        if (!silenceNextTransform)
        {
            audioSource.PlayOneShot(transformSFX);
        }
        silenceNextTransform = false;
    }

    void DoAttack(System.Action action)
    {
        // Copies the input's movement direction before invoking, so the active mode's attack sees
        // it; with no subscriber nothing happens.
        activeMode.Get<WeaponControl>().movementDirection = Get<WeaponControl>().movementDirection;

        if (action != null)
        {
            action();
        }
    }

    protected bool CanTransform()
    {
        // Each mode with a boost drain overwrites the result, so the last such mode's CanEnable
        // decides; with none, transforming is allowed.
        bool allowTransform = true;
        foreach (var mode in modes)
        {
            if(mode.Get<WeaponBoostDrain>()!=null)
            {
                allowTransform = mode.Get<WeaponBoostDrain>().CanEnable();
            }
        }
        return allowTransform;
    }

    public override void OnBlockedHit(bool powerAttack)
    {
        activeMode.Get<WeaponLogic>().OnBlockedHit(powerAttack);
    }

    public override void OnSuccessfulHit()
    {
        activeMode.Get<WeaponLogic>().OnSuccessfulHit();
    }

    public override void OnHit()
    {
        activeMode.Get<WeaponLogic>().OnHit();
    }

    public override void SetTarget(Transform target)
    {
        base.SetTarget(target);
        activeMode.Get<WeaponLogic>().SetTarget(target);
    }

    /// <summary>
    /// Acts only while transformed. With a blendable animation the transform animation plays and
    /// its event switches modes; otherwise the switch happens at once without animation.
    /// </summary>
    void OnBoostDrained()
    {
        if (isTransformed)
        {
            if (playerAnimation.canBlendAnimations)
            {
                ForceTriggerTransform();
            }
            else
            {
                SwitchModes();
            }
        }
    }

    public override void OnAnimationEvent(string eventName)
    {
        base.OnAnimationEvent(eventName);
        // The three events map to a cycle step, a return to base and a step to alt.
        if (eventName == OnTransformEvent)
        {
            SwitchModes();
        }
        else if (eventName == OnTransformBaseEvent)
        {
            ForceBaseMode();
        }
        else if (eventName == OnTransformAltEvent)
        {
            ForceAltMode();
        }
    }

    public override void Refresh()
    {
        // Silences the sound only for this return. When the weapon is already at base,
        // ForceBaseMode returns early and PlayFX never clears the flag, so it is reset here either
        // way.
        silenceNextTransform = true;
        ForceBaseMode();
        silenceNextTransform = false;
    }
}
