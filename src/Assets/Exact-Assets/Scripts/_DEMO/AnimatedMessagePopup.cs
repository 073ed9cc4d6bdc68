/*
 * Runs a popup animation with LeanTween in this order: scale in, slide to the rest position, hold,
 * slide to the exit position, scale out. Each step starts the next from its tween's completion
 * callback, so PlayAnimation only starts the chain and returns at once. When the final scale-down
 * ends, onFinishAnim is raised if anything has subscribed to it.
 */
using UnityEngine;

public class AnimatedMessagePopup : MonoBehaviour
{
    [Header("Objects")]
    [SerializeField] GameObject scalingObject;
    [SerializeField] GameObject slidingObject;

    [Header("Transform Refs")]
    [SerializeField] Transform startSlidePos;
    [SerializeField] Transform staySlidePos;
    [SerializeField] Transform endSlidePos;

    [Header("Params")]
    [SerializeField] float scaleUpTime;
    [SerializeField] float slideInTime;
    [SerializeField] float stayTime;
    [SerializeField] float slideOutTime;
    [SerializeField] float scaleDownTime;

    [Header("Settings")]
    [SerializeField] bool playOnStart;
    public System.Action onFinishAnim;

    public void PlayAnimation()
    {
        AnimateScaleUp();
    }

    void AnimateScaleUp()
    {
        LeanTween.scale(scalingObject, Vector3.one, scaleUpTime).setOnComplete(AnimateSlideIn);
    }

    void AnimateSlideIn()
    {
        LeanTween.move(slidingObject, staySlidePos.position, slideInTime).setOnComplete(Stay);
    }

    void Stay()
    {
        // The hold uses a delayed call instead of a tween and moves nothing for stayTime seconds
        // before the slide-out starts.
        LeanTween.delayedCall(stayTime, AnimateSlideOut);
    }

    void AnimateSlideOut()
    {
        LeanTween.move(slidingObject, endSlidePos.position, slideInTime).setOnComplete(AnimateScaleDown);
    }

    void AnimateScaleDown()
    {
        LeanTween.scale(scalingObject, Vector3.zero, scaleUpTime).setOnComplete(OnFinishAll);
    }

    void OnFinishAll()
    {
        if(onFinishAnim != null)
        {
            onFinishAnim();
        }
    }
}
