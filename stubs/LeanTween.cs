// Stand-in for the tween library: eased tweens driven once a frame (written for this project, not the library's code).
using System;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

public enum LeanTweenType
{
    linear,
    easeInCubic,
    easeOutCubic,
    easeInOutCubic,
    easeInOutSine,
    easeOutBounce
}

public class LTDescr
{
    public int uniqueId { get; internal set; }
    public int id => uniqueId;
    public float time { get; internal set; }
    public float passed { get; internal set; }

    internal Object owner;
    internal bool hasOwner;
    internal Action<float> apply;
    internal LeanTweenType ease;
    internal bool unscaled;
    internal Action onComplete;
    internal Action<float> onUpdate;

    public LTDescr setEase(LeanTweenType type)
    {
        ease = type;
        return this;
    }

    public LTDescr setEaseInCubic() => setEase(LeanTweenType.easeInCubic);
    public LTDescr setEaseOutCubic() => setEase(LeanTweenType.easeOutCubic);
    public LTDescr setEaseInOutCubic() => setEase(LeanTweenType.easeInOutCubic);
    public LTDescr setEaseInOutSine() => setEase(LeanTweenType.easeInOutSine);
    public LTDescr setEaseOutBounce() => setEase(LeanTweenType.easeOutBounce);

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

    public LTDescr setIgnoreTimeScale(bool ignore)
    {
        unscaled = ignore;
        return this;
    }

    internal float Eased(float t)
    {
        switch (ease)
        {
            case LeanTweenType.easeInCubic:
                return t * t * t;
            case LeanTweenType.easeOutCubic:
                return 1 - (1 - t) * (1 - t) * (1 - t);
            case LeanTweenType.easeInOutCubic:
                return t < 0.5f ? 4 * t * t * t : 1 - (2 - 2 * t) * (2 - 2 * t) * (2 - 2 * t) / 2;
            case LeanTweenType.easeInOutSine:
                return (1 - (float)Math.Cos(Math.PI * t)) / 2;
            case LeanTweenType.easeOutBounce:
                const float n = 7.5625f, d = 2.75f;
                if (t < 1 / d)
                {
                    return n * t * t;
                }
                if (t < 2 / d)
                {
                    t -= 1.5f / d;
                    return n * t * t + 0.75f;
                }
                if (t < 2.5f / d)
                {
                    t -= 2.25f / d;
                    return n * t * t + 0.9375f;
                }
                t -= 2.625f / d;
                return n * t * t + 0.984375f;
            default:
                return t;
        }
    }
}

public static class LeanTween
{
    private static readonly List<LTDescr> tweens = new List<LTDescr>();
    private static int nextId;

    private static LTDescr Add(Object owner, float time, Action<float> apply)
    {
        var d = new LTDescr { uniqueId = ++nextId, time = time, owner = owner, hasOwner = owner is not null, apply = apply };
        tweens.Add(d);
        return d;
    }

    private static Vector3 Lerp(Vector3 a, Vector3 b, float k) => k >= 1 ? b : a + (b - a) * k;

    private static float Lerp(float a, float b, float k) => k >= 1 ? b : a + (b - a) * k;

    public static LTDescr scale(GameObject go, Vector3 to, float time)
    {
        var t = go.transform;
        var from = t.localScale;
        return Add(go, time, k => t.localScale = Lerp(from, to, k));
    }

    public static LTDescr scaleX(GameObject go, float to, float time)
    {
        var t = go.transform;
        var from = t.localScale.x;
        return Add(go, time, k =>
        {
            var s = t.localScale;
            s.x = Lerp(from, to, k);
            t.localScale = s;
        });
    }

    public static LTDescr scaleY(GameObject go, float to, float time)
    {
        var t = go.transform;
        var from = t.localScale.y;
        return Add(go, time, k =>
        {
            var s = t.localScale;
            s.y = Lerp(from, to, k);
            t.localScale = s;
        });
    }

    public static LTDescr move(GameObject go, Vector3 to, float time)
    {
        var t = go.transform;
        var from = t.position;
        return Add(go, time, k => t.position = Lerp(from, to, k));
    }

    public static LTDescr moveLocal(GameObject go, Vector3 to, float time)
    {
        var t = go.transform;
        var from = t.localPosition;
        return Add(go, time, k => t.localPosition = Lerp(from, to, k));
    }

    public static LTDescr moveY(GameObject go, float to, float time)
    {
        var t = go.transform;
        var from = t.position.y;
        return Add(go, time, k =>
        {
            var p = t.position;
            p.y = Lerp(from, to, k);
            t.position = p;
        });
    }

    public static LTDescr rotateZ(GameObject go, float to, float time)
    {
        var from = go.transform.localEulerAngles;
        return rotateLocal(go, new Vector3(from.x, from.y, to), time);
    }

    public static LTDescr rotateY(GameObject go, float to, float time)
    {
        var from = go.transform.localEulerAngles;
        return rotateLocal(go, new Vector3(from.x, to, from.z), time);
    }

    public static LTDescr rotateLocal(GameObject go, Vector3 to, float time)
    {
        var t = go.transform;
        var e = t.localEulerAngles;
        var from = new Vector3(Near(e.x, to.x), Near(e.y, to.y), Near(e.z, to.z));
        return Add(go, time, k => t.localEulerAngles = Lerp(from, to, k));
    }

    private static float Near(float a, float b) => a + 360 * (float)Math.Round((b - a) / 360);

    public static LTDescr size(RectTransform rect, Vector2 to, float time)
    {
        var from = rect.sizeDelta;
        return Add(rect, time, k => rect.sizeDelta = k >= 1 ? to : from + (to - from) * k);
    }

    public static LTDescr value(float from, float to, float time)
    {
        LTDescr d = null;
        d = Add(null, time, k => d.onUpdate?.Invoke(Lerp(from, to, k)));
        return d;
    }

    public static void cancel(GameObject go)
    {
        tweens.RemoveAll(d => d.hasOwner && Owner(d) == go);
    }

    public static void cancel(int uniqueId)
    {
        tweens.RemoveAll(d => d.uniqueId == uniqueId);
    }

    public static bool isTweening(GameObject go)
    {
        return go != null && tweens.Exists(d => d.hasOwner && Owner(d) == go);
    }

    private static GameObject Owner(LTDescr d) => d.owner is Component c ? (c == null ? null : c.gameObject) : d.owner as GameObject;

    internal static void Tick()
    {
        foreach (var d in tweens.ToArray())
        {
            if (!tweens.Contains(d))
            {
                continue;
            }
            if (d.hasOwner && d.owner == null)
            {
                tweens.Remove(d);
                continue;
            }
            d.passed += d.unscaled ? Time.unscaledDeltaTime : Time.deltaTime;
            bool done = d.passed >= d.time;
            if (done)
            {
                d.passed = d.time;
                tweens.Remove(d);
            }
            // A throwing apply, onUpdate or onComplete is reported, and the loop goes on with the
            // next tween in the same frame. In LeanTween such an exception escapes its update, so
            // the tweens after it are not stepped that frame.
            try
            {
                float k = done ? 1 : d.Eased(d.passed / d.time);
                d.apply(k);
                if (d.owner is not null)
                {
                    d.onUpdate?.Invoke(k);
                }
                if (done)
                {
                    d.onComplete?.Invoke();
                }
            }
            catch (Exception e)
            {
                Engine.ReportException(e);
            }
        }
    }

    internal static void Reset()
    {
        tweens.Clear();
        nextId = 0;
    }
}
