// Stand-in for the LeanTween tweening library (global namespace LeanTween, LTDescr): the calls the game makes.
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Starts tweens. Tweens advance by UnityEngine.Time.deltaTime in the Update of a hidden driver
/// object ("~LeanTween", kept through scene loads) that is created on first use.
/// A tween whose game object has been destroyed is dropped without calling onComplete.
/// </summary>
public static class LeanTween
{
    internal static readonly List<LTDescr> tweens = new List<LTDescr>();
    private static LeanTweenDriver driver;
    private static int nextId;

    internal static LTDescr Add(LTDescr d)
    {
        if (driver == null)
        {
            GameObject go = new GameObject("~LeanTween");
            UnityEngine.Object.DontDestroyOnLoad(go);
            driver = go.AddComponent<LeanTweenDriver>();
        }
        d.id = ++nextId;
        tweens.Add(d);
        return d;
    }

    /// <summary>Moves the object's world position to `to` over `time` seconds.</summary>
    public static LTDescr move(GameObject gameObject, Vector3 to, float time)
    {
        return Add(new LTDescr(LTDescr.Kind.Move, gameObject, time) { to = to });
    }

    /// <summary>Scales the object's localScale to `to` over `time` seconds.</summary>
    public static LTDescr scale(GameObject gameObject, Vector3 to, float time)
    {
        return Add(new LTDescr(LTDescr.Kind.Scale, gameObject, time) { to = to });
    }

    /// <summary>Calls onUpdate each frame with a value going from `from` to `to` over `time` seconds.</summary>
    public static LTDescr value(GameObject gameObject, Action<float> onUpdate, float from, float to, float time)
    {
        return Add(new LTDescr(LTDescr.Kind.Value, gameObject, time) { fromValue = from, toValue = to, onUpdateFloat = onUpdate });
    }

    /// <summary>Calls `callback` after `delayTime` seconds.</summary>
    public static LTDescr delayedCall(float delayTime, Action callback)
    {
        return delayedCall(null, delayTime, callback);
    }

    /// <summary>Calls `callback` after `delayTime` seconds; cancel(gameObject) removes it.</summary>
    public static LTDescr delayedCall(GameObject gameObject, float delayTime, Action callback)
    {
        LTDescr d = new LTDescr(LTDescr.Kind.DelayedCall, gameObject, delayTime);
        d.setOnComplete(callback);
        return Add(d);
    }

    /// <summary>Moves the object's localPosition along a Catmull-Rom path; path[0] and path[last] are control points only.</summary>
    public static LTDescr moveSplineLocal(GameObject gameObject, Vector3[] path, float time)
    {
        return Add(new LTDescr(LTDescr.Kind.SplineLocal, gameObject, time) { path = (Vector3[])path.Clone() });
    }

    /// <summary>Removes every tween on this object; their onComplete is not called.</summary>
    public static void cancel(GameObject gameObject)
    {
        if ((object)gameObject == null) return;
        foreach (LTDescr d in tweens)
            if (d.hasTarget && ReferenceEquals(d.target, gameObject)) d.cancelled = true;
        tweens.RemoveAll(d => d.cancelled);
    }

    internal static void Advance(float dt)
    {
        LTDescr[] snapshot = tweens.ToArray();
        foreach (LTDescr d in snapshot)
        {
            if (d.cancelled) continue;
            bool done;
            try
            {
                done = d.Step(dt);
            }
            catch (Exception e)
            {
                Debug.LogError(e.ToString());
                done = true;
                d.dropped = true;
            }
            if (!done) continue;
            d.cancelled = true;
            tweens.Remove(d);
            if (d.dropped || d.onComplete == null) continue;
            try
            {
                d.onComplete();
            }
            catch (Exception e)
            {
                Debug.LogError(e.ToString());
            }
        }
    }

    internal static void DriverGone(LeanTweenDriver d)
    {
        if (!ReferenceEquals(driver, d)) return;
        driver = null;
        tweens.Clear();
    }
}

/// <summary>The hidden object that advances all tweens once per frame.</summary>
public class LeanTweenDriver : MonoBehaviour
{
    void Update()
    {
        LeanTween.Advance(Time.deltaTime);
    }

    void OnDestroy()
    {
        LeanTween.DriverGone(this);
    }
}
