// Stand-in for the LeanTween tweening library: LTDescr, one running tween and its settings.
using System;
using UnityEngine;

/// <summary>One tween. The setters return the tween so calls can be chained.</summary>
public class LTDescr
{
    internal enum Kind { Move, Scale, Value, DelayedCall, SplineLocal }

    public int id;
    /// <summary>Seconds to wait before the tween starts (its start value is read then).</summary>
    public float delay;

    internal readonly Kind kind;
    internal readonly GameObject target;
    internal readonly bool hasTarget;
    internal readonly float time;
    internal Vector3 from, to;
    internal float fromValue, toValue;
    internal Vector3[] path;
    internal Action<float> onUpdateFloat;
    internal Action onComplete;
    internal bool cancelled, dropped;
    private int loops = 1;          // loops left; -1 for ever
    private bool started;
    private float passed;
    private bool easeInBack;

    internal LTDescr(Kind kind, GameObject target, float time)
    {
        this.kind = kind;
        this.target = target;
        hasTarget = (object)target != null;
        this.time = time;
    }

    /// <summary>Plays the tween `repeat` times in all, restarting from its start value; -1 repeats for ever (onComplete never runs).</summary>
    public LTDescr setRepeat(int repeat)
    {
        loops = repeat < 0 ? -1 : Math.Max(1, repeat);
        return this;
    }

    public LTDescr setOnComplete(Action onComplete)
    {
        this.onComplete = onComplete;
        return this;
    }

    public LTDescr setEaseInBack()
    {
        easeInBack = true;
        return this;
    }

    public LTDescr setDelay(float delay)
    {
        this.delay = delay;
        return this;
    }

    /// <summary>Advances by dt seconds; true when finished (or its object is gone: then `dropped`).</summary>
    internal bool Step(float dt)
    {
        if (hasTarget && target == null)
        {
            dropped = true;
            return true;
        }
        if (delay > 0f)
        {
            delay -= dt;
            if (delay > 0f) return false;
            dt = -delay;
            delay = 0f;
        }
        if (!started)
        {
            started = true;
            if (kind == Kind.Move) from = target.transform.position;
            else if (kind == Kind.Scale) from = target.transform.localScale;
        }
        passed += dt;
        while (true)
        {
            float ratio = time > 0f ? Math.Min(passed / time, 1f) : 1f;
            Apply(ratio);
            if (ratio < 1f) return false;
            if (loops == 1) return true;
            if (loops > 1) loops--;
            passed = time > 0f ? passed - time : 0f;
            if (time <= 0f || passed < time) 
            {
                Apply(time > 0f ? passed / time : 0f);
                return false;
            }
        }
    }

    private float Ease(float t)
    {
        if (!easeInBack) return t;
        const float s = 1.70158f;
        return t * t * ((s + 1f) * t - s);
    }

    private void Apply(float ratio)
    {
        float e = Ease(ratio);
        switch (kind)
        {
            case Kind.Move:
                target.transform.position = Lerp(from, to, e);
                break;
            case Kind.Scale:
                target.transform.localScale = Lerp(from, to, e);
                break;
            case Kind.Value:
                if (onUpdateFloat != null) onUpdateFloat(fromValue + (toValue - fromValue) * e);
                break;
            case Kind.SplineLocal:
                target.transform.localPosition = PointOnPath(path, e);
                break;
        }
    }

    private static Vector3 Lerp(Vector3 a, Vector3 b, float t)
    {
        return new Vector3(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t, a.z + (b.z - a.z) * t);
    }

    /// <summary>
    /// Catmull-Rom through path[1]..path[n-2] (the ends are control points), equal time per
    /// segment; with fewer than 4 points, straight lines through all of them.
    /// </summary>
    internal static Vector3 PointOnPath(Vector3[] p, float r)
    {
        int n = p.Length;
        if (n == 0) return Vector3.zero;
        if (n == 1) return p[0];
        if (n < 4)
        {
            float u = Clamp01(r) * (n - 1);
            int k = Math.Min((int)u, n - 2);
            return Lerp(p[k], p[k + 1], u - k);
        }
        int segs = n - 3;
        float v = Clamp01(r) * segs;
        int s = Math.Min((int)v, segs - 1);
        float t = v - s;
        Vector3 p0 = p[s], p1 = p[s + 1], p2 = p[s + 2], p3 = p[s + 3];
        float t2 = t * t, t3 = t2 * t;
        return new Vector3(
            CR(p0.x, p1.x, p2.x, p3.x, t, t2, t3),
            CR(p0.y, p1.y, p2.y, p3.y, t, t2, t3),
            CR(p0.z, p1.z, p2.z, p3.z, t, t2, t3));
    }

    private static float CR(float a, float b, float c, float d, float t, float t2, float t3)
    {
        return 0.5f * (2f * b + (c - a) * t + (2f * a - 5f * b + 4f * c - d) * t2 + (3f * b - a - 3f * c + d) * t3);
    }

    private static float Clamp01(float f)
    {
        return f < 0f ? 0f : (f > 1f ? 1f : f);
    }
}
