// Stand-in for the LeanTween motion library: real tweens with eases and sequences, advanced
// every frame by a hidden MonoBehaviour that is kept across scene loads. A tween takes its start
// value when it starts, ends exactly on its target and is dropped when its object is destroyed.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class LTDescr
{
    internal GameObject target;
    internal float time, elapsed;
    /// <summary>Reads the start value and returns what sets the value for an eased progress 0..1.</summary>
    internal Func<Action<float>> begin;
    internal Action<float> apply;
    internal Func<float, float> ease = p => p;
    internal bool held, done, dropped;

    public LTDescr setEaseInSine() { ease = p => 1 - MathF.Cos(p * MathF.PI / 2); return this; }
    public LTDescr setEaseOutQuad() { ease = p => p * (2 - p); return this; }
    public LTDescr setEaseInQuad() { ease = p => p * p; return this; }

    internal void Advance(float dt)
    {
        if (!target) { dropped = done = true; return; }
        apply ??= begin();
        elapsed += dt;
        float p = time <= 0 ? 1 : Math.Min(elapsed / time, 1);
        apply(p >= 1 ? 1 : ease(p));
        done = p >= 1;
    }
}

/// <summary>A sequence: each appended tween or action starts when the one before it ends.</summary>
public class LTSeq
{
    internal readonly List<object> items = new List<object>();
    internal int index;

    public LTSeq append(LTDescr tween) { tween.held = true; items.Add(tween); return this; }
    public LTSeq append(Action callback) { items.Add(callback); return this; }

    /// <summary>Returns false once the sequence has ended, or when one of its tweens was dropped.</summary>
    internal bool Advance()
    {
        for (; index < items.Count; index++)
        {
            if (items[index] is Action action) { action(); continue; }
            LTDescr tween = (LTDescr)items[index];
            if (tween.dropped) return false;
            tween.held = false;
            if (!tween.done) return true;
        }
        return false;
    }
}

public class LeanTween : MonoBehaviour
{
    static LeanTween runner;
    static readonly List<LTDescr> tweens = new List<LTDescr>();
    static readonly List<LTSeq> sequences = new List<LTSeq>();

    void Update()
    {
        sequences.RemoveAll(s => !s.Advance());
        foreach (LTDescr tween in tweens.Where(t => !t.held).ToList()) tween.Advance(Time.deltaTime);
        tweens.RemoveAll(t => t.done);
    }

    static LTDescr Add(GameObject gameObject, float time, Func<Action<float>> begin)
    {
        if (!runner)
        {
            GameObject go = new GameObject("~LeanTween");
            DontDestroyOnLoad(go);
            runner = go.AddComponent<LeanTween>();
        }
        LTDescr tween = new LTDescr { target = gameObject, time = time, begin = begin };
        tweens.Add(tween);
        return tween;
    }

    static float Lerp(float from, float to, float p) => p >= 1 ? to : from + (to - from) * p;
    static Vector3 Lerp(Vector3 from, Vector3 to, float p) =>
        new Vector3(Lerp(from.x, to.x, p), Lerp(from.y, to.y, p), Lerp(from.z, to.z, p));

    public static LTSeq sequence(bool initSequence)
    {
        LTSeq seq = new LTSeq();
        sequences.Add(seq);
        return seq;
    }

    public static LTDescr moveY(GameObject gameObject, float to, float time) => Add(gameObject, time, () =>
    {
        Transform t = gameObject.transform;
        float from = t.position.y;
        return p => { Vector3 v = t.position; v.y = Lerp(from, to, p); t.position = v; };
    });

    public static LTDescr moveLocalY(GameObject gameObject, float to, float time) => Add(gameObject, time, () =>
    {
        Transform t = gameObject.transform;
        float from = t.localPosition.y;
        return p => t.localPosition.y = Lerp(from, to, p);
    });

    public static LTDescr move(GameObject gameObject, Vector3 to, float time) => Add(gameObject, time, () =>
    {
        Transform t = gameObject.transform;
        Vector3 from = t.position;
        return p => t.position = Lerp(from, to, p);
    });

    public static LTDescr scale(GameObject gameObject, Vector3 to, float time) => Add(gameObject, time, () =>
    {
        Transform t = gameObject.transform;
        Vector3 from = t.localScale;
        return p => t.localScale = Lerp(from, to, p);
    });

    public static LTDescr alpha(GameObject gameObject, float to, float time) => Add(gameObject, time, () =>
    {
        Material[] materials = gameObject.GetComponent<MeshRenderer>().materials;
        float[] from = materials.Select(m => m.color.a).ToArray();
        return p => { for (int k = 0; k < materials.Length; k++) materials[k].color.a = Lerp(from[k], to, p); };
    });

    public static LTDescr rotateX(GameObject gameObject, float to, float time) => Add(gameObject, time, () =>
    {
        Transform t = gameObject.transform;
        Vector3 from = t.localEulerAngles;
        return p => t.localEulerAngles = new Vector3(Lerp(from.x, to, p), from.y, from.z);
    });
}
