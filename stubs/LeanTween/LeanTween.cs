// Stand-in for LeanTween (LeanTween): tweens of values, positions, scales and colours, ticked once per frame by the engine.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LTDescr
{
    public float time;
    public float delay;

    internal GameObject target;
    internal bool hasTarget, paused, ignoreTimeScale, removed, started;
    internal float passed;
    internal Vector4 from, to;
    internal Func<Vector4> getFrom;
    internal Action<Vector4> apply;
    internal Action onComplete;
    private Action<float> onUpdate;
    private Action<Vector2> onUpdateVector2;

    public LTDescr setOnComplete(Action onComplete)
    {
        this.onComplete = onComplete;
        return this;
    }

    public LTDescr setOnUpdate(Action<float> onUpdate)
    {
        this.onUpdate = onUpdate;
        return this;
    }

    public LTDescr setOnUpdateVector2(Action<Vector2> onUpdate)
    {
        onUpdateVector2 = onUpdate;
        return this;
    }

    public LTDescr setDelay(float delay)
    {
        this.delay = delay;
        return this;
    }

    public LTDescr setIgnoreTimeScale(bool useUnScaledTime)
    {
        ignoreTimeScale = useUnScaledTime;
        return this;
    }

    public LTDescr pause()
    {
        paused = true;
        return this;
    }

    public LTDescr resume()
    {
        paused = false;
        return this;
    }

    internal bool Update(float dt)
    {
        if (hasTarget && target == null) return true;
        if (delay > 1e-4f)
        {
            delay -= dt;
            return false;
        }
        if (!started)
        {
            started = true;
            if (getFrom != null) from = getFrom();
        }
        passed += dt;
        bool done = passed >= time - 1e-4f;
        // Values always change linearly here; LeanTween itself can shape them with an easing curve
        // set through setEase, which this stub lacks.
        Vector4 value = Vector4.Lerp(from, to, done ? 1f : passed / time);
        apply?.Invoke(value);
        onUpdate?.Invoke(value.x);
        onUpdateVector2?.Invoke(value);
        return done;
    }
}

public static class LeanTween
{
    private static readonly List<LTDescr> tweens = new List<LTDescr>();

    static LeanTween()
    {
        EngineHost.OnReset += Reset;
        Reset();
    }

    private static void Reset()
    {
        tweens.Clear();
        EngineHost.OnFrame -= Tick;
        EngineHost.OnFrame += Tick;
    }

    private static void Tick()
    {
        foreach (LTDescr t in tweens.ToArray())
        {
            if (t.removed || t.paused) continue;
            bool done;
            try
            {
                done = t.Update(t.ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                done = true;
            }
            if (!done || t.removed) continue;
            Remove(t);
            if (t.target == null && t.hasTarget) continue;
            try
            {
                t.onComplete?.Invoke();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }
    }

    private static void Remove(LTDescr t)
    {
        t.removed = true;
        tweens.Remove(t);
    }

    private static LTDescr Add(GameObject target, float time, Vector4 to, Func<Vector4> getFrom, Action<Vector4> apply)
    {
        LTDescr t = new LTDescr { target = target, hasTarget = target != null, time = time, to = to, getFrom = getFrom, apply = apply };
        tweens.Add(t);
        return t;
    }

    public static LTDescr delayedCall(float delayTime, Action callback)
    {
        return Add(null, delayTime, Vector4.zero, null, null).setOnComplete(callback);
    }

    public static LTDescr delayedCall(GameObject gameObject, float delayTime, Action callback)
    {
        return Add(gameObject, delayTime, Vector4.zero, null, null).setOnComplete(callback);
    }

    public static LTDescr alpha(RectTransform rectTrans, float to, float time)
    {
        Graphic g = rectTrans.GetComponent<Graphic>();
        return Add(rectTrans.gameObject, time, new Vector4(to, 0f, 0f), () => new Vector4(g != null ? g.color.a : 1f, 0f, 0f),
            v => { if (g != null) g.color = new Color(g.color.r, g.color.g, g.color.b, v.x); });
    }

    public static LTDescr alphaCanvas(CanvasGroup canvasGroup, float to, float time)
    {
        return Add(canvasGroup.gameObject, time, new Vector4(to, 0f, 0f), () => new Vector4(canvasGroup.alpha, 0f, 0f), v => canvasGroup.alpha = v.x);
    }

    public static LTDescr color(RectTransform rectTrans, Color to, float time)
    {
        Graphic g = rectTrans.GetComponent<Graphic>();
        return Add(rectTrans.gameObject, time, (Vector4)to, () => g != null ? (Vector4)g.color : Vector4.one, v => { if (g != null) g.color = v; });
    }

    public static LTDescr move(RectTransform rectTrans, Vector3 to, float time)
    {
        return Add(rectTrans.gameObject, time, to, () => rectTrans.anchoredPosition3D, v => rectTrans.anchoredPosition3D = v);
    }

    public static LTDescr move(GameObject gameObject, Vector3 to, float time)
    {
        Transform tr = gameObject.transform;
        return Add(gameObject, time, to, () => tr.position, v => tr.position = v);
    }

    public static LTDescr scale(GameObject gameObject, Vector3 to, float time)
    {
        Transform tr = gameObject.transform;
        return Add(gameObject, time, to, () => tr.localScale, v => tr.localScale = v);
    }

    public static LTDescr scale(RectTransform rectTrans, Vector3 to, float time)
    {
        return scale(rectTrans.gameObject, to, time);
    }

    public static LTDescr value(GameObject gameObject, float from, float to, float time)
    {
        return Add(gameObject, time, new Vector4(to, 0f, 0f), () => new Vector4(from, 0f, 0f), null);
    }

    public static LTDescr value(GameObject gameObject, Vector2 from, Vector2 to, float time)
    {
        return Add(gameObject, time, to, () => from, null);
    }

    public static LTDescr value(float from, float to, float time)
    {
        return value(null, from, to, time);
    }

    public static void cancel(GameObject gameObject, bool callOnComplete = false)
    {
        foreach (LTDescr t in tweens.ToArray())
        {
            if (t.target != gameObject || !t.hasTarget) continue;
            Remove(t);
            if (callOnComplete) t.onComplete?.Invoke();
        }
    }

    public static void cancel(RectTransform rectTrans)
    {
        cancel(rectTrans.gameObject);
    }
}
