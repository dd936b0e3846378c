// Stands in for the tween library the scripts call through LeanTween, LTDescr and LTSeq: tweens move, scale, rotate, fade and count values over engine time.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public enum LeanTweenType
{
    linear,
    easeInQuad,
    easeInOutQuad,
    easeOutCubic,
    easeInOutCubic,
    easeInQuart,
    easeOutQuart,
    easeInBack,
    easeOutBack,
    easeInOutBack,
    easeOutBounce,
    easeShake
}

public class LTDescr
{
    internal enum Kind { Move, MoveLocal, MoveX, AnchoredMove, AnchoredX, AnchoredY, Scale, Rotate, Alpha, Value, Spline, Call }

    internal Kind kind;
    internal GameObject target;
    internal RectTransform rect;
    internal Vector3 from;
    internal Vector3 to;
    internal Vector3[] path;
    internal float duration;
    internal float delay;
    internal float passed;
    internal bool started;
    internal bool removed;
    internal int frame;
    internal bool backward;
    internal int legsLeft = 1;                  // -1: ping-pong forever
    internal LeanTweenType ease = LeanTweenType.linear;
    internal Action<float> onUpdate;
    internal Action onComplete;

    internal bool Forever
    {
        get { return legsLeft < 0; }
    }

    // A tween with a target ends (without completing) once the target is destroyed.
    internal bool TargetLost
    {
        get { return !ReferenceEquals(target, null) && !target; }
    }

    public LTDescr setEase(LeanTweenType easeType)
    {
        ease = easeType;
        return this;
    }

    public LTDescr setEaseInQuad() { return setEase(LeanTweenType.easeInQuad); }
    public LTDescr setEaseInOutQuad() { return setEase(LeanTweenType.easeInOutQuad); }
    public LTDescr setEaseOutCubic() { return setEase(LeanTweenType.easeOutCubic); }
    public LTDescr setEaseInOutCubic() { return setEase(LeanTweenType.easeInOutCubic); }
    public LTDescr setEaseInQuart() { return setEase(LeanTweenType.easeInQuart); }
    public LTDescr setEaseOutQuart() { return setEase(LeanTweenType.easeOutQuart); }
    public LTDescr setEaseInBack() { return setEase(LeanTweenType.easeInBack); }
    public LTDescr setEaseOutBack() { return setEase(LeanTweenType.easeOutBack); }
    public LTDescr setEaseInOutBack() { return setEase(LeanTweenType.easeInOutBack); }
    public LTDescr setEaseOutBounce() { return setEase(LeanTweenType.easeOutBounce); }

    public LTDescr setDelay(float seconds)
    {
        delay = Math.Max(0f, seconds);
        return this;
    }

    public LTDescr setLoopPingPong()
    {
        return setLoopPingPong(-1);
    }

    // Goes to the end and back 'loops' times; zero or less: forever.
    public LTDescr setLoopPingPong(int loops)
    {
        legsLeft = loops > 0 ? 2 * loops : -1;
        return this;
    }

    public LTDescr setOnUpdate(Action<float> onUpdate)
    {
        this.onUpdate = onUpdate;
        return this;
    }

    public LTDescr setOnComplete(Action onComplete)
    {
        this.onComplete = onComplete;
        return this;
    }

    private Transform Trans
    {
        get { return target.transform; }
    }

    internal void Begin()
    {
        switch (kind)
        {
            case Kind.Move:
            case Kind.MoveX:
                from = Trans.position;
                break;
            case Kind.MoveLocal:
                from = Trans.localPosition;
                break;
            case Kind.AnchoredMove:
            case Kind.AnchoredX:
            case Kind.AnchoredY:
                from = rect.anchoredPosition;
                break;
            case Kind.Scale:
                from = Trans.localScale;
                break;
            case Kind.Rotate:
                from = Trans.localEulerAngles;
                break;
            case Kind.Alpha:
                from = new Vector3(LeanTween.GetAlpha(target), 0f, 0f);
                break;
        }
    }

