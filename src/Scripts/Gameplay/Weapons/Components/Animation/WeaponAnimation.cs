/*
 * Plays clips by name on a legacy Animation component, an Animator, or both, and relays named
 * animation events to onAnimationEvent subscribers. For legacy clips it times the playback itself
 * in Update and raises a one-shot onAnimationFinish when the clip's length has elapsed. The
 * component disables itself when neither animation component can be found.
 */
using UnityEngine;
using System;

public class WeaponAnimation : WeaponComponent {

    // Events
    public Action onAnimationFinish;
    /// <summary>
    /// Receives every event name passed to OnAnimationEvent; other weapon components subscribe to
    /// it in their own Initialize.
    /// </summary>
    public Action<string> onAnimationEvent;

    public new Animation animation;
    public Animator animator;

    float animationTime;     // current animation's clip length
    float animationTimer;    // a timer to countdown to an end of the animation

    public override void Initialize(WeaponBase baseWeapon) {
        base.Initialize(baseWeapon);

        if (animation == null) {
            // References left empty in the inspector are filled from the same GameObject.
            animation = GetComponent<Animation>();
        }
        if (animator == null) {
            animator = GetComponent<Animator>();
        }
        if (animator == null && animation == null) {
            // Disabling stops the Update timing, but PlayAnimation and OnAnimationEvent can still
            // be called.
            enabled = false;
        }
    }

    public void PlayAnimation(string animationName) {
        if (animation != null) {
            // An unknown name clears the clip, so Update stops timing and no finish callback fires
            // for that request.
            if (animation.GetClip(animationName) != null) {
                animation.clip = animation.GetClip(animationName);
                animation.Play(animationName);
                animationTimer  = 0;
                // Timing restarts from zero for the new clip's length.
                animationTime   = GetClipLength(animationName);
            } else {
                animation.clip = null;
            }
        }
        if (animator != null) {
            // The Animator is also played when present, so both systems can run the same name at
            // once.
            animator.Play(animationName);
        }
    }
    public void StopAnimations() {
        if (animation != null) {
            animation.Stop();
        }
        if (animator != null) {
            animator.Stop();
        }
    }
    /// <summary>
    /// Virtual so that subclasses can pass events on further after notifying subscribers.
    /// </summary>
    public virtual void OnAnimationEvent(string eventName) {
        if (onAnimationEvent != null) {
            onAnimationEvent(eventName);
        }
    }


    // Helper method, retrieves a clip's length given a name
    public float GetClipLength(string clipName) {
        // Reads the legacy Animation component only and returns 0 when no clip has the given name.
        AnimationClip clip = animation.GetClip(clipName);
        if (clip != null) {
            return clip.length;
        } else {
            return 0;
        }
    }

    void Update() {
        if (animation != null && animation.clip != null) {
            animationTimer += Time.deltaTime;
            // The finish fires on the first frame on which the accumulated time reaches the clip
            // length; a zero-length clip finishes on the next Update.
            if (animationTimer >= animationTime) {
                OnAnimationFinish();
            }
        }
    }

    void OnAnimationFinish() {
        // Clearing the clip stops Update from timing again until the next PlayAnimation.
        animation.clip = null;
        animationTimer = 0;
        animationTime = 0;

        if (onAnimationFinish != null) {
            onAnimationFinish();
            // Subscribers are dropped after one call, so each play needs a fresh subscription. A
            // handler added from inside the callback is also wiped by this line.
            onAnimationFinish = null;
        }
    }
}