    internal void Apply(float t)
    {
        Vector3 v = new Vector3(from.x + (to.x - from.x) * t, from.y + (to.y - from.y) * t, from.z + (to.z - from.z) * t);
        Vector3 p;
        switch (kind)
        {
            case Kind.Move:
                Trans.position = v;
                break;
            case Kind.MoveLocal:
                Trans.localPosition = v;
                break;
            case Kind.MoveX:
                p = Trans.position;
                Trans.position = new Vector3(v.x, p.y, p.z);
                break;
            case Kind.AnchoredMove:
                rect.anchoredPosition = new Vector2(v.x, v.y);
                break;
            case Kind.AnchoredX:
                rect.anchoredPosition = new Vector2(v.x, rect.anchoredPosition.y);
                break;
            case Kind.AnchoredY:
                rect.anchoredPosition = new Vector2(rect.anchoredPosition.x, v.y);
                break;
            case Kind.Scale:
                Trans.localScale = v;
                break;
            case Kind.Rotate:
                Trans.localEulerAngles = v;
                break;
            case Kind.Alpha:
                LeanTween.SetAlpha(target, v.x);
                break;
            case Kind.Value:
                if (onUpdate != null)
                    onUpdate(v.x);
                break;
            case Kind.Spline:
                Trans.position = LeanTween.SplinePoint(path, t);
                break;
        }
    }
}

public class LTSeq
{
    private float time;

    public LTSeq append(float delay)
    {
        time += delay;
        return this;
    }

    public LTSeq append(Action callback)
    {
        LeanTween.Push((GameObject)null, LTDescr.Kind.Call, Vector3.zero, 0f).setDelay(time).setOnComplete(callback);
        return this;
    }

    public LTSeq append(LTDescr tween)
    {
        tween.setDelay(time + tween.delay);
        time = tween.delay + tween.duration * Math.Max(1, tween.legsLeft);
        return this;
    }
}

public static class LeanTween
{
    private static readonly List<LTDescr> tweens = new List<LTDescr>();

    // Rotates to the target and back, fading out, ending where it started.
    public static readonly LeanTweenType shake = LeanTweenType.easeShake;

    static LeanTween()
    {
        Engine.AfterUpdate += delegate { Update(Time.deltaTime); };
        Engine.Resetting += delegate { tweens.Clear(); };
    }

    internal static LTDescr Push(GameObject target, LTDescr.Kind kind, Vector3 to, float time)
    {
        var tween = new LTDescr { target = target, kind = kind, to = to, duration = Math.Max(0f, time), frame = Engine.frameCount };
        tweens.Add(tween);
        return tween;
    }

    private static LTDescr Push(RectTransform rect, LTDescr.Kind kind, Vector3 to, float time)
    {
        LTDescr tween = Push(rect.gameObject, kind, to, time);
        tween.rect = rect;
        return tween;
    }

    private static void Update(float deltaTime)
    {
        foreach (LTDescr tween in tweens.ToArray())
        {
            // The library updates before coroutines resume: a tween made during a frame first moves
            // in the next one, as a WaitForSeconds started beside it first counts.
            if (tween.removed || tween.frame == Engine.frameCount)
                continue;
            if (tween.TargetLost)
            {
                tween.removed = true;
                continue;
            }
            float step = deltaTime;
            if (!tween.started)
            {
                tween.delay -= step;
                if (tween.delay > 0f)
                    continue;
                step = -tween.delay;
                tween.delay = 0f;
                tween.started = true;
                tween.Begin();
            }
            tween.passed += step;
            float ratio = tween.duration > 0f ? Math.Min(1f, tween.passed / tween.duration) : 1f;
            tween.Apply(Ease(tween.ease, tween.backward ? 1f - ratio : ratio));
            if (ratio < 1f)
                continue;
            if (tween.Forever || --tween.legsLeft > 0)
            {
                tween.backward = !tween.backward;
                tween.passed = tween.duration > 0f ? tween.passed - tween.duration : 0f;
                continue;
            }
            tween.removed = true;
            if (tween.onComplete != null)
                tween.onComplete();
        }
        tweens.RemoveAll(tween => tween.removed);
    }

    // Endless ping-pong tweens are decoration (a bobbing arrow or avatar, a pulsing button): they
    // do not count, or a game that waits for all tweens to end would never take the next tap.
    public static bool isTweening()
    {
        return tweens.Exists(tween => !tween.removed && !tween.Forever && !tween.TargetLost);
    }

    public static bool isTweening(GameObject gameObject)
    {
        return tweens.Exists(tween => !tween.removed && ReferenceEquals(tween.target, gameObject) && !tween.TargetLost);
    }

    public static bool isTweening(RectTransform rect)
    {
        return isTweening(rect.gameObject);
    }

    public static void cancel(GameObject gameObject)
    {
        foreach (LTDescr tween in tweens)
        {
            if (ReferenceEquals(tween.target, gameObject))
                tween.removed = true;
        }
    }

    /// <summary>
    /// The argument is ignored and each call gives a new, empty sequence, unlike LeanTween, which
    /// reuses sequences from a pool.
    /// </summary>
    public static LTSeq sequence(bool initSequence = true)
    {
        return new LTSeq();
    }

    public static LTDescr move(GameObject gameObject, Vector3 to, float time)
    {
        return Push(gameObject, LTDescr.Kind.Move, to, time);
    }

    public static LTDescr move(RectTransform rect, Vector3 to, float time)
    {
        return Push(rect, LTDescr.Kind.AnchoredMove, to, time);
    }

    public static LTDescr moveLocal(GameObject gameObject, Vector3 to, float time)
    {
        return Push(gameObject, LTDescr.Kind.MoveLocal, to, time);
    }

    public static LTDescr moveX(GameObject gameObject, float to, float time)
    {
        return Push(gameObject, LTDescr.Kind.MoveX, new Vector3(to, 0f, 0f), time);
    }

    public static LTDescr moveX(RectTransform rect, float to, float time)
    {
        return Push(rect, LTDescr.Kind.AnchoredX, new Vector3(to, 0f, 0f), time);
    }

    public static LTDescr moveY(RectTransform rect, float to, float time)
    {
        return Push(rect, LTDescr.Kind.AnchoredY, new Vector3(0f, to, 0f), time);
    }

    // The first and last points only shape the curve: the path runs through the points between them.
    public static LTDescr moveSpline(GameObject gameObject, Vector3[] path, float time)
    {
        LTDescr tween = Push(gameObject, LTDescr.Kind.Spline, path[path.Length - 1], time);
        tween.path = (Vector3[])path.Clone();
        return tween;
    }

    public static LTDescr scale(GameObject gameObject, Vector3 to, float time)
    {
        return Push(gameObject, LTDescr.Kind.Scale, to, time);
    }

    public static LTDescr scale(RectTransform rect, Vector3 to, float time)
    {
        return Push(rect, LTDescr.Kind.Scale, to, time);
    }

    public static LTDescr rotate(GameObject gameObject, Vector3 to, float time)
    {
        return Push(gameObject, LTDescr.Kind.Rotate, to, time);
    }

    public static LTDescr alpha(GameObject gameObject, float to, float time)
    {
        return Push(gameObject, LTDescr.Kind.Alpha, new Vector3(to, 0f, 0f), time);
    }

    public static LTDescr alpha(RectTransform rect, float to, float time)
    {
        return Push(rect, LTDescr.Kind.Alpha, new Vector3(to, 0f, 0f), time);
    }

    public static LTDescr value(GameObject gameObject, float from, float to, float time)
    {
        LTDescr tween = Push(gameObject, LTDescr.Kind.Value, new Vector3(to, 0f, 0f), time);
        tween.from = new Vector3(from, 0f, 0f);
        return tween;
    }

    internal static float GetAlpha(GameObject gameObject)
    {
        SpriteRenderer sprite = gameObject.GetComponent<SpriteRenderer>();
        if (sprite)
            return sprite.color.a;
        Graphic graphic = gameObject.GetComponent<Graphic>();
        return graphic ? graphic.color.a : 1f;
    }

    // Fades the object and everything under it, as the library's recursive alpha does.
    internal static void SetAlpha(GameObject gameObject, float alpha)
    {
        SpriteRenderer sprite = gameObject.GetComponent<SpriteRenderer>();
        if (sprite)
        {
            Color color = sprite.color;
            color.a = alpha;
            sprite.color = color;
        }
        Graphic graphic = gameObject.GetComponent<Graphic>();
        if (graphic)
        {
            Color color = graphic.color;
            color.a = alpha;
            graphic.color = color;
        }
        Transform transform = gameObject.transform;
        for (int i = 0; i < transform.childCount; i++)
            SetAlpha(transform.GetChild(i).gameObject, alpha);
    }

    internal static Vector3 SplinePoint(Vector3[] points, float t)
    {
        int segments = points.Length - 3;
        if (segments < 1)
            return points[points.Length - 1];
        // Time is shared evenly among segments, so speed changes with segment length, unlike
        // LeanTween's splines, which by default move at an even speed along the curve.
        float u = t * segments;
        int i = Math.Max(0, Math.Min(segments - 1, (int)Math.Floor(u)));
        float s = u - i;
        Vector3 a = points[i], b = points[i + 1], c = points[i + 2], d = points[i + 3];
        return new Vector3(CatmullRom(a.x, b.x, c.x, d.x, s), CatmullRom(a.y, b.y, c.y, d.y, s), CatmullRom(a.z, b.z, c.z, d.z, s));
    }

    private static float CatmullRom(float a, float b, float c, float d, float s)
    {
        return 0.5f * (2f * b + (c - a) * s + (2f * a - 5f * b + 4f * c - d) * s * s + (3f * b - a - 3f * c + d) * s * s * s);
    }

    private static float Ease(LeanTweenType type, float t)
    {
        const float c1 = 1.70158f, c2 = c1 * 1.525f, c3 = c1 + 1f;
        switch (type)
        {
            case LeanTweenType.easeInQuad:
                return t * t;
            case LeanTweenType.easeInOutQuad:
                return t < 0.5f ? 2f * t * t : 1f - Pow(2f - 2f * t, 2) / 2f;
            case LeanTweenType.easeOutCubic:
                return 1f - Pow(1f - t, 3);
            case LeanTweenType.easeInOutCubic:
                return t < 0.5f ? 4f * t * t * t : 1f - Pow(2f - 2f * t, 3) / 2f;
            case LeanTweenType.easeInQuart:
                return Pow(t, 4);
            case LeanTweenType.easeOutQuart:
                return 1f - Pow(1f - t, 4);
            case LeanTweenType.easeInBack:
                return c3 * t * t * t - c1 * t * t;
            case LeanTweenType.easeOutBack:
                return 1f + c3 * Pow(t - 1f, 3) + c1 * Pow(t - 1f, 2);
            case LeanTweenType.easeInOutBack:
                return t < 0.5f
                    ? Pow(2f * t, 2) * ((c2 + 1f) * 2f * t - c2) / 2f
                    : (Pow(2f * t - 2f, 2) * ((c2 + 1f) * (2f * t - 2f) + c2) + 2f) / 2f;
            case LeanTweenType.easeOutBounce:
                return Bounce(t);
            case LeanTweenType.easeShake:
                return (float)Math.Sin(t * Math.PI * 4.0) * (1f - t);
            default:
                return t;
        }
    }

    private static float Bounce(float t)
    {
        const float n = 7.5625f, d = 2.75f;
        if (t < 1f / d)
            return n * t * t;
        if (t < 2f / d)
            return n * (t -= 1.5f / d) * t + 0.75f;
        if (t < 2.5f / d)
            return n * (t -= 2.25f / d) * t + 0.9375f;
        return n * (t -= 2.625f / d) * t + 0.984375f;
    }

    private static float Pow(float x, int power)
    {
        float result = 1f;
        for (int i = 0; i < power; i++)
            result *= x;
        return result;
    }
}
